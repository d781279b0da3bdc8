/*
 * Draws a rectangle read from x, y, width and height XML attributes, passing its four corners
 * through the shape's transform so a rotated or skewed rectangle is drawn as a four-sided polygon.
 * draw fills and outlines that polygon with the brush and pen from createBrushAndPen, grows the
 * screen boundary to cover the outline, and returns it in global coordinates.
 */
using System;
using ZalraTro;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{	
	public class dxoRect : DrawPrimitive
	{
		private double _X1;
		private double _Y1;
		private double _Width;
		private double _Height;
		private IPoint[] _points;
		
		public dxoRect(GraphicEngine g) : base(g)
		{
		}
		public override void Dispose()
		{
			base.Dispose();
			_points = null;
		}
		public override dxRECT draw(DrawContext context)
		{
			IMatrix m = CreateTransform(context);

			// A negative width or height puts the opposite corner left of or above the origin,
			// which the min and max boundary still covers.
			double X2 = _X1 + _Width;
			double Y2 = _Y1 + _Height;
			
			double ax = m.computeX(_X1, _Y1); //Upper Left			
			double ay = m.computeY(_X1, _Y1);
			
			double bx = m.computeX(X2, _Y1); //Upper Right
			double by = m.computeY(X2, _Y1);
			
			double cx = m.computeX(X2, Y2); //Lower Right
			double cy = m.computeY(X2, Y2);
			
			double dx = m.computeX(_X1, Y2); //Lower Left
			double dy = m.computeY(_X1, Y2);
			
			IMatrix globalCTM = context.GlobalTransform;

			// The boundary spans all four corners, so rotation or skew keeps the whole shape inside it.
			myscreenRect.setBoundary(Math.Min(Math.Min(ax, bx), Math.Min(cx, dx)), Math.Min(Math.Min(ay, by), Math.Min(cy, dy)),
				Math.Max(Math.Max(ax, bx), Math.Max(cx, dx)), Math.Max(Math.Max(ay, by), Math.Max(cy, dy)));

			if(context.visible)
			{
				// A new four-point array is made on each visible draw.
				IPoint[] points = context.drawOnto.createPointArray(4);

				points[0].X = ax;
				points[0].Y = ay;
				points[1].X = bx;
				points[1].Y = by;
				points[2].X = cx;
				points[2].Y = cy;
				points[3].X = dx;
				points[3].Y = dy;

				createBrushAndPen(context);
				if(myBrush != null)
					context.drawOnto.FillPolygon(myBrush, points);

				if(myPen != null)
					context.drawOnto.DrawPolygon(myPen, points);
			}
			// Grows the boundary by half the pen width so thick outlines stay inside it; width 5
			// grows it by 2, and any width up to 1 grows it by 1.
			if(this.myPenWidth > 1.0)
				myscreenRect.Grow((int)(myPenWidth / 2.0));
			else myscreenRect.Grow(1);
			return context.TransformToGlobalCoords(myscreenRect);
		}
		
		public override void parseXmlAttribute(IopenBELNONORXmlNode attrib)
		{
			switch (attrib.Name)
			{
					case "x":
						_X1 = BELNONORConverter.ToDouble(attrib.Value);
						break;
					case "y":
						_Y1 = BELNONORConverter.ToDouble(attrib.Value);
						break;
					case "width":
						_Width = BELNONORConverter.ToDouble(attrib.Value);
						break;
					case "height":
						_Height = BELNONORConverter.ToDouble(attrib.Value);
						break;
					default:
						//no action for any other attributes
						break;
			}
		}
	}

}
