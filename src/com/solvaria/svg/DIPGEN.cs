/*
 * Builds a dual-in-line package graphic in two layers: a group of numbered pin circles, and an SVG
 * string for the body, legs, logo, pin names and label. createDIP numbers pins 1..np left to right
 * along the row at y = 14·pinSpacing, then continues right to left along the row at y = 0. It
 * makes that group active and wraps the body markup from createDIPSVG in a frame. The body is
 * always drawn at 112 units per pin pitch; with dev false the pins use a 14-unit pitch and the
 * frame is scaled by 0.125 to match (112 × 0.125 = 14), while with dev true both use 112.
 */
using System;
using com.solvaria.interfaces;

namespace com.solvaria.svg
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DIPGEN
    {
        public static IopenBELNONORXmlNode createDIP(IopenVBBSVG svg, int pinCount, int pinSpacing, String label, String logo, String names, Boolean dev)
        {
            
            IopenBELNONORXmlNode rval = svg.createGroup();
            int scale = 1;
            if (dev)
                scale = 8;
            // Integer division drops any odd pin, e.g. pinCount 9 gives 4 pins per row.
            int np = pinCount / 2;
            int pinindex = 1;
            int row = 1;
            for (int i = 0; i < np; i++)
            {
                rval.AppendChild(svg.createPinCircle(scale * i * 14, scale * 14 * row * pinSpacing, 4, pinindex));
                pinindex++;
            }

            row = 0;
            for (int i = np - 1; i >= 0; i--)
            {
                rval.AppendChild(svg.createPinCircle(scale * i * 14, scale * 14 * row * pinSpacing, 4, pinindex));
                pinindex++;
            }
            svg.SetActiveGraphic(rval);
            IopenVBBSVGFrame f=svg.createFrame();
            f.append(svg.createGroup(createDIPSVG(svg, pinCount, pinSpacing, label, logo, names, dev)));
            if(!dev)
                f.scalor((float)0.125);
            // The pin group is returned; the frame holding the body is not returned to the caller.
            return rval;
        }

        public static String createDIPSVG(IopenVBBSVG svg, int pinCount, int pinSpacing, String label, String logo, String names, Boolean dev)
        {
            int scale = 1;
            if (dev)
                scale = 8;
            int np = pinCount / 2;
            // For np = 4 this gives 420; translate(-42) places the body from -42 to 378, so the
            // pins at 0 and 336 each sit 42 in from an edge.
            int bodyWidth = (np - 1) * 112 + 84;
            // For pinSpacing = 3 this gives 280; with the 28 y-offset the body spans 28..308, so
            // in dev mode the pin rows at 0 and 336 each lie 28 outside it.
            int nh = pinSpacing * 112 - 56;
            String dipVis = "<g transform=\"translate(-42,28) \">";
            dipVis += "<rect x=\"0\" y = \"0\" width = \"" + bodyWidth + "\"   height =\"" + nh + "\"  stroke=\"none\" stroke-width = \"1\" fill=\"rgb(48,48,48)\"  /> ";
            // This and the next three paths are 28-deep trapezoids in different shades along the
            // left, top, right and bottom edges, giving a bevelled look.
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\" d=\"M0,0  l14,28  l0," + (nh - 56) + "  l-14,28   \" /> ";

            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(64,64,64)\" d=\"M0,0  l14,28 l" + (bodyWidth - 28) + " ,0  l14,-28 \" /> ";

            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(16,16,16)\" d=\"M" + bodyWidth + ",0  l-14,28  l0," + (nh - 56) + " l14,28 \" />";
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"black\" d=\"M0," + nh + "  l14,-28  l" + (bodyWidth - 28) + ",0   l14,28  \" />";

            // These curves form a shape on the left edge, centred vertically on nh/2.
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(64,64,64)\" d=\"M14," + (28 + nh / 2) + " c14,0 28,-14 28,-28 M42," + (nh / 2) + " c14,0 28,0 28,0 M70," + (nh / 2) + " c0,28 -28,56 -56,56 M014," + (nh / 2 + 56) + " c0,-14 0,-28 0,-28  \" />";
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\" d=\"M70," + (nh / 2) + " c-14,0 -28,0 -28,0 M42," + (nh / 2) + " c0,-14 -14,-28 -28,-28 M14," + (-28 + nh / 2) + " c0,-14 0,-28 0,-28 M14," + (-56 + nh / 2) + " c28,0 56,28 56,56   \" />";

            // The dot sits near the bottom-left corner, beside pin 1, which createDIP places at
            // the left end of the bottom row.
            dipVis += "<circle cx=\"70\" cy = \"" + (nh - 70) + "\" r = \"25\" stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\"  /> ";
            // Legs run from -28 to 0 above the body and from nh-14 to nh+28 below it; the end legs
            // are drawn separately with one straight side, so the loop covers only pins 1..np-2.
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M14,-28  l56,0  l0,14  l14,14  l0,14  l-70,0  l0,-14  l0,-14  l0,-14   \" />";
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M14," + (nh - 14) + " l0,14  l0,14  l0,14  l56,0  l0,-14  l14,-14  l0,-14   \" />";

            for (int i = 1; i < np - 1; i++)
            {
                dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + (14 + 112*i) + ",-28  l56,0  l0,14  l14,14  l0,14  l-84,0  l0,-14  l14,-14  l0,-14   \" />";
                dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + (112 * i) + "," + (nh - 14) + "  l0,14  l14,14  l0,14  l56,0  l0,-14  l14,-14  l0,-14  \" />";
            }
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + (14 + 112 * (np - 1)) + ",-28  l56,0  l0,14  l0,14  l0,14  l-70,0  l0,-14  l14,-14  l0,-14   \" />";
            dipVis += "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + (112 * (np - 1)) + "," + (nh - 14) + "  l0,14  l14,14  l0,14  l56,0  l0,-14  l0,-14  l0,-14  \" />";
            if (logo != "")
			{
				IBitmap b=svg.GetGraphics.createB64Image(logo);
				int bitmapHeight=b.Height;
                int lh = nh-84;
                // Width keeps the bitmap's aspect ratio in integer arithmetic, e.g. a 200×100
                // bitmap with nh = 280 gives lh = 196 and lw = 392, centred horizontally with its
                // top at 42.
                int lw = b.Width * lh / b.Height;
                dipVis += "<image  x=\"" + ((bodyWidth - lw) / 2) + "\" y = \"42\" height=\"" + lh + "\" width=\"" + lw + "\" bitmap=\"" + logo +"\" />";
            }
            if (names != "")
            {
                // rotate(-90) maps text (x,y) to body (y,-x), so x = -nh+28 puts names 28 above
                // the bottom edge, and x = -28 puts them 28 below the top.
                dipVis += "<g transform=\"rotate(-90)\" >\r\n";
                int n = 1;
                string[] nn=names.Split(',');
                // Names follow pin order, bottom row left to right and then top row right to left,
                // matching createDIP's numbering; output stops when names run out, and names
                // beyond 2·np are ignored.
                for (int i = 0; i < np; i++)
                {
                    dipVis += "<text y=\"" + (56+112*i) + "\" x=\"" + (-nh+28) + "\" stroke = \"rgb(96,96,96)\" font-family=\"Arial\" font-size=\"24\" writing-mode=\"lr\" >" + nn[n - 1] + "</text>";
                    n++;
                    if(n>nn.Length)
                        break;
                }
                if (n <= nn.Length)
                {
                    for (int i = np - 1; i >= 0; i--)
                    {
                        dipVis += "<text y=\"" + (56 + 112 * i) + "\" x=\"-28\" stroke = \"rgb(96,96,96)\" font-family=\"Arial\" font-size=\"24\" writing-mode=\"rl\" >" + nn[n - 1] + "</text>";
                        n++;
                        if (n > nn.Length)
                            break;
                    }
                }
                dipVis += "</g>\r\n";
            }

            if (label != "")
            {
                string[] ll = label.Split(',');
                // Each comma-separated part is one line, spaced 70 apart: nh = 280 with two lines
                // gives firstLineY = 147, so the lines sit at 147 and 217.
                int firstLineY = 35+28+ nh / 2 - ll.Length * 28;
                for (int i = 0; i < ll.Length; i++)
                    dipVis += "<text x=\"84\" y=\"" + (firstLineY + i*70) + "\" width =\"" + (bodyWidth - 70) + "\" height=\"70\" stroke = \"rgb(220,220,220)\" font-family=\"OCR A Extended\" font-size=\"56\" writing-mode=\"lr\" >" + ll[i] + "</text>";
            }
            dipVis += "</g>";
            return dipVis;
        }
    }

}
