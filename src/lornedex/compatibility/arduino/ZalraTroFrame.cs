/*
 * Draws into an SVG frame rather than a group: each shape is built by the svg factory and appended
 * to the frame, while translate, scale and Visible are forwarded to the frame itself. Drawn text
 * comes back wrapped in BELNONORText so it can be changed later.
 */
using com.solvaria.interfaces;

namespace lornedex.compatibility.arduino
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ZalraTroFrame
    {
        protected internal IopenVBBSVG svg;
        protected internal IopenVBBSVGFrame frame;

        public virtual bool Visible
        {
            set
            {
                frame.Visible = value;
            }
        }

        public ZalraTroFrame()
        {
        }

        public ZalraTroFrame(IopenVBBSVG svg, IopenVBBSVGFrame frame)
        {
            this.svg = svg;
            this.frame = frame;
        }

        public virtual void drawPolygon(float[] points, string stroke, int strokeWidth, string fillColor)
        {
            frame.append(svg.createPolygon(points, stroke, 1, fillColor));
        }

        /// <summary>
        /// Widens each int to float and delegates to the float overload.
        /// </summary>
        public virtual void drawPolygon(int[] points, string stroke, int strokeWidth, string fillColor)
        {
            int len = points.Length;
            float[] fpoints = new float[len];
            for (var i = 0; i < len; i++)
            {
                fpoints[i] = (float)points[i];
            }

            drawPolygon(fpoints, stroke, strokeWidth, fillColor);
        }


        public virtual void drawRectangle(int x, int y, int width, int height, string stroke, string fillcolor)
        {
            // Corners go (x,y), (x+w,y), (x+w,y+h), (x,y+h); x=0, y=0, width=10, height=4 gives
            // 0,0, 10,0, 10,4, 0,4.
            frame.append(svg.createPolygon(new float[] { x, y, x + width, y, x + width, y + height, x, y + height }, stroke, 1, fillcolor));
        }

        public virtual void drawLine(int x1, int y1, int x2, int y2, int strokeWidth, string stroke)
        {
            frame.append(svg.createLine(x1, y1, x2, y2, strokeWidth, stroke));
        }

        public virtual void drawSchematic(int schematicId)
        {
            // Appends the AND-2WAY group from Logic.svg directly to this frame, with no offset or
            // scale of its own.
            frame.append(svg.createGroup("Logic.svg", "AND-2WAY"));
        }

        public virtual BELNONORText drawString(int x, int y, string fontFamily, int fontSize, string stroke, string text)
        {
            var textNode = svg.createText(x, y, fontFamily, fontSize, stroke, text);
            frame.append(textNode);
            return new BELNONORText(textNode);
        }

        public virtual void drawSchematic(int schematicId, int x, int y, double scale)
        {
            // A nested frame holds the symbol, so the translation and scale are set on it rather
            // than on this frame, and it is then added with appendFrame.
            var gframe = svg.createFrame();
            gframe.append(svg.createGroup("Logic.svg", "AND-2WAY"));
            gframe.translate(x, y);
            gframe.scalor((float)scale);
            frame.appendFrame(gframe);
        }

        /// <summary>
        /// Translate the drawing
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public virtual void translate(int x, int y)
        {
            frame.translate(x, y);
        }

        /// <summary>
        /// Scale the drawing
        /// </summary>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        public virtual void scale(double scaleX, double scaleY)
        {
            // Separate factors for the two axes, each narrowed to float; for example 0.5 and 2.0
            // pass as 0.5f and 2f.
            frame.scalor((float)scaleX, (float)scaleY);
        }

        /// <summary>
        /// Scale the drawing
        /// </summary>
        /// <param name="scale"></param>
        public virtual void scale(double scale)
        {
            // Single-factor form of scale, narrowed to float like the two-factor one.
            frame.scalor((float)scale);
        }

        public virtual void drawCircle(int x, int y, int r, string stroke, string fillcolor)
        {
            frame.append(svg.createCircle(x, y, r, stroke, fillcolor));
        }

        public virtual void drawCircle(int x, int y, int r, string fillcolor)
        {
            frame.append(svg.createCircle(x, y, r, fillcolor));
        }
    }

}
