/*
 * Keeps a selection rectangle in absolute coordinates, drawn as four line segments in a dxLines
 * list, or wraps a given dxLines that holds several four-line boxes. One of constructor,
 * constructorRECT or constructorIrregular has to run first, because they set the parent engine and
 * the line list; resize works only after constructor, which fills the edge lines it moves. The
 * left, top, width and Height getters convert the stored corners to screen units through the
 * parent, and currentBox copies one box's corners out of the line list.
 */
namespace ZalraTro
{

	public class dxWindow
	{
        /// <summary>
        /// Edge 0 runs along myY1, edge 1 along myX2, edge 2 along myY2 and edge 3 along myX1.
        /// </summary>
        private dxLine[] myWindow = new dxLine[4];

        private dxLines myLines;
        private double myX1, myX2;

        private double myY1, myY2;

        private GraphicEngine myParent;

        /// <summary>
        /// Box count: 1 after constructor, and lines.count / 4 after constructorIrregular, e.g. 12
        /// lines give 3.
        /// </summary>
        private int myCount;
	
        public dxRECT getRECT()
        {
		    return new dxRECT(myX1, myY1, myX2, myY2);
        }
	
        public void Shift(double x, double y)
        {
            myX1 = myX1 + x;
            myX2 = myX2 + x;
            myY1 = myY1 + y;
            myY2 = myY2 + y;
        }
        public void constructorRECT(dxRECT r, GraphicEngine parent)
        {
            // Widens the rectangle by one unit on every side before converting, e.g. Left 10 and
            // Right 20 become 9 and 21.
            constructor(parent.getAbsX(r.Left - 1), parent.getAbsY(r.Top - 1), parent.getAbsX(r.Right + 1), parent.getAbsY(r.Bottom + 1), parent);
        }

        public void constructorIrregular(dxLines lines, GraphicEngine parent)
        {
            myLines = lines;
            myParent = parent;
            myCount = myLines.count / 4;
        }

        public void constructor(double x1Abs, double y1Abs, double x2Abs, double y2Abs, GraphicEngine parent)
        {
            int a = 0;
            myParent = parent;
            myX1 = x1Abs;
            myY1 = y1Abs;

            myLines = new dxLines();

            for (a = 0; a < 4; ++a)
            {

                // Each edge starts as a zero-length point at the first corner until resize
                // stretches it.
                myWindow[a] = new dxLine(x1Abs, y1Abs, x1Abs, y1Abs, parent.SelectedBoxColor.Color2RGB, 1, 1);
                myLines.Add(myWindow[a]);

            }

            resize(x2Abs, y2Abs);

            myParent = parent;
		    myCount = 1;

        }
	
        public void resize(double xAbs, double yAbs)
        {
            myX2 = xAbs;
            myY2 = yAbs;

            myWindow[0].x1 = myX1;
            myWindow[0].y1 = myY1;
            myWindow[0].x2 = myX2;
            myWindow[0].y2 = myY1;

            myWindow[1].x1 = myX2;
            myWindow[1].y1 = myY1;
            myWindow[1].x2 = myX2;
            myWindow[1].y2 = myY2;

            myWindow[2].x1 = myX1;
            myWindow[2].y1 = myY2;
            myWindow[2].x2 = myX2;
            myWindow[2].y2 = myY2;

            myWindow[3].x1 = myX1;
            myWindow[3].y1 = myY1;
            myWindow[3].x2 = myX1;
            myWindow[3].y2 = myY2;

        }
	
        public void draw(com.solvaria.interfaces.IGraphics g, double xoffset, double yOffset, double zoom)
        {
            myLines.draw(g ,xoffset, yOffset, zoom);
        }
	
        public double left {
            get {
                // Min and Abs keep these values right when the second corner lies before the first
                // on either axis.
                return System.Math.Min(myParent.getScreenX(myX1), myParent.getScreenX(myX2));
            }
        }
	
        public double top {
            get {
                return System.Math.Min(myParent.getScreenY(myY1), myParent.getScreenY(myY2));
            }
        }
	
        public double width {
            get {
                return System.Math.Abs(myParent.getScreenX(myX1) - myParent.getScreenX(myX2));
            }
        }
	
        public int currentBox {
            set {
                myX1 = System.Math.Min(myLines.line(4 * value).x1, myLines.line(4 * value + 2).x2);
                myX2 = System.Math.Max(myLines.line(4 * value).x1, myLines.line(4 * value + 2).x2);
                myY1 = System.Math.Min(myLines.line(4 * value).y1, myLines.line(4 * value + 2).y1);
                myY2 = System.Math.Max(myLines.line(4 * value).y1, myLines.line(4 * value + 2).y1);
            }
        }
	
        public double Height {
            get {
                return System.Math.Abs(myParent.getScreenY(myY1) - myParent.getScreenY(myY2));
            }
        }
	
        public int count {
            get {
                return myCount;
            }
        }
	
        public int x1 {
            get {
                // Truncated to int in absolute units, unlike the screen-space left and top.
                return (int)(System.Math.Min(myX1, myX2));
            }
        }
	
        public int y1 {
            get {
                return (int)(System.Math.Min(myY1, myY2));
            }
        }
	
        public int x2 {
            get {
                return (int)(System.Math.Max(myX1, myX2));
            }
        }
	
        public int y2 {
            get {
                return (int)(System.Math.Max(myY1, myY2));
            }
        }
	}
}
