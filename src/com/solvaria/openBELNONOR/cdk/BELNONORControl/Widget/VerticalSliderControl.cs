/*
 * Vertical slider widget drawn as a grey track of Width by Height with a black bar, 10 units tall,
 * across it at half the height. Width defaults to 28 and Height to 112. propertyChanged caches new
 * values and redraws only when both are non-empty, and initSVGRenderer draws from the cached
 * strings.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Widget {
	[ComVisibleAttribute(true)]
     public class VerticalSliderControl : OpenBELNONORComponent {

        protected IopenBELNONORXmlNode myPinout;

        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyWidth;
        protected IopenBELNONORProperty ptyHeight;

        string name_ = "";
        /// <summary>
        /// Cached sizes start equal to the defaults set in initialise, so the defaults alone do not
        /// cause a redraw.
        /// </summary>
        string w_ = "28";
        string h_ = "112";

        bool initialised = false;
        ZalraTro.DrawParameter param;

        public override void initSVGRenderer()
        {

            int w,h;
            IopenVBBSVG graphics = SVG;

            this.myPinout = graphics.createGroup();

            
            // Only non-emptiness has been checked, so text that is not an integer makes
            // Convert.ToInt32 throw.
            w=Convert.ToInt32(w_);
            h = Convert.ToInt32(h_);
            this.myPinout.AppendChild(graphics.createRectangle(0, 0, w, h,  "rgb(128,128,128)", "rgb(192,192,192)"));
            // h / 2 is integer division: the default 112 puts the bar's top at 56, and 111 gives
            // 55.
            this.myPinout.AppendChild(graphics.createRectangle(0, h / 2, w, 10, "black", "black"));
            graphics.SetActiveGraphic(myPinout);


        }
        public override void propertyChanged()
        {

            if (!initialised) { return; }
            if (w_ != ptyWidth.Value || h_ != ptyHeight.Value)
            {
                // Stored before the emptiness check, so an empty value is remembered and refilling
                // it later counts as a change.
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
            ptyName.Description = "The Name of the Slider property";
            Properties.add(ptyName);

            ptyWidth = Properties.createProperty("Width");
            ptyWidth.Description = "The width of the slider control";
            ptyWidth.Value = "28";

            Properties.add(ptyWidth);

            ptyHeight = Properties.createProperty("Height");
            ptyHeight.Description = "The height of the slider control";
            ptyHeight.Value = "112";
            Properties.add(ptyHeight);
        }
    }
}
