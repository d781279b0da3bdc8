/*
 * Draws a circle from cx, cy and r attributes, filling and outlining it at the transformed centre
 * and returning its bounds in global coordinates. When the dynamic attribute is present, each draw
 * re-registers a BrushListener on the node given to setNode. A later value change on that node is
 * stored and reported to the graphic engine, and Dirty then parses it into the fill brush.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
	public class dxoCircle : DrawPrimitive
	{
		private double myX, myY;
		private double myRadiusInner;
		private double myRadiusOuter;
		private IopenBELNONORXmlNode _dynamicBrush;
		private bool _dynamic;

		public dxoCircle(GraphicEngine g) : base(g)
		{
		}

		public override void setNode(IopenBELNONORXmlNode xml)
		{
			_dynamicBrush = xml;
		}

		public override dxRECT draw(DrawContext context)
		{
			double x = 0, y = 0;
			double extent = 0;

			IMatrix t = CreateTransform(context);
			x = t.computeX(myX, myY);
			y = t.computeY(myX, myY);

			//the screen area includes the stroke around the circle
			extent = (myRadiusInner + myPenWidth) * context.Zoom;
			// Example: r 5, pen width 1 and Zoom 2 give an extent of 12, so the box spans 24
			// pixels while the drawn radius is 10.
			myscreenRect.Left = (int) (x - extent);
			myscreenRect.Top = (int) (y - extent);
			myscreenRect.Right = (int) (x + extent);
			myscreenRect.Bottom = (int) (y + extent);

			// A zero or negative radius draws nothing, but the bounds set above are still
			// returned.
			if (myRadiusInner > 0)
			{
				double zoom = context.Zoom;
				createBrushAndPen(context);
				double radius = zoom * myRadiusInner;
				if (context.visible)
				{
					if (myBrush != null)
					{
						if (_dynamic)
						{
							// Clearing before adding keeps one listener on the node across
							// repeated draws; this relies on setNode having supplied the node.
							_dynamicBrush.ClearListeners(context.g);
							_dynamicBrush.AddListener(new BrushListener(myBrush));
						}
						context.drawOnto.FillEllipse(myBrush, (float) (x - radius), (float) (y - radius), (float) (2 * radius), (float) (2 * radius));
					}
					if (myPen != null)
					{
						context.drawOnto.DrawEllipse(myPen, (float) (x - radius), (float) (y - radius), (float) (2 * radius), (float) (2 * radius));
					}
				}
			}
			return context.TransformToGlobalCoords(myscreenRect);
		}

		public override void parseXmlAttribute(IopenBELNONORXmlNode attrib)
		{
			switch (attrib.Name)
			{
				case "cx":
					myX = BELNONORConverter.ToDouble(attrib.Value);
					break;
				case "cy":
					myY = BELNONORConverter.ToDouble(attrib.Value);
					break;
				case "r":
					myRadiusInner = modSVG.calcX(attrib.Value);
					myRadiusOuter = modSVG.calcX(attrib.Value);
					break;
				case "dynamic":
					// Only the attribute's presence matters; its value is not read.
					_dynamic = true;
					break;
			}
		}

		//Updates the fill of the circle when the bound node changes
		private class BrushListener : IopenBELNONORXmlNodeListener, IDirty
		{
			private IBrush _brush;
			private string updateValue;

			public BrushListener(IBrush brush)
			{
				_brush = brush;
			}

			public bool CheckDirty()
			{
				return false;
			}

			public bool Dirty()
			{
				// updateValue is not cleared, so every Dirty call parses the last received value
				// again.
				if (updateValue != null)
				{
					_brush.Parse(updateValue);
				}
				return false;
			}

			public void RuntimeNotifications()
			{
				throw new NotSupportedException();
			}

			public void Render()
			{
				throw new NotSupportedException();
			}

			public void ValueChanged(IGraphicUpdate g, IopenBELNONORXmlNode node)
			{
				try
				{
					updateValue = node.Value;
					g.UpdateGraphicList(new object[] { this });
					g.NotifyDirty();
				}
				catch (Exception ex)
				{
					// Exceptions from the update are caught and dropped, so they never reach the
					// caller.
					ex.ToString();
				}
			}
		}
	}
}
