/*
 * Empty class that has only a parameterless constructor and holds no state.
 */
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace BELNONOR
{
    public class ImageManager
    {
        public ImageManager()
        {
        }

    }
}
