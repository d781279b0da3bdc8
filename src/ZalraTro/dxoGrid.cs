/*
 * Draws a rectangular sheet border with a square grid inside it, read from x, y, width and height
 * attributes. parseXML turns width and height into the far corner and defaults the fill to the
 * sheet background. draw maps the box to the screen, draws the border and, when cells are large
 * enough, lines every 28 units scaled by zoom, then returns the box grown for wide strokes.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
	//Reads an SVG file with Rectangle information, used for the grid background of the circuit.
	public class dxoGrid : DrawPrimitive
	{
		//Common
		private double myX1, myX2, myY1, myY2;
		private bool myLocalStroke, myLocalFill, myLocalStrokeWidth, myAnyLocal;
		private IColor mystrokeColor, myfillColor;
		private int myStrokeWidth;

		public dxoGrid(GraphicEngine g) : base(g)
		{
			myLocalStroke = false;
			myLocalFill = false;
			myLocalStrokeWidth = false;
			myfillColor = null;
			mystrokeColor = GraphicEngine.GX.ColorBlack;
			myStrokeWidth = 1;
		}

		public override dxRECT draw(DrawContext context)
		{
			double x = 0, y = 0;

			IGraphics g = context.drawOnto;
			IMatrix t = CreateTransform(context);
			bool drawMoving = context.DrawMoving;

			//Convert model units into global coordinates
			//the convert back into local coordinates
			myscreenRect.ComputeBoundary(t, myX1, myY1, myX2, myY2);

			createBrushAndPen(context);
			dxRECT r = myscreenRect;

			// Grid spacing in model units; on screen it is 28 * Zoom, e.g. 14 pixels at Zoom 0.5.
			int gridInterval = 28;

			x = context.Zoom * gridInterval;

			//draw boarder
			r.DrawBox(g, myPen);
			//draw grid
			if (x > 4)
			{
				// Lines start at the left edge and step right; a final partial cell is closed only
				// by the border.
				x = r.Left;
				while (x <= r.Right)
				{
					g.DrawLine(myPen, Convert.ToInt32(x), r.Top, Convert.ToInt32(x), r.Bottom);
					x = x + gridInterval*context.Zoom;
				}
				y = r.Top;
				while (y <= r.Bottom)
				{
					g.DrawLine(myPen, r.Left, Convert.ToInt32(y), r.Right, Convert.ToInt32(y));
					y = y + gridInterval*context.Zoom;
				}
			}

			// if thelinesettings are not the default (1)
			// grow the Screen rectangle to account for
			//   potentially wide outlines
			if (myStrokeWidth > 1)
			{
				// Half the stroke width uses integer division, so a width of 3 grows the box by 1.
				myscreenRect.Grow(Convert.ToInt32(myStrokeWidth / 2));
			}

			return myscreenRect;

		}



		public override bool parseXML(IopenBELNONORXmlNode xml)
		{
			myXML = xml.OuterXml;
			try
			{
				// The fill is set before the loop so that a fill attribute can override it.
				myLocalFill = true;
				myfillColor = GraphicEngine.BackgroundSheetColor;

				foreach (var item in xml.Attributes)
				{
					string attName = item.Name;
					switch (attName)
					{
						case "x":
							myX1 = BELNONORConverter.ToDouble(item.Value);
							break;
						case "y":
							myY1 = BELNONORConverter.ToDouble(item.Value);
							break;
						case "width":
							myX2 = BELNONORConverter.ToDouble(item.Value);
							break;
						case "height":
							myY2 = BELNONORConverter.ToDouble(item.Value);
							break;
						case "stroke":
							myLocalStroke = true;
							mystrokeColor = GraphicEngine.GX.getSVGColor(item.Value);
							break;
						case "fill":
							myLocalFill = true;
							myfillColor = GraphicEngine.GX.getSVGColor(item.Value);
							break;
						case "stroke-width":
							myLocalStrokeWidth = true;
							// Convert.ToInt32 rounds half to even, so 2.5 becomes 2.
							myStrokeWidth = Convert.ToInt32(BELNONORConverter.ToDouble(item.Value));
							break;
					}
					// Select
				}
				// For each
				myAnyLocal = myLocalStroke || myLocalFill || myLocalStrokeWidth;
				// This is done after the loop so attribute order does not matter; x 10 and width
				// 100 give a right edge of 110.
				myX2 = myX2 + myX1;
				myY2 = myY2 + myY1;
			}
			catch (Exception ex)
			{
				// Any exception, such as an unparsable number, returns false, and the fields read
				// so far keep their values.
				return false;
			}
			return true;
		}
	}
}
