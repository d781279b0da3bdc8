/*
 * Draws a pin as a 14-unit line starting at the origin. A small grey pin number sits near the
 * origin and a blue label sits just past the free end of the line. The Alignment property picks a
 * horizontal or a vertical line, and the writing mode picks which way it points. Each test is an
 * exact string match, so any other value falls into the else branch.
 */
using System;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Drawing
{
    [ComVisible(true)]
    public class PinLine : SVGDrawing
    {
        public override void initSVGRenderer()
        {
            initialised = true;

            com.solvaria.interfaces.IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();

            // Any alignment other than exactly "Horizontal", including a different letter case,
            // takes the vertical branch.
            if (myAlignment == "Horizontal")
            {
                // Only "right-to-left" sends the line toward negative x; every other value points
                // it right.
                if (myTextDirection == "right-to-left")
                {
                    myPinout.AppendChild(svg.createText(2f, 0f, "small font", 6, "grey", Convert.ToString(myPinNo)));

                    myPinout.AppendChild(svg.createPinLine(0f, 0f, -14f, 0f, myPinNo));

                    // The label starts 2 units beyond the line end at -14.
                    myPinout.AppendChild(svg.createText(-16f, -2f, "courier new", 8, "blue", myText));
                }
                else
                {
                    myPinout.AppendChild(svg.createText(2f, 0f, "small font", 6, "grey", Convert.ToString(myPinNo)));

                    myPinout.AppendChild(svg.createPinLine(0f, 0f, 14f, 0f, myPinNo));

                    myPinout.AppendChild(svg.createText(16f, -2f, "courier new", 8, "blue", myText));
                }
            }
            else
            {
                // Only "bottom-to-top" points the line upward toward negative y; every other value
                // points it down.
                if (myTextDirection == "bottom-to-top")
                {
                    myPinout.AppendChild(svg.createText(1f, -3f, "small font", 6, "grey", Convert.ToString(myPinNo)));

                    myPinout.AppendChild(svg.createPinLine(0f, 0f, 0f, -14f, myPinNo));

                    // The label is roughly centred by allowing 3 units per character: "CLK" has
                    // length 3, giving x=-9. y=-19 puts it 5 units above the line end at -14.
                    myPinout.AppendChild(svg.createText((float)(-3 * myText.Length), -19f, "courier new", 8, "blue", myText));
                }
                else
                {
                    // The pin number is dropped to y=10 so it sits beside the downward line rather
                    // than above the origin.
                    myPinout.AppendChild(svg.createText(1f, 10f, "small font", 6, "grey", Convert.ToString(myPinNo)));

                    myPinout.AppendChild(svg.createPinLine(0f, 0f, 0f, 14f, myPinNo));

                    // y=23 is 9 units below the line end at 14, leaving room for the text above
                    // its baseline.
                    myPinout.AppendChild(svg.createText((float)(-3 * myText.Length), 23f, "courier new", 8, "blue", myText));
                }
            }

            svg.SetActiveGraphic(myPinout);
        }

        public override void initialise()
        {
            addText();
            addPinNo();
            addWritingMode();
            addAlignment();
        }
    }
}
