using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
	public class dxoEllipse : DrawPrimitive
	{
		// Common  
		private double myX, myY;
		//Radi(i) for overlapping
		private double myRX, myRY;
		//set to true if localized
		private bool myLocalStroke;
		private bool myLocalStrokeWidth;
		private bool myLocalFill;
		private bool myAnyLocal;
		private string myFillName;
		private int myLInetype;

		private IMatrix localTransform;

		public dxoEllipse(GraphicEngine g) : base(g)
		{
		}

		public override dxRECT draw(DrawContext context)
		{
			double x = 0, y = 0;
			double localRX = 0, localRY = 0;

			IGraphics g = context.drawOnto;
			IMatrix t = context.RendererTransform;
            bool drawMoving = context.DrawMoving;
			//Convert model units into global coordinates
			//the convert back into local coordinates
			x = t.computeX(myX, myY);
			y = t.computeY(myX, myY);

			//get radius
			localRX = context.Zoom * myRX;
			localRY = context.Zoom * myRY;

			createBrushAndPen(context);
            
            if (context.visible)
			{
				//Here we want the ellipse's location (X,Y) to be transformed, however,
				//we do not want the orientation (9 o' clock) or the radius, rx and ry, to
				//be transformed (the ellipse will stretch an ovoid if this is done).
				g.TranslateTransform((float) x, (float) y);

				// The angle comes from how the transform moves a unit step along x, so the ellipse
				// follows the rotation of the whole drawing but keeps its own radii.
				double gamma = t.computeX(myX + 1, myY) - x;
				double beta = t.computeY(myX + 1, myY) - y;
				// Atan2 takes (gamma, beta) in that order, and the result is negated and moved by
				// -90 degrees; with no rotation, gamma 1 and beta 0 give 0 degrees.
				double alpha1 = -180 * Math.Atan2(gamma, beta) / Math.PI - 90;

				if (localTransform != null)
				{
					//Apparently it matters whether there has been no transforms up to this
					//place in the translation (otherwise, cos matricies fail on -90)
					double alpha = Math.Acos(localTransform.Element(0, 0));
					double beta1 = Math.Asin(localTransform.Element(0, 1));

					//note: we do not use the 4 quadrant machine here because alpha and beta
					//are known to be *both* in the range of (0, 360).
					double alpha2 = 180 * alpha / Math.PI;
					//the angle
					double beta2 = 180 * beta1 / Math.PI;

					if (alpha2 > 0)
					{
						if (beta2 > 0)
						{
							alpha1 = alpha1 + alpha2;
						}
						else
						{
							alpha1 = alpha1 - alpha2;
						}
					}
					else
					{
						if (beta2 > 0)
						{
							alpha1 = alpha1 - alpha2;
						}
						else
						{
							alpha1 = alpha1 + alpha2;
						}
					}
				}

				// Rotation is applied after the translation, so the ellipse turns about its own
				// centre.
				g.RotateTransform((float) alpha1);

				//Using underling integers causes the beginning of the arc to drift
				if (myBrush != null)
				{
					g.FillEllipse(myBrush, Convert.ToInt32(-localRX), Convert.ToInt32(-localRY), Convert.ToInt32(2 * localRX), Convert.ToInt32(2 * localRY));
				}
				if (myPen != null)
				{
					g.DrawEllipse(myPen, Convert.ToInt32(-localRX), Convert.ToInt32(-localRY), Convert.ToInt32(2 * localRX), Convert.ToInt32(2 * localRY));
				}
				// The graphics transform is reset so later primitives are not drawn translated and
				// rotated.
				g.ResetTransform();
			}
			//During the process we apply the transformation second to expand the 
			//latch, the calculation will not work is the transformation is applied
			//before the angle calculation
			double larger = Math.Max(localRX, localRY);
			myscreenRect.Left = (int) (x - larger);
			myscreenRect.Top = (int) (y - larger);
			myscreenRect.Right = (int) (x + larger);
			myscreenRect.Bottom = (int) (y + larger);
			return myscreenRect;
		}
		public override bool parseXML(IopenBELNONORXmlNode xml)
		{
			myXML = xml.OuterXml;
			foreach (var item in xml.Attributes)
			{
				string attName = item.Name;
				switch (attName)
				{
					case "cx":
						myX = BELNONORConverter.ToDouble(item.Value);
						break;
					case "cy":
						myY = BELNONORConverter.ToDouble(item.Value);
						break;
					case "rx":
						myRX = modSVG.calcX(item.Value);
						break;
					case "ry":
						// ry is read with calcY and rx with calcX, so each follows its own axis.
						myRY = modSVG.calcY(item.Value);
						break;
					case "stroke":
						myLocalStroke = true;
						myStrokeColor = GraphicEngine.GX.getSVGColor(item.Value);
						break;
					case "stroke-width":
						myLocalStrokeWidth = true;
						myPenWidth = modSVG.calcX(item.Value);
						break;
					case "fill":
						myLocalFill = true;
						myFillColor = GraphicEngine.GX.getSVGColor(item.Value);
						myFillName = item.Value;
						break;
					case "transform":
						localTransform = modSVG.createMatrixFromAttributeStringByVal(item.Value);
						break;
				}
			}
			// myLocalFill is not part of myAnyLocal.
			myAnyLocal = myLocalStroke || myLocalStrokeWidth;
			return true;
		}

		public void constructor(double x, double y, double rx, double ry, int color, int linetype)
		{
			myX = x;
			myY = y;
			myRX = rx;
			myRY = ry;
			myStrokeColor = GraphicEngine.GX.FromArgb(color);
			myLInetype = linetype;
		}
	}
}
