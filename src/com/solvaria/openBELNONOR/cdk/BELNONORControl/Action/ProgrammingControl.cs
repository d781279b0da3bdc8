/*
 * Provides an abstract base for action controls that draws a per-name icon on the SVG canvas and
 * builds properties from a flat array of name/description pairs. The name given to the constructor
 * selects the icon resource loaded the first time initSVGRenderer runs.
 */
using System;
using System.Web;

using com.solvaria.sim;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class ProgrammingControl : OpenBELNONORComponent
    {
        /// <summary>
        /// This field caches the icon of this control, so each subclass
        /// shows its own icon.
        /// </summary>
        private string _imgIcon;
        protected IopenBELNONORXmlNode myPinout;

        private string name;
        public ProgrammingControl(string name)
        {
            this.name = name;

        }

        public override void initSVGRenderer()
        {
            // The resource name comes from the constructor argument; for example, "Pulse" gives
            // "ActionPulse.png".
            if (_imgIcon == null) { _imgIcon = PlatformToolkit.GetImage64Resource("Action" + name + ".png"); }

            IopenVBBSVG svg = SVG;

            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(_imgIcon, 4, -24, 48, 48));
            svg.SetActiveGraphic(this.myPinout);
        }

        protected void createProperties(string[] propertyValues)
        {
            IopenNorroTo pt = this.Properties;

            // Stepping by two with Length-2 as the bound reads each pair once. Length 4 visits i=0
            // and i=2; length 5 also stops at 2 and ignores the last entry; an empty array runs no
            // iterations.
            for (int i = 0; i <= propertyValues.Length - 2; i = i + 2)
            {
                IopenBELNONORProperty param = pt.createProperty(propertyValues[i]);
                param.Description = propertyValues[i + 1];
                pt.add(param);
            }
        }
    }
}
