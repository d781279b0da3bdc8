/*
 * Draws a connector pin as an orange-red bevelled square socket. A zero-radius pin circle at the
 * origin carries the pin number. On top of it come a 14x14 square, four trapezoid bevels in
 * lighter and darker shades and a 6x6 black centre, layered in the order they are appended.
 */
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Drawing
{
    [ComVisible(true)]
    public class PinConnectRed : SVGDrawing
    {
        public override void initSVGRenderer()
        {
            initialised = true;

            com.solvaria.interfaces.IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();

            // A radius of 0 adds no visible area; the visible shape comes from the rectangles and
            // polygons that follow.
            myPinout.AppendChild(svg.createPinCircle(0f, 0f, 0f, myPinNo));

            myPinout.AppendChild(svg.createRectangle(-7f, -7f, 14f, 14f, "none", "rgb(247,173,85)"));
            // Bevel between the outer edge at y=5 and the inner edge at y=3, in the lightest
            // shade; the next polygon mirrors it at y=-5 and y=-3 in the darkest.
            myPinout.AppendChild(svg.createPolygon(new float[] { -5, 5, 5, 5, 3, 3, -3, 3 }, "none", 1, "rgb(249,192,125)"));
            myPinout.AppendChild(svg.createPolygon(new float[] { -5, -5, 5, -5, 3, -3, -3, -3 }, "none", 1, "rgb(153,89,14)"));
            // Left bevel between x=-5 and x=-3; the next polygon is the matching right bevel.
            myPinout.AppendChild(svg.createPolygon(new float[] { -5, 5, -3, 3, -3, -3, -5, -5 }, "none", 1, "rgb(184,109,21)"));
            myPinout.AppendChild(svg.createPolygon(new float[] { 5, 5, 3, 3, 3, -3, 5, -5 }, "none", 1, "rgb(229,138,32)"));

            // Appended last so it covers the inner ends of the bevels.
            myPinout.AppendChild(svg.createRectangle(-3f, -3f, 6f, 6f, "none", "black"));

            svg.SetActiveGraphic(myPinout);
        }

        public override void initialise()
        {
            addPinNo();
        }
    }
}
