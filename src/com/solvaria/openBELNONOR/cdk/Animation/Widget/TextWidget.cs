/*
 * A text label. The constructor appends an SVG text node holding a single space, with the given
 * font, size, stroke and direction, and UpdateText replaces its content. "right-to-left" maps to
 * "rl", while "left-to-right" and any other value map to "lr".
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.cdk.Animation.Widget
{
    [ComVisible(true)]
    public class TextWidget : Widget
    {

        private IopenBELNONORXmlNode txt;

        public TextWidget(String propertyName, IopenVBBSVG svg, IopenVBBSVGFrame frame, String fontName, String fontStroke, int fontSize, String direction)
            : base(propertyName, frame)
        {


            this.txt = svg.createText(0, 0, fontName, fontSize, fontStroke, " ", GetDirection(direction));
            frame.append(txt);

        }

        private String GetDirection(String d)
        {
            switch (d)
            {
                case "right-to-left":
                    return "rl";
                case "left-to-right":
                    return "lr";

            }
            return "lr";
        }


        public void UpdateText(String newText)
        {
            txt.Value = newText;

        }

    }
}
