/*
 * Draws a net pin: a circle of radius myR at the origin, plus the net name in the chosen font,
 * size and stroke colour. The writing mode is mapped to a two-letter direction code that is passed
 * to createText. The text starts at x equal to minus the font size, so size 8 puts it at x=-8.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Drawing
{
    [ComVisible(true)]
    public class PinNet : SVGDrawing
    {
        public override void initSVGRenderer()
        {
            initialised = true;

            com.solvaria.interfaces.IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();

            myPinout.AppendChild(svg.createPinCircle(0f, 0f, (float)myR, myPinNo));

            // Only these four exact values draw text; any other writing mode leaves the pin as a
            // bare circle.
            switch (myTextDirection)
            {
                case "right-to-left": myPinout.AppendChild(svg.createText((float)(-myFontSize), 0f, myFont, myFontSize, myStroke, myNet, "rl")); break;
                case "left-to-right": myPinout.AppendChild(svg.createText((float)(-myFontSize), 0f, myFont, myFontSize, myStroke, myNet, "lr")); break;
                case "top-to-bottom": myPinout.AppendChild(svg.createText((float)(-myFontSize), 0f, myFont, myFontSize, myStroke, myNet, "tb")); break;
                case "bottom-to-top": myPinout.AppendChild(svg.createText((float)(-myFontSize), 0f, myFont, myFontSize, myStroke, myNet, "bt")); break;
            }

            svg.SetActiveGraphic(myPinout);

            initialised = true;
        }

        public override void initialise()
        {
            addNet();
            addPin();
            addR(2);
            addStroke();
            addFont("courier new");
            addFontSize("8");
            addWritingMode();
        }
    }
}
