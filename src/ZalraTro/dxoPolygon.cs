/*
 * Draws a closed polygon, or an open polyline with optional fill, from a point list read from the
 * "points" XML attribute. parseXmlAttribute hands that text to parsePointList, which sets myPoints
 * and myCount; draw maps each point through the shape's transform, grows a screen boundary around
 * them, paints with the brush and pen from createBrushAndPen, and returns the boundary in global
 * coordinates, registering it as a fill region when a brush was used.
 */
using System;
using ZalraTro;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{	
	public class dxoPolygon : DrawPrimitive
	{
		public struct PolyPoint
		{
            public double x;
            public double y;
		}

		private PolyPoint[] myPoints;
		private IPoint[] points;
		private int myCount;
		private bool isPolyLine;

		public dxoPolygon(GraphicEngine g, bool polyLine) : base(g)
		{
			// Starts with room for six points but a count of zero, so draw returns early until
			// points are parsed.
			myPoints = new PolyPoint[6];
			points = new IPoint[0];
			isPolyLine = polyLine;
		}
		
		public override void Dispose()
		{
			base.Dispose ();
			myPoints = null;
			points = null;
		}
		
		public override dxRECT draw(DrawContext context)
		{
			int i = 0;
            double x = 0, y = 0;
			IGraphics g = context.drawOnto;
			IMatrix m = CreateTransform(context);
			bool drawMoving = context.DrawMoving;

			// With no points nothing is drawn and the previous boundary is returned in global
			// coordinates.
			if(myCount == 0)
			{
				return context.TransformToGlobalCoords(myscreenRect);
			}
			// The device point array is reallocated only when the point count changes and reused
			// between draws otherwise.
			if(points.Length != myCount)
			{
				points = g.createPointArray(myCount);
			}
			
			x = m.computeX(myPoints[0].x, myPoints[0].y);
            y = m.computeY(myPoints[0].x, myPoints[0].y);

			points[0].X = x;
			points[0].Y = y;

			myscreenRect.setBoundary(x, y, x, y);

			for(i = 1; i <= myCount - 1; i++)
			{
				x = m.computeX(myPoints[i].x, myPoints[i].y);
				y = m.computeY(myPoints[i].x, myPoints[i].y);

				myscreenRect = myscreenRect.ExpandBoundary((int)x, (int)y);
				points[i].X = x;
				points[i].Y = y;
			}

			double zoom = context.Zoom;

			IBrush fillRegion = null;
			if(context.visible)
			{
				createBrushAndPen(context);
				if(isPolyLine)
				{
					// A polyline may still be filled; its edge is then drawn open, without the
					// closing segment.
					if(myBrush != null)
					{
						fillRegion = myBrush;
						g.FillPolygon(myBrush, points);
					}
					if(myPen != null) g.DrawLines(myPen, points);
					
				} 
				else
				{
					if(myBrush != null)
					{
						fillRegion = myBrush;
						g.FillPolygon(myBrush, points);
					}
					if(myPen != null) g.DrawPolygon(myPen, points);
				}
			}
			dxRECT ret = context.TransformToGlobalCoords(myscreenRect);

			if(fillRegion != null) context.AppendFillRegion(fillRegion, ret);

			return ret;
		}
		//This function updates the myPoints parameters and myCount based on the 
		//points string provided.
		private void parsePointList(string points)
		{
			try
			{
				points = points.Replace("\t", "");
				points = points.Replace("\r", "");
				points = points.Replace("\n", "");
				// Whitespace is stripped and a trailing comma added, so the split list ends in one
				// empty entry that integer halving ignores. Example: "0,0 10,0 10,10" becomes
				// "0,0,10,0,10,10,", seven entries, three points.
				points = points.Trim() + ",";
				points = points.Replace(" ", ",");

				// Collapses runs of commas left by several spaces or by a space next to a comma.
				while(points.IndexOf(",,") != -1)
				{
					points = points.Replace(",,", ",");
				}

				string[] arr = points.Split(',');
				int count = arr.Length / 2;

				PolyPoint[] parsed = new PolyPoint[count];
				for(int i = 0; i < count; i++)
				{
					parsed[i].x = BELNONORConverter.ToDouble(arr[2 * i]);
					parsed[i].y = BELNONORConverter.ToDouble(arr[2 * i + 1]);
				}
				// Fields change only after every value parsed, so a failing conversion leaves the
				// previous points in place.
				myPoints = parsed;
				myCount = count;
			}
			catch(Exception)
			{
			}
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
