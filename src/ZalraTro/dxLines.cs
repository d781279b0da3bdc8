/*
 * Keeps an ordered list of dxLine segments and draws them scaled by zoom, rebuilding the pen only
 * when the colour changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Generic;

using com.solvaria.interfaces;
using com.solvaria.parameters;

namespace ZalraTro
{
    //********************************     dxLines     *******************************

    //	Collection of zero or more dxLine objects.

    public class dxLines
    {
        private List<dxLine> _Lines = null;

        public dxLines():base()
        {
            _Lines =  new List<dxLine>();
        }

        public void Add(dxLine addMe)
        {
            _Lines.Add(addMe);
        }


        public void draw(IGraphics g, double xoffset , double yOffset, double zoom)
        {
            IPen pen = g.createPen(g.ColorPink, 1);

            int lineColor = 0;
            // Starting from -1 forces a new pen for the first line, unless that line's colour is
            // itself -1; in that case the pink pen of width 1 is kept.
            lineColor = -1;
            foreach(dxLine line in _Lines)
            {
                if (line.LineColor != lineColor) 
                {
                    // Adding -16777216 (0xFF000000) sets full alpha on a 24-bit RGB value; for
                    // example, 0x00FF00 becomes 0xFF00FF00. The pen is reused for consecutive
                    // lines of equal colour, so such lines get the width of the first of them.
                    pen = g.createPen(g.FromArgb(line.LineColor + -16777216) , (float)(line.lineWidth * zoom)); // Properly convert RGB to ARGB so that the picbox can render it
                    lineColor = line.LineColor;
                }

                // The offset is added in unscaled units before zooming, and Convert.ToInt32 rounds
                // to the nearest integer. For example, xoffset 10, x1 2.5 and zoom 2 give 25.
                int startpointX = Convert.ToInt32((xoffset + line.x1) * zoom);
                int startpointY = Convert.ToInt32((yOffset + line.y1) * zoom);
                int endpointX = Convert.ToInt32((xoffset + line.x2) * zoom);
                int endpointY = Convert.ToInt32((yOffset + line.y2) * zoom);
                g.DrawLine(pen, startpointX, startpointY , endpointX , endpointY);
            }
        }

        public int count
        {
            get { return _Lines.Count; }
        }

        public dxLine line(int index)
        {
            return _Lines[index];
        }
    } // dxLines
}
