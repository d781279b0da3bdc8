using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
namespace ZalraTro
{
    /// <summary>
    /// Draws one straight line between (x1,y1) and (x2,y2). Coordinates that are missing stay at 0.
    /// </summary>
    public class dxoLine : DrawPrimitive
    {
        public dxoLine(GraphicEngine g) : base(g)
        {
        }

        #region Local variables
        private double myX1;
        private double myX2;
        private double myY1;
        private double myY2;

        #endregion

        #region DxElement interface ..

        public override dxRECT draw(DrawContext context)
        {
            IGraphics g = context.drawOnto;

            //we always need the transform to compute the dimensions in world coordinate space to support dynamic views even if invisible.
            IMatrix transform = CreateTransform(context); // so that is used to draw on the given surface

            //-- set our display rectangle
            double left = transform.computeX(myX1, myY1);
            double top = transform.computeY(myX1, myY1);
            double right = transform.computeX(myX2, myY2);
            double bottom = transform.computeY(myX2, myY2);

            // The bounds are updated even when the line is hidden, so that dynamic views keep the
            // right size.
            this.myscreenRect.setBoundary(left, top, right, bottom);

            // The pen is built on every draw, so stroke changes take effect at once.
            this.createBrushAndPen(context);
            //we do not support line style no dashed lines.

            if (context.visible)
            {
                // When no pen has been built, no line is drawn, but the bounds are still returned.
                if (myPen != null)
                {
                    g.DrawLine(myPen, left, top, right, bottom);
                }

            }
            return context.TransformToGlobalCoords(this.myscreenRect);
        }
        #endregion

        #region parseXML -------------------------------------------

        //## This is the routine that parses the XML node and translates what is found there
        //## into the parameters set/algorithms of this DxElement
        public override void parseXmlAttribute(IopenBELNONORXmlNode attrib)
        {
            // Attributes with other names are ignored here.
            switch (attrib.Name)
            {
                case "x1":
                    myX1 = BELNONORConverter.ToDouble(attrib.Value);
                    break;
                case "y1":
                    myY1 = BELNONORConverter.ToDouble(attrib.Value);
                    break;
                case "x2":
                    myX2 = BELNONORConverter.ToDouble(attrib.Value);
                    break;
                case "y2":
                    myY2 = BELNONORConverter.ToDouble(attrib.Value);
                    break;

            }
        }
        #endregion

    }
}
