/*
 * Draws one pin as a circle at the origin with radius myR, tagged with the pin number; initialise
 * registers PinNo and R (called with 2), which initSVGRenderer reads back.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Drawing
{
    [ComVisible(true)]
    public class PinCircle : SVGDrawing
    {
        public override void initSVGRenderer()
        {
            initialised = true;

            com.solvaria.interfaces.IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();

            myPinout.AppendChild(svg.createPinCircle(0f, 0f, (float)myR, myPinNo));

            svg.SetActiveGraphic(myPinout);
        }

        public override void initialise()
        {
            addPinNo();
            addR(2);
        }
    }
}
