/*
 * Wraps a GDI+ GraphicsPath behind IGraphicsPath and adds pen-style drawing. AddStart opens a new
 * figure and sets the current point. The two-argument AddLine and AddArc draw from that point and
 * then move it to the segment's end, and without AddStart the current point begins at (0,0). The
 * interface methods add shapes by explicit coordinates and leave the current point alone.
 */
using System;
using System.Drawing.Drawing2D;
using com.solvaria.interfaces;
using System.Drawing;

namespace ZalraTro.Platform
{
    public class GraphicPathImpl:IGraphicsPath
    {
        GraphicsPath path;
        PointF current_;
        public GraphicPathImpl()
        {
            path = new GraphicsPath();
        }

        public GraphicsPath GraphicsPath
        {
            get { return path; }
        }

        void IGraphicsPath.AddLine(double x1, double y1, double x2, double y2)
        {
            path.AddLine((float)x1, (float)y1, (float)x2, (float)y2);
        }

        void IGraphicsPath.AddPath(IGraphicsPath gpath)
        {
            // The argument must be a GraphicPathImpl. Passing false adds its figures separately
            // instead of joining them to the last figure.
            path.AddPath(((GraphicPathImpl)gpath).GraphicsPath, false);
        }

        void IGraphicsPath.AddEllipse(double x1, double y1, double x2, double y2)
        {
             path.AddEllipse((float)x1, (float)y1, (float)x2, (float)y2);
        }

        void IGraphicsPath.AddBezier(double p1, double p2, double p3, double p4, double p5, double p6, double p7, double p8)
        {
            path.AddBezier((float)p1, (float)p2, (float)p3, (float)p4, (float)p5, (float)p6, (float)p7, (float)p8);
        }

        public int Size
        {
            get { return path.PointCount; }
        }

        public void AddLine(double x1, double y1)
        {
            PointF to = new PointF((float)x1, (float)y1);
            path.AddLine(current_, to);
            current_ = to;
        }

        public void AddArc(double rx, double ry, double toX, double toY)
        {
            PointF to = new PointF((float)toX, (float)toY);
            double x1 = current_.X, y1 = current_.Y;
            rx = Math.Abs(rx);
            ry = Math.Abs(ry);
            // Zero radii or an arc whose ends coincide become a straight line, which also avoids
            // dividing by zero below.
            if (rx == 0 || ry == 0 || (x1 == toX && y1 == toY))
            {
                path.AddLine(current_, to);
                current_ = to;
                return;
            }
            // Converts the arc from endpoints to a center, with no rotation. If the radii are too
            // small to span the endpoints, lambda exceeds 1 and both radii are scaled up by its
            // square root. The center always takes the positive root, and the sweep is made
            // positive, so the arc runs clockwise in GDI+'s y-down coordinates. For example, going
            // from (0,0) to (10,0) with rx=ry=5 gives center (5,0), a start of 180 degrees and a
            // sweep of 180 degrees.
            double dx = (x1 - toX) / 2, dy = (y1 - toY) / 2;
            double lambda = (dx * dx) / (rx * rx) + (dy * dy) / (ry * ry);
            if (lambda > 1)
            {
                double scale = Math.Sqrt(lambda);
                rx *= scale;
                ry *= scale;
            }
            double num = rx * rx * ry * ry - rx * rx * dy * dy - ry * ry * dx * dx;
            double den = rx * rx * dy * dy + ry * ry * dx * dx;
            double coef = den == 0 ? 0 : Math.Sqrt(Math.Max(0, num / den));
            double cx = coef * rx * dy / ry + (x1 + toX) / 2;
            double cy = -coef * ry * dx / rx + (y1 + toY) / 2;
            double start = Math.Atan2(y1 - cy, x1 - cx);
            double end = Math.Atan2(toY - cy, toX - cx);
            double sweep = end - start;
            if (sweep < 0)
                sweep += 2 * Math.PI;
            path.AddArc((float)(cx - rx), (float)(cy - ry), (float)(2 * rx), (float)(2 * ry),
                (float)(start * 180 / Math.PI), (float)(sweep * 180 / Math.PI));
            current_ = to;
        }

        public void AddStart(double x, double y)
        {
            path.StartFigure();
            current_ = new PointF((float)x, (float)y);
        }

        public bool Contains(IGraphicsPath path)
        {
            GraphicsPath other = ((GraphicPathImpl)path).GraphicsPath;
            // An empty path counts as contained. Otherwise every stored point, Bezier control
            // points included, must lie inside this path's fill area.
            if (other.PointCount == 0)
                return true;
            foreach (PointF p in other.PathPoints)
            {
                if (!this.path.IsVisible(p))
                    return false;
            }
            return true;
        }
    }
}
