using com.solvaria.interfaces;

namespace ZalraTro
{
	/// <summary>
	/// Holds the position, one resource id per direction, the size, the pins and the graphics list
	/// of a bitmap shape.
	/// </summary>
	public class dxoBitmap : DrawPrimitive
	{
		private double myX;
		private double myY;
		private int myLeftResourceId;
		private int myRightResourceId;
		private int myUpResourceId;
		private int myDownResourceId;
		private int myWidth;
		private int myHeight;
		private int mySpriteResourceID;
		private dxPins myPins = new dxPins();
		private GraphicsList myGraphicsList = new GraphicsList();

		public dxoBitmap(GraphicEngine g) : base(g)
		{
		}

		/// <summary>
		/// The shape holds no picture of its own (only resource ids), so it draws nothing and
		/// reports the transformed bounds of its box.
		/// </summary>
		public override dxRECT draw(DrawContext context)
		{
			IMatrix m = CreateTransform(context);
			myscreenRect.setBoundary(m.computeX(myX, myY), m.computeY(myX, myY),
				m.computeX(myX + myWidth, myY + myHeight), m.computeY(myX + myWidth, myY + myHeight));
			return context.TransformToGlobalCoords(myscreenRect);
		}
	}
}
