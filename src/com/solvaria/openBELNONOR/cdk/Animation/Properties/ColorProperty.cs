/*
 * Mirrors a breadboard color property into a DrawParameter named after this property. The
 * constructor sets the initial color, and linkProperty registers the parameter with the SVG.
 * changed() converts the property's text value to an SVG color through the platform graphics, but
 * only when the text differs from the last one applied.
 */
using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using ZalraTro;
namespace com.solvaria.openBELNONOR.cdk.Animation.Properties
{
    [ComVisible(true)]
    public class ColorProperty : AnimationProperty
    {

        private IopenBELNONORProperty ptyColor;
        private DrawParameter param;

        private String colorName;

        public ColorProperty(BreadboardComponent parent, IopenBELNONORProperty ptyColor, String ptyName) : base(parent, ptyName)
        {
            this.ptyColor = ptyColor;
            param = new DrawParameter(Name, "");
            param.ColorRGB = Color;





        }

        public override void linkProperty(IopenVBBSVG svg)
        {
            svg.registerDrawingParameter(param);
        }

        public IColor Color
        {
            get
            {
                return parent.PlatformToolkit.GetGraphics().getSVGColor(ptyColor.Value);
            }
        }



        public override void changed()
        {
            if (ptyColor != null)
            {
                String v = ptyColor.Value;
                // colorName starts null, so the first changed() call converts again unless the
                // value is itself null.
                if (!(v == colorName))
                {
                    param.ColorRGB = parent.PlatformToolkit.GetGraphics().getSVGColor(ptyColor.Value);
                    colorName = v;
                }
            }
        }
    }
}
