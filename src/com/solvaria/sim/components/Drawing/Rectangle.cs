/*
 * Draws a rectangle outline as a relative SVG path starting at the origin. The path runs down by
 * the height, right by the width, up by the height and left by the width, ending back at the
 * origin. It is wrapped in a group with a fresh element id and styled with opacity, stroke, stroke
 * width and fill.
 */
using System;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Drawing
{
    [ComVisible(true)]
    public class Rectangle : SVGDrawing
    {
        public override void initSVGRenderer()
        {
            initialised = true;

            com.solvaria.interfaces.IopenVBBSVG svg = SVG;

            // Width 40 and height 20 give "M0,0 l0,20 l40,0  l0,-20 l-40,0", which traces the four
            // sides back to the start.
            string cmd = "M0,0 " + "l0," + Convert.ToString(myHeight) + " " + "l" + Convert.ToString(myWidth) + ",0 " + " l0,-" + Convert.ToString(myHeight) + " l-" + Convert.ToString(myWidth) + ",0";

            string y = "<g  id=\"" + SVGDrawing.ElementId() + "\" >" + "<path d=\"" + cmd + "\" fill-opacity=\"" + Opacity + "\"  stroke=\"" + Stroke + "\" stroke-width = \"" + Convert.ToString(StrokeWidth) + "\" fill=\"" + Fill + "\"   />" + "</g>";

            myPinout = svg.createGroup(y);

            svg.SetActiveGraphic(myPinout);
        }

        public override void initialise()
        {
            // The base initialisation runs first, and the frame, size and standard properties are
            // added after it.
            base.initialise();
            addFrame();

            addWidth();
            addHeight();

            addStandardProperties();
        }
    }
}
