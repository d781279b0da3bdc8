/*
 * Plain data holder pairing an integer Id with a count.
 */
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace BELNONOR
{
    public class ImageDx
    {
        public int Id;
        public int count;
     

    }
}
