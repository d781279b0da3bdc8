/*
 * XY pad widget drawn as a grey rectangle of Width by Height with a small red cross at its centre.
 * Width and Height both default to 112. propertyChanged caches them in _w and _h and redraws only
 * when both are non-empty, and initSVGRenderer reads the cached strings.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Widget {
	[ComVisibleAttribute(true)]
    public class XYSliderControl : OpenBELNONORComponent {

        protected IopenBELNONORXmlNode myPinout;

        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyWidth;
        protected IopenBELNONORProperty ptyHeight;

        string name_ = "";
        /// <summary>
        /// Cached sizes start at the defaults set in initialise, so the first check after
        /// initialise finds no change.
        /// </summary>
        string _w = "112";
        string _h = "112";

        bool initialised = false;
        ZalraTro.DrawParameter param;

        public override void initSVGRenderer()
        {

            float w, h;
            IopenVBBSVG graphics = SVG;
            // Parsed as float, so the centre is not rounded: a width of 111 gives 55.5.
            w = Convert.ToSingle(_w);
            h = Convert.ToSingle(_h);

            this.myPinout = graphics.createGroup();
            this.myPinout.AppendChild(graphics.createRectangle(0, 0, w, h, "rgb(128,128,128)", "rgb(192,192,192)"));
            // Horizontal arm of the cross, 14 units long from centre-7 to centre+7; the default
            // 112 gives x from 49 to 63 at y 56.
            this.myPinout.AppendChild(graphics.createLine(w/2-7, h / 2, w / 2 + 7, h / 2, 1, "red"));
            // Vertical arm, spanning the same 14 units about the centre.
            this.myPinout.AppendChild(graphics.createLine(w / 2, h / 2 - 7, w / 2, h / 2 + 7, 1, "red"));
            graphics.SetActiveGraphic(myPinout);


        }
        public override void propertyChanged()
        {

            if (!initialised) { return; }
            if (_w != ptyWidth.Value || _h != ptyHeight.Value)
            {
                // Stored before the emptiness check, so clearing a size is remembered and
                // refilling it later triggers a redraw.
                _w = ptyWidth.Value;
                _h = ptyHeight.Value;
                if (!string.IsNullOrEmpty(_w) && !string.IsNullOrEmpty(_h))
                {
                    this.initSVGRenderer();
                }
            }
        }

        public override void initialise()
        {
            initialised = true;
            ptyName = Properties.createProperty("Name");
            ptyName.Description = "The Name of the XY property";
            Properties.add(ptyName);

            ptyWidth = Properties.createProperty("Width");
            ptyWidth.Description = "The width of the XY control";
            ptyWidth.Value = "112";

            Properties.add(ptyWidth);

            ptyHeight = Properties.createProperty("Height");
            ptyHeight.Description = "The height of the XY control";
            ptyHeight.Value = "112";
            Properties.add(ptyHeight);
        }
    }
}
