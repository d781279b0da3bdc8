/*
 * Draws an open polyline from points read from the "points" XML attribute. parsePointList stores
 * whole-number points in an engine point array and sets myCount; draw maps each point through the
 * shape's transform and draws every segment from the new point back to the previous one with the
 * pen from createBrushAndPen, then returns myscreenRect.
 */
using System;
using ZalraTro;
using com.solvaria.interfaces;


namespace ZalraTro
{
	public class dxoPolyline : DrawPrimitive
	{
		private dxRECT myBoundaryRect;
		
		private IPoint[] myPoints;
		private int myCount;

		public dxoPolyline(GraphicEngine g) : base(g)
		{
		}
		
		public override dxRECT draw(DrawContext context)
		{
			IGraphics g = context.drawOnto;
			IMatrix m = CreateTransform(context);

			bool drawMoving = context.DrawMoving;
			double x = 0.0;
			double y = 0.0;
			double x0 = 0.0;
			double y0 = 0.0;

			int i = 0;

			// Needs parsePointList to have run first, since myPoints is only created there.
			x = m.computeX(myPoints[0].X, myPoints[0].Y);
			y = m.computeY(myPoints[0].X, myPoints[0].Y);
			
			myscreenRect.setBoundary(x, y, x, y);

			double zoom = context.Zoom;
			createBrushAndPen(context);
			
			for(i = 1; i <= myCount - 1; i++)
			{
				x0 = m.computeX(myPoints[i].X, myPoints[i].Y);
				y0 = m.computeY(myPoints[i].X, myPoints[i].Y);
				// Segment ends are rounded to whole pixels; nothing is drawn when hidden or
				// without a pen.
				if(context.visible && myPen != null)
					g.DrawLine(myPen, Convert.ToInt32(x0), Convert.ToInt32(y0), Convert.ToInt32(x), Convert.ToInt32(y));
				
				// Each new end widens the boundary; the segment's other end is already in it.
				myscreenRect.ExpandBoundary(x0, y0, x0, y0);

				x = x0;
				y = y0;
			}

			return myscreenRect;
		}
		//This function updates the myPoints parameters and myCount based on the 
		//points string provided.
		private void parsePointList(string points)
		{
			points = points.Replace(" ", ",");
			string[] arr = points.Split(',');
			// Sized beyond the number of entries so every pair found fits.
			myPoints = GraphicEngine.GX.createPointArray(arr.Length + 1);

			int newCount = 0;
			
			for(int i = 0; i < arr.Length - 1; i += 2)
			{
				if(!String.IsNullOrEmpty(arr[i])
				   && !String.IsNullOrEmpty(arr[i + 1]))
				{
					// Values are parsed with the invariant culture, so a dot is the decimal mark,
					// then truncated toward zero.
					myPoints[newCount].X = (int)double.Parse(arr[i], System.Globalization.CultureInfo.InvariantCulture);
					myPoints[newCount].Y = (int)double.Parse(arr[i+1], System.Globalization.CultureInfo.InvariantCulture);
					newCount++;
				}
				else
				{
					// An empty entry shifts the pairing by one element instead of two. Example:
					// "1,2, 3,4" becomes 1,2,,3,4; the pair at index 2 is skipped and the next
					// starts at index 3, giving (3,4).
					i--;
				}
			}
			myCount = newCount;
		}
		
		public override void parseXmlAttribute(IopenBELNONORXmlNode attrib)
		{
			switch (attrib.Name)
			{
					case "points":
						parsePointList(attrib.Value);
						break;
					default:
						//no action for any other attributes
						break;
			}
		}
	}

}
