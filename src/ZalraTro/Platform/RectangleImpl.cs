/*
 * Stores an integer rectangle as left, top, width and height, set by the constructors, by the
 * interface setters, or by truncating a floating-point rectangle. Right and Bottom are derived as
 * left plus width and top plus height, so they follow any setter change, and DrawingRectangle
 * builds a fresh System.Drawing rectangle from the current fields.
 */
using System;
using System.Drawing;
using com.solvaria.interfaces;

namespace ZalraTro.Platform

{

    public class RectangleImpl : IRectangle
    {
        private int _left;
        private int _top;
        private int _width;
        private int _height;
        private Rectangle rect_;

        public RectangleImpl()
        {
        }

        public RectangleImpl(int l, int t, int w, int h)
        {
            _left = l;
            _top = t;
            _width = w;
            _height = h;

        }

        public Rectangle DrawingRectangle { get { return new Rectangle(_left, _top, _width, _height); } }

        /// <summary>
        /// Converts a floating point rectangle to an integer rectangle.
        /// </summary>
        public RectangleImpl(RectangleF r)

        {
            // Each cast truncates toward zero on its own, so the right edge can shift: Left 0.6
            // and Width 0.6 give Left 0 and Width 0, a Right of 0 rather than 1.2.
            _left   = (int) r.Left;
            _top    = (int) r.Top;
            _width  = (int) r.Width;
            _height = (int) r.Height;
        }

        int IRectangle.Left { get { return _left; } set { _left = value; } }
        int IRectangle.Top  { get { return _top;  } set { _top = value;  } }
        int IRectangle.Width  { get { return _width;  } set { _width = value;  } }
        int IRectangle.Height { get { return _height; } set { _height = value; } }

        bool IRectangle.Contains(IRectangle r)
        {
            IRectangle self = this;
            // Containment is strict on every side and a null argument gives false; with this at
            // (0,0,10,10), an r at (0,1,5,5) is rejected because its Left equals this Left.
            return r == null ? false : r.Left > self.Left && r.Right < self.Right && 
                   r.Top > self.Top && r.Bottom < self.Bottom;
        }
        
        void IRectangle.ScaleXY(double x, double y)
        {
            throw new System.NotImplementedException();
        }
        IRectangle IRectangle.Intersection(IRectangle r)
        {
            throw new System.NotImplementedException();
        }
        public bool Contains(double x, double y)
        {
            throw new System.NotImplementedException();
        }
        int IRectangle.CenterX
        {
            get { throw new System.NotImplementedException(); }
        }
        int IRectangle.CenterY
        {
            get { throw new System.NotImplementedException(); }
        }
        int IRectangle.Right { get { return _left + _width; } }
        int IRectangle.Bottom { get { return _top + _height; } }
    }
}
