/*
 * Toggle button widget drawn as a single red rectangle starting at (0,0), sized by the Width and
 * Height properties, which both default to 112. propertyChanged copies new values into w_ and h_
 * and redraws only when both are non-empty. initSVGRenderer draws from those cached strings rather
 * than reading the properties.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Widget {
	[ComVisibleAttribute(true)]
    public class ToggleButtonControl : OpenBELNONORComponent {

        protected IopenBELNONORXmlNode myPinout;

        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyWidth;
        protected IopenBELNONORProperty ptyHeight;

        string name_ = "";
        /// <summary>
        /// Cached size strings start equal to the property defaults, so the first check after
        /// initialise finds no change.
        /// </summary>
        string w_ = "112";
        string h_ = "112";

        bool initialised = false;
        ZalraTro.DrawParameter param;

        public override void initSVGRenderer()
        {

            int w,h;
            IopenVBBSVG graphics = SVG;

            this.myPinout = graphics.createGroup();

            
            // These values have only been checked as non-empty, so text such as "1x2" makes
            // Convert.ToInt32 throw.
            w=Convert.ToInt32(w_);
            h = Convert.ToInt32(h_);
            this.myPinout.AppendChild(graphics.createRectangle(0, 0, w, h,  "red", "none"));
            graphics.SetActiveGraphic(myPinout);


        }
        public override void propertyChanged()
        {

            if (!initialised) { return; }
            if (w_ != ptyWidth.Value || h_ != ptyHeight.Value)
            {
                // Stored before the emptiness check, so clearing Width records "" and entering 112
                // again later counts as a change.
                w_ = ptyWidth.Value;
                h_ = ptyHeight.Value;
                if (!string.IsNullOrEmpty(w_) && !string.IsNullOrEmpty(h_))
                {
                    this.initSVGRenderer();
                }
            }
        }

        public override void initialise()
        {
            initialised = true;
            ptyName = Properties.createProperty("Name");
            ptyName.Description = "The Name of the Toggle Button property";
            Properties.add(ptyName);

            ptyWidth = Properties.createProperty("Width");
            ptyWidth.Description = "The width of the slider control";
            ptyWidth.Value = "112";

            Properties.add(ptyWidth);

            ptyHeight = Properties.createProperty("Height");
            ptyHeight.Description = "The height of the slider control";
            ptyHeight.Value = "112";
            Properties.add(ptyHeight);
        }
    }
}
