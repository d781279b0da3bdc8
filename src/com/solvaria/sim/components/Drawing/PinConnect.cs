/*
 * Draws a connector pin as a grey bevelled square socket. A zero-radius pin circle at the origin
 * carries the pin number. On top of it come a 14x14 outer square, four trapezoid bevels in
 * different greys and a 6x6 black centre, painted in the order they are appended.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Drawing
{
    [ComVisible(true)]
    public class PinConnect : SVGDrawing
    {
        public override void initSVGRenderer()
        {
            initialised = true;

            com.solvaria.interfaces.IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();

            // A radius of 0 adds no visible area; the look comes entirely from the shapes appended
            // after it.
            myPinout.AppendChild(svg.createPinCircle(0f, 0f, 0f, myPinNo));

            myPinout.AppendChild(svg.createRectangle(-7f, -7f, 14f, 14f, "none", "rgb(64,64,64)"));
            // The points (-5,5),(5,5),(3,3),(-3,3) form the bevel between the outer edge at y=5
            // and the inner edge at y=3; this one uses the lightest grey.
            myPinout.AppendChild(svg.createPolygon(new float[] { -5, 5, 5, 5, 3, 3, -3, 3 }, "none", 1, "rgb(90,90,90)"));
            // Top bevel, mirrored at y=-5 and y=-3, in the darkest grey.
            myPinout.AppendChild(svg.createPolygon(new float[] { -5, -5, 5, -5, 3, -3, -3, -3 }, "none", 1, "rgb(42,42,42)"));
            // Left bevel between x=-5 and x=-3; the next polygon is the matching right bevel
            // between x=5 and x=3.
            myPinout.AppendChild(svg.createPolygon(new float[] { -5, 5, -3, 3, -3, -3, -5, -5 }, "none", 1, "rgb(55,55,55)"));
            myPinout.AppendChild(svg.createPolygon(new float[] { 5, 5, 3, 3, 3, -3, 5, -5 }, "none", 1, "rgb(72,72,72)"));

            // Appended last so it covers the inner ends of the four bevels.
            myPinout.AppendChild(svg.createRectangle(-3f, -3f, 6f, 6f, "none", "black"));

            svg.SetActiveGraphic(myPinout);
        }

        public override void initialise()
        {
            addPinNo();
        }
    }
}
