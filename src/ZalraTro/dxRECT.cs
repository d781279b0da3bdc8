/*
 * An integer, axis-aligned rectangle stored as four edges. It can be built from two corners, from
 * a position plus width and height, or from another IRectangle. setBoundary orders each pair of
 * edges so that Left is at most Right and Top at most Bottom. ExpandBoundary, scale and Grow
 * change the edges in place and return this or a copy, so calls can be chained. Contains,
 * Intersects and Intersection compare these edges with another rectangle, and DrawLine and DrawBox
 * pass the edges to an IGraphics.
 */
using System;
using static ZalraTro.GraphicEngine;
using com.solvaria.interfaces;

namespace ZalraTro
{
	public class dxRECT : IRectangle
	{
		/// <summary>
		/// The fields are public and many methods write them directly, so the edge order that
		/// setBoundary sets can be lost. For example, scaling by a negative factor swaps which edge
		/// is smaller.
		/// </summary>
		public int _left, _right, myBottom, myTop;
		public dxRECT() {
		}
		public dxRECT(double l, double t, double r, double b) {
			// Convert.ToInt32 rounds to the nearest integer and sends halves to the even one, so
			// 2.5 becomes 2 and 3.5 becomes 4.
			setBoundary(Convert.ToInt32(l),Convert.ToInt32(t),Convert.ToInt32(r),Convert.ToInt32(b));
		}
		public dxRECT clone() {
			return new dxRECT(Left, myTop, Right, myBottom);
		}
		public dxRECT (IRectangle r) {
			// The right and bottom edges come from Left+Width and Top+Height, because IRectangle
			// is read through its width and height.
			setBoundary(r.Left,r.Top,r.Left+r.Width,r.Top+r.Height );
		}
		/// <summary>
		/// The setter throws, so change the size by moving Left or Right instead.
		/// </summary>
		public int Width { get { return Right - Left;}
            set { throw new NotSupportedException(); }}
		public bool Equals(dxRECT a) {
			return a.Left == Left && a.Top == Top &&
				a.Right == Right && a.Bottom == Bottom;
		}
		public int Height { get { return myBottom - myTop;} 
            set { throw new NotSupportedException(); }}
		public int Left { 
			get { return _left; }
            set { _left = value; }
		}
		public int Right {
			get { return _right; }
            set
            {
                _right = value;
            }
		}
		public int Top { get { return myTop; } set { myTop = value; } }
		public int Bottom { get { return myBottom; } set { myBottom = value; } }
		/// <summary>
		/// Integer division truncates, so Left 1 and Right 4 give a CenterX of 2.
		/// </summary>
		public int CenterX { get { return (Left + Right) / 2; } }
		public int CenterY { get { return (myTop + myBottom) / 2; } }
		
		public static dxRECT fromLTWH(double l, double t,double w,double h) {
			return new dxRECT(l,t,l+w,t+h);
		}
		public dxRECT(int l, int t,int r, int b) {
			setBoundary(l,t,r,b);
		}
		public void  setBoundary(dxRECT r) {
			if (r != null) {
				Left = r.Left;
				Right = r.Right;
				myTop = r.Top;
				myBottom = r.Bottom;
			}
		}
		public void setBoundary(double l, double t,double r, double b) {
			setBoundary(Convert.ToInt32(l),Convert.ToInt32(t),Convert.ToInt32(r),Convert.ToInt32(b));
		}

		public void setBoundary(int l, int t, int r, int b) {
			// For example, setBoundary(10,5,2,8) gives Left 2, Right 10, Top 5 and Bottom 8.
			Left = Math.Min(l, r); Right = Math.Max(l, r);
			myTop = Math.Min(t, b); myBottom = Math.Max(t, b);
		}

		public dxRECT ExpandBoundary(dxRECT r2) {
            if (r2 != null)
            {
                Left   = Math.Min(Left  , r2.Left  );
                myTop    = Math.Min(myTop   , r2.myTop   );
                Right  = Math.Max(Right , r2.Right );
                myBottom = Math.Max(myBottom, r2.myBottom);
            }
			return this;
		}
		/// <summary>
		/// A rectangle built with the empty constructor starts at 0,0,0,0, so its first expansion
		/// also takes in the origin.
		/// </summary>
		public dxRECT ExpandBoundary(int x, int y) {
			Left = Math.Min(Left, x);
			myTop = Math.Min(myTop, y);
			Right = Math.Max(Right, x);
			myBottom = Math.Max(myBottom, y);
			return this;
		}
        public dxRECT scale(double zoom)
        {
            // The cast truncates toward zero, so Left 3 at zoom 0.5 becomes 1.
            Left = (int)(Left * zoom);
            myTop = (int)(myTop * zoom);
            myBottom = (int)(myBottom * zoom);
            Right = (int)(Right * zoom);
            return this;
        }
        public void ScaleXY(double zoomX,double zoomY)
        {
            Left = (int)(Left * zoomX);
            myTop = (int)(myTop * zoomY);
            myBottom = (int)(myBottom * zoomY);
            Right = (int)(Right * zoomX);
        }
		public dxRECT ExpandBoundary(double l, double t, double r, double b) {
			return ExpandBoundary(Convert.ToInt32(l),Convert.ToInt32(t),Convert.ToInt32(r),Convert.ToInt32(b));
		}
		/// <summary>
		/// Unlike setBoundary, this does not swap l with r, so l only lowers Left and r only raises
		/// Right.
		/// </summary>
		public dxRECT ExpandBoundary(int l, int t, int r, int b) {
			Left = Math.Min(Left, l);
			myTop = Math.Min(myTop, t);
			Right = Math.Max(Right, r);
			myBottom = Math.Max(myBottom, b);
			return this;
		}
		/// <summary>
		/// This changes this rectangle and also returns a separate copy. Later changes to the copy
		/// do not reach this rectangle.
		/// </summary>
		public dxRECT Grow(int len) {
			Left = Left - len;
			Right = Right + len;
			myTop = myTop - len;
			myBottom = myBottom + len;
			return new dxRECT(Left, myTop, Right, myBottom);
		}
		public IRectangle Rectangle {get { return GX.createRectangle(Left,Top,Width,Height);}}
		/// <summary>
		/// The comparisons are strict, so a rectangle that shares an edge, or the rectangle itself,
		/// does not count as contained.
		/// </summary>
		public bool Contains(IRectangle rInside) {
			return rInside.Left > Left && rInside.Right < Right &&
				rInside.Top > Top && rInside.Bottom < Bottom;
		}
		/// <summary>
		/// Points on the edges count as inside.
		/// </summary>
		public bool Contains(double x,double y) {
			return x >= Left && x <= Right && y >= myTop && y <= myBottom;
		}
		public double Weight(double x, double y) {
            return ZalraTroEngine.Distance(x, (Left + Right) / 2, y, (myTop + myBottom) / 2);
		}
		public bool Intersects(IRectangle intersectWith) {
			int maxLeft = Math.Max(Left, intersectWith.Left);
			int minRight = Math.Min(Right, intersectWith.Right);
			int maxTop = Math.Max(myTop, intersectWith.Top);
			int minBottom = Math.Min(myBottom, intersectWith.Bottom);
			// Because of the <=, rectangles that only touch at an edge or corner count as
			// intersecting.
			return maxLeft <= minRight && maxTop <= minBottom;
		}
		public IRectangle Intersection(IRectangle intersectWith) {
			// The constructor reorders crossed edges. For disjoint inputs the result is therefore
			// the gap between them, not an empty rectangle.
			return new dxRECT(Math.Max(Left, intersectWith.Left),
							Math.Max(myTop, intersectWith.Top),
							Math.Min(Right, intersectWith.Right),
							Math.Min(myBottom, intersectWith.Bottom));
		}
		public dxRECT Relative(dxRECT r) {
			// rebase _this_ to the upper-left hand corner of r.
			return new dxRECT (Left - r.Left, myTop - r.Top, Right - r.Left, myBottom - r.Top);
		}
		public void ComputeBoundary(IMatrix transform, double x1, double y1, double x2, double y2) {
			// Both corners go through the transform, and setBoundary then reorders them, so a
			// transform that flips an axis still yields ordered edges.
			setBoundary(transform.computeX(x1, y1), transform.computeY(x1, y1),
				transform.computeX(x2, y2), transform.computeY(x2, y2));
		}
		public void DrawLine(IGraphics drawOnto, IPen pen) {
			drawOnto.DrawLine (pen, Left, myTop, Right, myBottom);
		}
		public void DrawBox(IGraphics drawOnto, IPen pen) {
			drawOnto.DrawRectangle(pen, Left, myTop, Right, myBottom);
		}
		public override string ToString() {
			return "[ " + Left + "," + Top + "," + Right + "," + Bottom + " ]";
		}
	}
}
