using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Web;
using System.Windows.Forms;
using BELNONOR;

namespace BELNONOR {
    /// <summary>
    /// One toolbox entry, holding its package name, components and display data.
    /// </summary>
    public class ToolboxPackage
    {
        public string Package;
        private string myImage;
        public List components;
        public string tooltip;
        public string key;
        public int toolbox;

        public ToolboxPackage()
        {
        }

       public string image
        {
            get
            {
                return myImage;
            }
            set
            {
                // The image name is stored as given, so the getter returns the
                // value that was set.
                myImage = value;
            }
        }
    }
}
