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
	}
}
