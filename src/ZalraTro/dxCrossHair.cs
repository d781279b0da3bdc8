using System;
using com.solvaria.interfaces;

namespace ZalraTro
{
	
	/// <summary>
	/// Crosshair marker: setCoords stores a canvas position, and each drawhDC snaps it to the
	/// zoomed grid, maps it to screen space and caches the result for getXCoord/getYCoord.
	/// </summary>
	public class dxCrossHair
	{
		private double myX;
		private double myY;
        private int myXCoord;
        private int myYCoord;
        public double getXCoord
        {
            // Holds the screen position from the last drawhDC call, 0 before the first draw.
            get{return myXCoord;}
        }
        public double getYCoord
        {
            get { return myYCoord; }
        }
		

		public void setCoords(double x, double y)
		{
			myX = x;
			myY = y;
		}
		
		public void drawhDC(IGraphics g, IMatrix transform, GraphicEngine context)
		{
			double dx = 0;
			double ey = 0;
			double fy = 0;
			double hy = 0;
			double iy = 0;
			
			// Each axis is transformed with the other input set to 0.
			myXCoord = (int) transform.computeX(context.snapToScaledGrid(myX, context.Zoom), 0);
			myYCoord = (int) transform.computeY(0, context.snapToScaledGrid(myY, context.Zoom));
			
			IPen p = g.PensDarkRed;
			// Arm length: two 50-pixel lines crossing at the snapped point.
			dx = 25;
			
			double myXCoordD = myXCoord;
			double myYCoordD = myYCoord;
			
			ey = myXCoordD;
			fy = myXCoordD;
			hy = myYCoordD - dx;
			iy = myYCoordD + dx;
			g.DrawLine(p, System.Convert.ToInt32(ey), System.Convert.ToInt32(hy), System.Convert.ToInt32(fy), System.Convert.ToInt32(iy));
			
			hy = myYCoordD;
			iy = myYCoordD;
			ey = myXCoordD - dx;
			fy = myXCoordD + dx;
			
			g.DrawLine(p, System.Convert.ToInt32(ey), System.Convert.ToInt32(hy), System.Convert.ToInt32(fy), System.Convert.ToInt32(iy));
			

		}
	}

}
