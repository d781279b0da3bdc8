/*
 * Stores an integer System.Drawing.Point behind IPoint, whose double coordinates are truncated
 * when set. The static helpers convert between arrays of the two types.
 */
using System.Drawing;
using com.solvaria.interfaces;

namespace ZalraTro.Platform
{
    public class PointImpl:IPoint
    {
        public System.Drawing.Point point_;
        public PointImpl()
        {
        }
        public PointImpl(int x, int y)
        {
            point_.X = x;
            point_.Y = y;
        }
        public PointImpl(Point p)
        {
            point_ = p;
        }

        public System.Drawing.Point Point
        {
            get { return point_; }
        }

        public static System.Drawing.Point[] ToPoints(IPoint[] p)
        {
            System.Drawing.Point[] points = new Point[p.Length];
            int i=0;
            int len=p.Length;
            for (i=0;i<len;i++)
            {
                // Each element must be a PointImpl, otherwise the cast throws
                // InvalidCastException.
                points[i] = ((PointImpl)p[i]).Point;
            }
            return points;
        }

        public static IPoint[] ToIPoints(int len)
        {
            // Every element starts at (0,0) for the caller to fill in through X and Y.
            IPoint[] points = new IPoint[len];
            for (int i = 0; i < len; i++)
            {
                points[i] = new PointImpl();
            }
            return points;
        }

        double IPoint.X
        {
            get
            {
                return point_.X;
            }
            set
            {
                // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
                point_.X = (int)value;
            }
        }

        double IPoint.Y
        {
            get
            {
                return  point_.Y;
            }
            set
            {
                point_.Y = (int)value;
            }
        }
    }
}
