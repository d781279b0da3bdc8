/*
 * Draws a dark red crosshair: setCoords stores a model position, and drawhDC snaps it to the
 * zoomed grid, maps it to device coordinates, caches those for the getters and draws two crossing
 * 50-unit lines through it.
 */
using System;
using com.solvaria.interfaces;

namespace ZalraTro
{
	
	public class dxCrossHair
	{
		private double myX;
		private double myY;
        private int myXCoord;
        private int myYCoord;
        /// <summary>
        /// Both getters return the coordinates from the last drawhDC call, which are 0 before any
        /// draw.
        /// </summary>
        public double getXCoord
        {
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
			double armLength = 0;
			double x1 = 0;
			double x2 = 0;
			double y1 = 0;
			double y2 = 0;
			
			// Snapping happens before transforming, so the mark sits on a grid point; the int cast
			// drops any fraction.
			myXCoord = (int) transform.computeX(context.snapToScaledGrid(myX, context.Zoom), 0);
			myYCoord = (int) transform.computeY(0, context.snapToScaledGrid(myY, context.Zoom));
			
			IPen p = g.PensDarkRed;
			// The arm is added after transforming, so the crosshair keeps its size at any zoom.
			armLength = 25;
			
			double myXCoordD = myXCoord;
			double myYCoordD = myYCoord;
			
			x1 = myXCoordD;
			x2 = myXCoordD;
			y1 = myYCoordD - armLength;
			y2 = myYCoordD + armLength;
			g.DrawLine(p, System.Convert.ToInt32(x1), System.Convert.ToInt32(y1), System.Convert.ToInt32(x2), System.Convert.ToInt32(y2));
			
			y1 = myYCoordD;
			y2 = myYCoordD;
			x1 = myXCoordD - armLength;
			x2 = myXCoordD + armLength;
			
			g.DrawLine(p, System.Convert.ToInt32(x1), System.Convert.ToInt32(y1), System.Convert.ToInt32(x2), System.Convert.ToInt32(y2));
			

		}
	}

}
