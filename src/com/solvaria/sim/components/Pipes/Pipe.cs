/*
 * Draws a pipe part as an SVG group of bitmap strips and corner pieces laid out on a 14-unit grid,
 * with pin circles along its ends. The shape name and the whole-number width and height in grid
 * steps come from three properties created by initialise. initSVGRenderer reads them, rebuilds the
 * group only when one has changed, and makes it the active graphic. propertyChanged and keyDown
 * both lead back to initSVGRenderer; keyDown first adjusts width or height from the arrow keys.
 * The small subclasses only choose the default shape.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Globalization;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim.components.Drawing;
namespace com.solvaria.sim.components.Pipes
{
    [ComVisible(true)]
    public class Pipe : OpenBELNONORComponent
    {
        /// <summary>
        /// Shape, width and height properties are created in initialise; initSVGRenderer
        /// dereferences them, so initialise has to run first.
        /// </summary>
        private IopenBELNONORProperty ptyHeight;
        private IopenBELNONORProperty ptyWidth;
        private IopenBELNONORProperty ptyShape;
        private IopenBELNONORXmlNode myPinout;
        /// <summary>
        /// Size argument for every createPinCircle call; nothing here changes it from 0.
        /// </summary>
        private int pinsize = 0;
        /// <summary>
        /// Values from the last rendering, which initSVGRenderer compares against to skip a
        /// rebuild. They start at 0, 0 and null, so the first call renders unless both sizes are 0
        /// and the shape is null.
        /// </summary>
        private int lastW, lastH;
        private string lastShape;
        private string defaultShape;
        /// <summary>
        /// Guards propertyChanged against re-entry while a render is running.
        /// </summary>
        private bool changing = false;

        public Pipe(string defaultShape)
        {
            this.defaultShape = defaultShape;
        }

        private string createHorizontal(int x, int y, int width)
        {
            // The strip is 14 high, and callers pass y = row - 7 to centre it on the pin row; for
            // example, y=-7 covers -7..7 around row 0.
            return "<image x=\"" + Convert.ToString(x) + "\" y=\"" + Convert.ToString(y) + "\" width=\"" + Convert.ToString(width) + "\" height=\"14\" xlink:href=\"pipeHorizontal.bmp\" />";
        }

        private string createVertical(int x, int y, int height)
        {
            // The strip is 14 wide, and callers pass x = column - 7 to centre it on the pin
            // column.
            return "<image x=\"" + Convert.ToString(x) + "\" y=\"" + Convert.ToString(y) + "\" width=\"14\" height=\"" + Convert.ToString(height) + "\" xlink:href=\"pipeVertical.bmp\" />";
        }

        /// <summary>
        /// Returns one of four 15x15 corner images, chosen by left and up, as a string held in an
        /// object.
        /// </summary>
        private object createElbow(int x, int y, bool left, bool up)
        {
            string image;
            if (left)
            {
                if (up)
                {
                    image = "<image x=\"" + Convert.ToString(x) + "\" y=\"" + Convert.ToString(y) + "\" width=\"15\" height=\"15\" xlink:href=\"LeftUp.bmp\" />";
                }
                else
                {
                    image = "<image x=\"" + Convert.ToString(x) + "\" y=\"" + Convert.ToString(y) + "\" width=\"15\" height=\"15\" xlink:href=\"LeftDown.bmp\" />";
                }
            }
            else
            {
                if (up)
                {
                    image = "<image x=\"" + Convert.ToString(x) + "\" y=\"" + Convert.ToString(y) + "\" width=\"15\" height=\"15\" xlink:href=\"RightUp.bmp\" />";
                }
                else
                {
                    image = "<image x=\"" + Convert.ToString(x) + "\" y=\"" + Convert.ToString(y) + "\" width=\"15\" height=\"15\" xlink:href=\"RightDown.bmp\" />";
                }
            }
            return image;
        }

        /// <summary>
        /// Appends a circle every 14 units from start to finish inclusive at column x, all with one
        /// pin id; if start exceeds finish, nothing is appended. It writes into myPinout, so it
        /// only works after initSVGRenderer has created the group.
        /// </summary>
        private void addVerticalPins(int start, int finish, int x, int pinId)
        {
            int y = start;
            while (y <= finish)
            {
                myPinout.AppendChild(SVG.createPinCircle(x, y, pinsize, pinId));
                y += 14;
            }
        }

        /// <summary>
        /// Same as addVerticalPins, but along row y.
        /// </summary>
        private void addHorizontalPins(int start, int finish, int y, int pinId)
        {
            int x = start;
            while (x <= finish)
            {
                myPinout.AppendChild(SVG.createPinCircle(x, y, pinsize, pinId));
                x += 14;
            }
        }

        public override void initSVGRenderer()
        {
            IopenVBBSVG s = SVG;
            // Accepts a comma or a dot as the decimal separator, parses with the invariant culture
            // and rounds to an int. Convert.ToInt32 rounds halves to even, so "2,5" gives 2 and
            // "3.5" gives 4; non-numeric text makes double.Parse throw.
            int w = Convert.ToInt32(double.Parse(ptyWidth.Value.Replace(",", "."), CultureInfo.InvariantCulture));
            int h = Convert.ToInt32(double.Parse(ptyHeight.Value.Replace(",", "."), CultureInfo.InvariantCulture));
            // Writes the rounded values back so the properties hold whole numbers.
            ptyWidth.Value = Convert.ToString(w);
            ptyHeight.Value = Convert.ToString(h);
            string shape = ptyShape.Value;
            // Returns without rebuilding when size and shape match the last rendering.
            if (w == lastW & h == lastH & shape == lastShape)
            {
                return;
            }
            lastW = w;
            lastH = h;
            lastShape = shape;
            string s3 = "<g id=\"" + SVGElt.ElementId() + "\">";
            // Grid steps converted to drawing units, 14 per step; width 2 gives 28 and height 5
            // gives 70.
            int w14 = 14 * lastW;
            int h14 = 14 * lastH;
            // Builds the pipe segments; a shape not listed here leaves the group empty, and the
            // second switch then adds no pins.
            switch (shape)
            {
                case "Horizontal":
                    s3 += createHorizontal(0, -7, w14);
                    break;
                case "Vertical":
                    s3 += createVertical(-7, 0, h14);
                    break;
                // With width 2 and height 5, the horizontal strip covers x 0..21 and the vertical
                // strip covers x 21..35 from y 7 to 70, centred on x 28; the corner at (20,-7)
                // joins them.
                case "RightDown":
                    s3 += createHorizontal(0, -7, w14 - 7);
                    s3 += createVertical(w14 - 7, 7, h14 - 7);
                    s3 += createElbow(w14 - 8, -7, true, false);
                    break;
                case "RightUp":
                    s3 += createHorizontal(0, -7, w14 - 7);
                    // The vertical run starts at -h14 because it goes upward from the
                    // row of the horizontal run.
                    s3 += createVertical(w14 - 7, -h14, h14 - 7);
                    s3 += createElbow(w14 - 8, -8, true, true);
                    break;
                case "UpRight":
                    s3 += createVertical(-7, -h14 + 7, h14 - 7);
                    s3 += createHorizontal(7, -h14 - 7, w14 - 7);
                    s3 += createElbow(-7, -h14 - 7, false, false);
                    break;
                case "DownRight":
                    s3 += createVertical(-7, 0, h14 - 7);
                    s3 += createHorizontal(7, h14 - 7, w14 - 7);
                    s3 += createElbow(-7, h14 - 8, false, true);
                    break;
                // Two half-width horizontal runs at rows 0 and h14, joined by a vertical run
                // centred on x = w14/2.
                case "S-RightDown":
                    s3 += createHorizontal(0, -7, w14 / 2 - 7);
                    s3 += createHorizontal(w14 / 2 + 7, h14 - 7, w14 / 2 - 7);
                    s3 += createVertical(w14 / 2 - 7, 7, h14 - 7);
                    s3 += createElbow(w14 / 2 - 8, -7, true, false);
                    s3 += createElbow(w14 / 2 - 7, h14 - 8, false, true);
                    break;
                case "S-RightUp":
                    s3 += createHorizontal(0, -7, w14 / 2 - 7);
                    s3 += createHorizontal(w14 / 2 + 7, -h14 - 7, w14 / 2 - 7);
                    s3 += createVertical(w14 / 2 - 7, -h14, h14 - 7);
                    s3 += createElbow(w14 / 2 - 8, -8, true, true);
                    s3 += createElbow(w14 / 2 - 7, -h14 - 7, false, false);
                    break;
                // Mirror of S-DownRight: the lower vertical run sits at x = -w14, to the left of
                // the start.
                case "S-DownLeft":
                    s3 += createVertical(-7, 0, h14 / 2 - 7);
                    s3 += createVertical(-7 - w14, h14 / 2 + 7, h14 / 2 - 7);
                    s3 += createHorizontal(-w14 + 7, h14 / 2 - 7, w14 - 14);
                    s3 += createElbow(-w14 - 7, h14 / 2 - 7, false, false);
                    s3 += createElbow(-8, h14 / 2 - 8, true, true);
                    break;
                case "S-DownRight":
                    s3 += createVertical(-7, 0, h14 / 2 - 7);
                    s3 += createVertical(-7 + w14, h14 / 2 + 7, h14 / 2 - 7);
                    s3 += createHorizontal(7, h14 / 2 - 7, w14 - 14);
                    s3 += createElbow(-8 + w14, h14 / 2 - 7, true, false);
                    s3 += createElbow(-7, h14 / 2 - 8, false, true);
                    break;
                // The route leaves pin 1 leftward, rises at x -14 to row -h14/2, crosses to x
                // w14+14, rises again and enters pin 2 at (w14,-h14) from its right.
                case "RightToLeft":
                    s3 += createHorizontal(-14, -7, 14);
                    s3 += createHorizontal(w14, -h14 - 7, 14);
                    s3 += createVertical(-21, -h14 / 2, h14 / 2 - 7);
                    s3 += createHorizontal(-14, -h14 / 2 - 7, w14 + 28);
                    s3 += createVertical(w14 + 7, -h14 + 7, h14 / 2 - 14);
                    s3 += createElbow(w14 + 6, -h14 - 7, true, false);
                    s3 += createElbow(w14 + 6, -h14 / 2 - 8, true, true);
                    s3 += createElbow(-21, -8, false, true);
                    s3 += createElbow(-21, -h14 / 2 - 7, false, false);
                    break;
            }
            s3 += @"</g>";
            // The group must exist before any pin is appended, because the pin helpers write into
            // myPinout.
            myPinout = s.createGroup(s3);
            int pinDir = 0;
            switch (shape)
            {
                case "Horizontal":
                    pinDir = 1;
                    // Pins in the first half, including the midpoint, get id 1 and the rest get id
                    // 2; width 2 puts x 0 and 14 on pin 1 and x 28 on pin 2.
                    for (int x = 0; x <= w14; x += 14)
                    {
                        if (x > w14 / 2)
                        {
                            pinDir = 2;
                        }
                        myPinout.AppendChild(s.createPinCircle(x, 0, pinsize, pinDir));
                    }
                    break;
                case "Vertical":
                    pinDir = 1;
                    for (int y = 0; y <= h14; y += 14)
                    {
                        if (y > h14 / 2)
                        {
                            pinDir = 2;
                        }
                        myPinout.AppendChild(s.createPinCircle(0, y, pinsize, pinDir));
                    }
                    break;
                case "RightDown":
                    // Pin 1 along the horizontal run stops one step short of the corner, and pin 2
                    // starts one step below it; width 2 and height 5 give x 0 and 14 for pin 1,
                    // and y 14 to 70 at x 28 for pin 2.
                    addHorizontalPins(0, w14 - 14, 0, 1);
                    addVerticalPins(14, h14, w14, 2);
                    break;
                case "DownRight":
                    addVerticalPins(0, h14 - 14, 0, 1);
                    addHorizontalPins(14, w14, h14, 2);
                    break;
                case "S-RightDown":
                    // Both ranges include w14/2, so each row gets a circle at the half-width
                    // column; for width 2, that is x 14 on row 0 and on row h14.
                    addHorizontalPins(0, w14 / 2, 0, 1);
                    addHorizontalPins(w14 / 2, w14, h14, 2);
                    break;
                case "RightUp":
                    addHorizontalPins(0, w14 - 14, 0, 1);
                    // Pin 2 runs from -h14 up to -14, above the horizontal run.
                    addVerticalPins(-h14, -14, w14, 2);
                    break;
                case "UpRight":
                    addVerticalPins(-h14 + 14, 0, 0, 1);
                    addHorizontalPins(14, w14, -h14, 2);
                    break;
                case "S-RightUp":
                    addHorizontalPins(0, w14 / 2, 0, 1);
                    addHorizontalPins(w14 / 2, w14, -h14, 2);
                    break;
                case "S-DownLeft":
                    addVerticalPins(0, h14 / 2, 0, 1);
                    addVerticalPins(h14 / 2, h14, -w14, 2);
                    break;
                case "S-DownRight":
                    addVerticalPins(0, h14 / 2, 0, 1);
                    addVerticalPins(h14 / 2, h14, w14, 2);
                    break;
                case "RightToLeft":
                    // Only the two ends get pins: pin 1 at the origin and pin 2 at (w14, -h14).
                    myPinout.AppendChild(s.createPinCircle(0, 0, pinsize, 1));
                    myPinout.AppendChild(s.createPinCircle(w14, -h14, pinsize, 2));
                    break;
            }
            s.SetActiveGraphic(myPinout);
        }
        public override void initialise()
        {
            // The shape defaults to the name the subclass passes in, and the options list the
            // names that both render switches handle.
            ptyShape = Properties.createProperty("Shape");
            ptyShape.Value = defaultShape;
            ptyShape.Options.AddItem("Horizontal");
            ptyShape.Options.AddItem("Vertical");
            ptyShape.Options.AddItem("RightDown");
            ptyShape.Options.AddItem("RightUp");
            ptyShape.Options.AddItem("UpRight");
            ptyShape.Options.AddItem("DownRight");
            ptyShape.Options.AddItem("S-RightDown");
            ptyShape.Options.AddItem("S-RightUp");
            ptyShape.Options.AddItem("S-DownLeft");
            ptyShape.Options.AddItem("S-DownRight");
            ptyShape.Options.AddItem("RightToLeft");
            Properties.add(ptyShape);
            ptyWidth = Properties.createProperty("Width");
            // The default size is 2 by 5 grid steps, stored as strings.
            ptyWidth.Value = "2";
            ptyWidth.Description = "Number of grid positions width (int)";
            Properties.add(ptyWidth);
            ptyHeight = Properties.createProperty("Height");
            ptyHeight.Value = "5";
            ptyHeight.Description = "Number of grid positions height (int)";
            Properties.add(ptyHeight);
        }

        public override void propertyChanged()
        {
            // A call that arrives while a render is in progress returns at once, so it cannot
            // start a second, nested render.
            if (changing)
            {
                return;
            }
            changing = true;
            try
            {
                initSVGRenderer();
            }
            finally
            {
                // Reset in finally so that a render which throws, for example on a non-numeric
                // width, does not leave later changes ignored.
                changing = false;
            }
        }
        override public int PinCount
        {
            get
            {
                // Two pin ids, 1 and 2, however many circles are drawn for each.
                return 2;
            }
        }

        override public bool keyDown(int key, int code)
        {
            // Left and Up shrink width or height by one but never below 1, and Right and Down grow
            // them with no upper bound; width 1 stays 1 on Left. Other keys change nothing but
            // still trigger a re-render.
            switch (code)
            {
                case (int)Keys.Left:                  //left
                    ptyWidth.Value = (Math.Max(BELNONORConverter.ToInt32(ptyWidth.Value) - 1, 1)).ToString();
                    break;
                case (int)Keys.Up:                    //up
                    ptyHeight.Value = (Math.Max(BELNONORConverter.ToInt32(ptyHeight.Value) - 1, 1)).ToString();
                    break;
                case (int)Keys.Right:                //right
                    ptyWidth.Value = (BELNONORConverter.ToInt32(ptyWidth.Value) + 1).ToString();
                    break;
                case (int)Keys.Down:                  //down
                    ptyHeight.Value = (BELNONORConverter.ToInt32(ptyHeight.Value) + 1).ToString();
                    break;
            }
            // Re-renders directly and refreshes the whole drawing; returns false whatever key was
            // pressed.
            initSVGRenderer();
            SVG.RefreshAll();
            return false;
        }
    }
    [ComVisible(true)]
    public class RightDownPipe : Pipe
    {
        /// <summary>
        /// Each subclass only supplies the default shape name used by initialise.
        /// </summary>
        public RightDownPipe()
            : base("RightDown")
        {

        }
    }
    [ComVisible(true)]
    public class RightToLeftPipe : Pipe
    {
        public RightToLeftPipe()
            : base("RightToLeft")
        {

        }
    }
    [ComVisible(true)]
    public class RightUpPipe : Pipe
    {
        public RightUpPipe()
            : base("RightUp")
        {

        }
    }
	[ComVisible(true)]
	public class SDownLeftPipe : Pipe
	{
		public SDownLeftPipe()
			: base("S-DownLeft")
		{
			
		}
	}
	[ComVisible(true)]
	public class SDownRightPipe : Pipe
	{
		public SDownRightPipe()
			: base("S-DownRight")
		{
			
		}
	}
	[ComVisible(true)]
	public class SRightDownPipe : Pipe
	{
		public SRightDownPipe()
			: base("S-RightDown")
		{
			
		}
	}
	[ComVisible(true)]
	public class SRightUpPipe : Pipe
	{
		public SRightUpPipe()
			: base("S-RightUp")
		{
			
		}
	}
    [ComVisible(true)]
    public class UpRightPipe : Pipe
    {
        public UpRightPipe()
            : base("UpRight")
        {

        }
    }
    [ComVisible(true)]
    public class VerticalPipe : Pipe
    {
        public VerticalPipe()
            : base("Vertical")
        {

        }
    }
}
