/*
 * Holds a line segment's endpoints, color, width and a line-type code, where 0 is solid and 1 is
 * dotted; the two methods switch between those codes.
 */
using com.solvaria.interfaces;

namespace ZalraTro
{
    public class dxLine
    {
        public double x1;
        public double x2;
        public double y1;
        public double y2;
        public int LineColor;
        public int lineWidth;
        public int linetype;

        public const short LINETYPE_SOLID = 0;
        public const short LINETYPE_DOTTED = 1;

        /// <summary>
        /// Parameters come in x1, y1, x2, y2 order, while the fields are declared x1, x2, y1, y2.
        /// </summary>
        public dxLine(double newx1, double newy1, double newx2, double newy2, int color, int width, int newlineType)
        {
            x1 = newx1;
            y1 = newy1;
            x2 = newx2;
            y2 = newy2;
            LineColor = color;
            lineWidth = width;
            linetype = newlineType;
        }

        public void dottedLine()
        {
            linetype = LINETYPE_DOTTED;
        }

        public void SolidLine()
        {
            linetype = LINETYPE_SOLID;
        }
    }
}
