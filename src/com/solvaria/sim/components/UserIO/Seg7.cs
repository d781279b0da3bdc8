/*
 * Simulates an eight-segment display (seven bars plus a decimal point) driven by eight segment
 * pins and one common pin. initSVGRenderer builds an on frame and an off frame for each segment
 * over shared SVG definitions. sweepPins latches pin states into myIsOn while the common pin reads
 * low, step periodically checks whether that pin has gone high to blank the display, and draw
 * copies the latched or blank state into frame visibility when the dirty flag is set. The
 * parameterless constructor makes a standalone part with its own pins and body, while the other
 * constructor places it as a scaled, translated frame without registering pins. initSVGRenderer
 * must run before draw, Segments or sweepPins, since it creates the arrays they index.
 */
using com.solvaria;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.userio
{

    [ComVisible(true)]
    public class Seg7 : OpenBELNONORComponent
	{
		/// <summary>
		/// Latched on/off state per segment, indexed like myOn and myOff; created by
		/// initSVGRenderer.
		/// </summary>
		internal bool[] myIsOn;
		internal com.solvaria.interfaces.IopenVBBSVGFrame rootFrame;
		internal com.solvaria.interfaces.IopenVBBSVGFrame[] myOn;
		internal com.solvaria.interfaces.IopenVBBSVGFrame[] myOff;
		internal com.solvaria.interfaces.IOpenBELNONORVoltage[] myInputPins;
		/// <summary>
		/// Also stored as myInputPins[8]; its level decides whether inputs are latched or the
		/// display is blanked.
		/// </summary>
		internal com.solvaria.interfaces.IOpenBELNONORVoltage commonAnode;

		static int mypinCount = 9;

		/// <summary>
		/// Countdown until step next samples the common pin; reset to 0.5 whenever step samples or
		/// sweepPins latches.
		/// </summary>
		private double sinceCaptured = 0;
		/// <summary>
		/// True while the display is blanked because the common pin read high; draw then shows
		/// every off frame.
		/// </summary>
		private bool phosphorOff = false;
		/// <summary>
		/// Bit i of the value drives segment i (A, B, C, D, E, F, G, decimal point), bypassing
		/// myIsOn; for example 6 (binary 110) shows only B and C, and bits above the eighth are
		/// ignored. A later draw with dirty set replaces this with the latched pin state.
		/// </summary>
		public virtual int Segments
		{
			set
			{
				int val2 = value;
				for (int i = 0; i < 8; i++)
				{
					if ((val2 & 0x1) == 1)
					{
						myOn[i].Visible = true;
						myOff[i].Visible = false;
					}
					else
					{
						myOn[i].Visible = false;
						myOff[i].Visible = true;
					}
					val2 = val2 >> 1;
				}
			}
		}
		
		public override int PinCount
		{
			get
			{
				return mypinCount;
			}
		}
		
		internal com.solvaria.interfaces.IopenBELNONORProperty ptyColor;
		private string currentColor;
		/// <summary>
		/// True for the parameterless constructor: the part draws its own pins and body and
		/// registers as a sink. False when created through the offset constructor.
		/// </summary>
		private bool createPins = true; 
        private int offsetX = 0;
        private int offsetY = 0;
        private int pinOffset = 0;
        /// <summary>
        /// Last colour name applied, compared in propertyChanged to skip needless rebuilds.
        /// </summary>
        private string previousColor = "red";
        private string colorOn = "red";
        private string colorOff = "rgb(32,0,0)";
        private double scale = 1;
        private bool initialised = false;
        internal bool dirty = true;
        public Seg7()
        {
            createPins = true;
        }

        /// <summary>
        /// Places the display at an offset and scale with a chosen colour; offsetPin shifts only
        /// the common pin's number, and pins are neither drawn nor registered.
        /// </summary>
        public Seg7(int offsetX, int offsetY, int offsetPin, double scale, string color)
        {
            createPins = false;
            this.offsetY = offsetY;
            this.offsetX = offsetX;
            pinOffset = offsetPin;
            this.scale = scale;
            colorOn = getColor(color, true);
            colorOff = getColor(color, false);
            this.previousColor = color;
        }

		
		/// <summary>
		/// Segment indices used for myOn, myOff and myIsOn; wirePins maps index i to pin i + 1, so
		/// pin 1 drives A and pin 8 the decimal point.
		/// </summary>
		private static int SEG_A = 0;
		private static int SEG_B = 1;
		private static int SEG_C = 2;
		private static int SEG_D = 3;
		private static int SEG_E = 4;
		private static int SEG_F = 5;
		private static int SEG_G = 6;
		private static int  SEG_PT = 7;



        public override void propertyChanged()
        {
            string val = ptyColor.Value;
            // Before initialise has run nothing is rebuilt; afterwards a rebuild happens only when
            // the chosen name differs from previousColor.
            if (initialised)
            {
                if (!previousColor.Equals(val))
                {
                    colorOn = getColor(val, true);
                    colorOff = getColor(val, false);
                    previousColor = val;
                    this.initSVGRenderer();
                }
            }
            colorOn = val;
        }

        public override void initialise()
        {
            ptyColor = base.Properties.createProperty("Colors");
            ptyColor.Value = "red";
            ptyColor.Description = "The colors of the LED";
            ptyColor.Options.AddItem("red");
            ptyColor.Options.AddItem("green");
            ptyColor.Options.AddItem("yellow");
            ptyColor.Options.AddItem("blue");
            base.Properties.add(ptyColor);
            initialised = true;
        }

        /// <summary>
        /// Picks by the first letter, case-insensitive: g, b, y, anything else red; e.g. "Green"
        /// gives rgb(0,255,0) on and rgb(0,68,0) off. An empty or null name throws inside the try
        /// and falls back to red.
        /// </summary>
        private string getColor(string color, bool on)
        {
            try
            {
                char colorFlag = color[0];

                switch (colorFlag)
                {
                    case 'g':
                    case 'G': return on ? "rgb(0,255,0)" : "rgb(0,68,0)";
                    case 'b':
                    case 'B': return on ? "rgb(0,255,255)" : "rgb(0,68,68)";
                    case 'y':
                    case 'Y': return on ? "rgb(255,255,0)" : "rgb(68,68,0)";
                    default: return on ? "rgb(255,0,0)" : "rgb(68,0,0)";
                }
            }
            catch (System.Exception)
            {
                return on ? "rgb(255,0,0)" : "rgb(68,0,0)";
            }
        }

		public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			// Sized for all nine pins; index 8 holds the common pin.
			myInputPins = new com.solvaria.interfaces.IOpenBELNONORVoltage[mypinCount];
			//first 8 are inout pins of Leds
			for (int i = 0; i < 8; i++)
			{
				// Segment pins use numbers 1–8 with no offset applied.
				myInputPins[i] = portInterface.getPin(i + 1);
			}
			//last pin is commnon anode
			commonAnode = portInterface.getPin(9 + pinOffset);
			// The common pin is number 9 plus pinOffset, e.g. 12 with an offset of 3; keeping it
			// at index 8 lets the registration loop below cover it.
			myInputPins[8] = commonAnode;

            // Only the standalone part registers as a sink, and null pins are skipped.
            if (createPins)
            {
                for (int i = 0; i <= 8; i++)
                {
                    if (myInputPins[i] != null)
                    {
                        myInputPins[i].RegisterAsVoltageSink(this);
                    }
                }
            }
		}
		
		public override bool draw()
		{
			// Nothing to do unless sweepPins or step marked a change; returns false then.
			if (dirty == false)
				return false;

			if(myInputPins!= null)
			{
				// Covers the eight segment indices; segments whose pin is null keep their current
				// visibility.
				for (int i = 0; i < (mypinCount - 1); i++)
				{
					if(myInputPins[i]!= null)
					{
						// Blanking overrides the latched state without clearing it, so the pattern
						// can reappear once sweepPins clears phosphorOff.
						if (phosphorOff)
						{
							myOn[i].Visible = false;
							myOff[i].Visible = true;
						}
						else
						{
							myOn[i].Visible = myIsOn[i];
							myOff[i].Visible = !myIsOn[i];
						}
					}
				}
			}
			dirty = false;
			return true;
		}

		public override void initSVGRenderer()
		{
            initSVGRenderer(SVG);
		}

        public void initSVGRenderer(com.solvaria.interfaces.IopenVBBSVG svg)
        {
            if (createPins)
            {
                com.solvaria.interfaces.IopenBELNONORXmlNode groot;
                groot = svg.createGroup();
                for (int i = 0; i < 8; i++)
                {
                    groot.AppendChild(svg.createPinLine((float)14 * i, 14, (float)14 * i, 0, i + 1));
                }
                groot.AppendChild(svg.createPinLine(42, -126, 42, -112, 9));
                groot.AppendChild(svg.createRectangle(-7, -112, 112, 112, "black", "black"));
                svg.SetActiveGraphic(groot);
                rootFrame = svg.createFrame();
            }
            else
            {
                // Embedded: segments go into a frame scaled by scale and moved by offsetX and
                // offsetY.
                rootFrame = svg.createFrame();
                rootFrame.scalor((float)scale);
                rootFrame.translate(offsetX, offsetY);
            }

            // Definitions must exist before the create*Segment calls, which reference them by
            // name.
            createSegmentDefs(svg);
            // Arrays are recreated on every rebuild, so myIsOn resets to all off and the new off
            // frames show until a draw with dirty set.
            myOn = new com.solvaria.interfaces.IopenVBBSVGFrame[8];
            myOff = new com.solvaria.interfaces.IopenVBBSVGFrame[8];
            myIsOn = new bool[8];

            //segment a
            createHorizontalSegment(svg, 30, -105, SEG_A);
            // Positions are top-left offsets in frame units; the upper vertical bars sit 5 units
            // further right than the lower ones.
            createVerticalSegment(svg, 75, -105, SEG_B);
            createVerticalSegment(svg, 70, -65, SEG_C);
            createHorizontalSegment(svg, 25, -60, SEG_G);
            createVerticalSegment(svg, 10, -65, SEG_E);
            createVerticalSegment(svg, 15, -105, SEG_F);
            createHorizontalSegment(svg, 20, -20, SEG_D);
            createDecimalPoint(svg, 0, SEG_PT);
        }

        private void createSegmentDefs(com.solvaria.interfaces.IopenVBBSVG svg)
        {
            // Polygon outlines as flat x,y pairs: a 50-by-10 bar with pointed ends, and an upright
            // bar spanning x 0–14 and y 10–49.
            float[] HorSegment = { 0, 5, 5, 10, 45, 10, 50, 5, 45 ,0 , 5, 0 };
            float[] VerSegment = { 10, 10, 14, 14, 10, 44, 5, 49, 0, 44, 4, 16 };

            //create the definitions
            if (! svg.defExists("demo.Seg7.HorOn."+colorOn) )
            {
                com.solvaria.interfaces.IopenBELNONORXmlNode groot = svg.createGroup();
                {
                    groot.AppendChild(svg.createPolygon(HorSegment, colorOn, 2, colorOn));
                }
                svg.appendDef("demo.Seg7.HorOn."+colorOn, groot);

            }
            if (!svg.defExists("demo.Seg7.HorOff." + colorOn))
            {
                com.solvaria.interfaces.IopenBELNONORXmlNode groot = svg.createGroup();
                {
                    groot.AppendChild(svg.createPolygon(HorSegment, colorOff, 2, colorOff));
                }
                svg.appendDef("demo.Seg7.HorOff."+colorOn, groot);
            }

            if (!svg.defExists("demo.Seg7.VerOn."+colorOn))
            {
                com.solvaria.interfaces.IopenBELNONORXmlNode groot = svg.createGroup();
                {
                    groot.AppendChild(svg.createPolygon(VerSegment, colorOn, 2, colorOn));
                }
                svg.appendDef("demo.Seg7.VerOn."+colorOn, groot);
            }
            if (!svg.defExists("demo.Seg7.VerOff."+colorOn))
            {
                com.solvaria.interfaces.IopenBELNONORXmlNode groot = svg.createGroup();
                {
                    groot.AppendChild(svg.createPolygon(VerSegment, colorOff, 2, colorOff));
                }
                svg.appendDef("demo.Seg7.VerOff."+colorOn, groot);
            }
        }

        private void createHorizontalSegment(com.solvaria.interfaces.IopenVBBSVG svg, float x, float y, int segmentIndex)
        {
            // Each segment gets an on frame and an off frame at the same spot; the off frame
            // starts visible, showing the dark segment until draw or Segments switches it.
            myOn[segmentIndex] = rootFrame.createFrame();
            {
                myOn[segmentIndex].append(svg.createUse("demo.Seg7.HorOn."+colorOn, x, y, 0, 1));
                myOn[segmentIndex].Visible = false;
            }
            myOff[segmentIndex] = rootFrame.createFrame();
            {
                myOff[segmentIndex].append(svg.createUse("demo.Seg7.HorOff." +colorOn, x, y, 0, 1));
                myOff[segmentIndex].Visible = true;
            }
        }

        private void createVerticalSegment(com.solvaria.interfaces.IopenVBBSVG svg, float x, float y, int segmentIndex)
        {
            myOn[segmentIndex] = rootFrame.createFrame();
            {
                myOn[segmentIndex].append(svg.createUse("demo.Seg7.VerOn."+colorOn, x, y, 0, 1));
                myOn[segmentIndex].Visible = false;
            }
            myOff[segmentIndex] = rootFrame.createFrame();
            {
                myOff[segmentIndex].append(svg.createUse("demo.Seg7.VerOff."+colorOn, x, y, 0, 1));
                myOff[segmentIndex].Visible = true;
            }
        }

        private void createDecimalPoint(com.solvaria.interfaces.IopenVBBSVG svg, float x, int segmentIndex)
        {
            myOn[segmentIndex] = rootFrame.createFrame();
            {
                // The decimal point is a radius-8 circle at (x + 91, -14), filled directly with
                // the colour rather than through a definition.
                myOn[segmentIndex].append(svg.createCircle(x+91, -14, 8, colorOn));
                myOn[segmentIndex].Visible = false;
            }
            myOff[segmentIndex] = rootFrame.createFrame();
            {
                myOff[segmentIndex].append(svg.createCircle(x+91, -14, 8, colorOff));
                myOff[segmentIndex].Visible = true;
            }
        }

        public override double step(double timeStep, com.solvaria.interfaces.IopenBELNONORStepInfo info)
        {
            // The return value is 0.1 on every path.
            double result = 0.1;;
            if (!phosphorOff)
            {
                // The countdown runs only while not blanked; with a timeStep of 0.1 it drops below
                // zero after about six calls.
                sinceCaptured = sinceCaptured - timeStep ;
                if (sinceCaptured < 0)
                {
                    if (commonAnode != null)
                    {
                        // A high common pin blanks the display and forces a redraw; once blanked,
                        // step stops sampling until sweepPins sees the pin low again.
                        phosphorOff = commonAnode.isHigh();
                        if (phosphorOff) dirty = true;
                        sinceCaptured = 0.5;
                    }
                }
            }
            return result;
		}
		
		public override bool drawDirect(com.solvaria.interfaces.IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
		{
			// Returns true without painting; rendering goes through the SVG frames.
			return true;
		}
		
		public override void sweepPins(double elapsedTime)
		{
			// Set on every sweep, so the next draw reapplies visibility even when no input
			// changed.
			dirty = true;
			// With no common pin the display is treated as enabled.
			bool commonAnodeLow = true;
			if (commonAnode != null)
				commonAnodeLow = commonAnode.isLow();
			
			
			// While the common pin is high, myIsOn keeps its last values, so sweeps neither update
			// nor clear the pattern.
			if (commonAnodeLow)
			{
				phosphorOff = false;
				sinceCaptured = 0.5;
				for (int i = 0; i < (mypinCount - 1); i++)
            {
                if (myInputPins[i] != null)
                {
                    // Flip only segments whose pin level differs from the latched state; myIsOn
                    // must already exist from initSVGRenderer.
                    if (!(myInputPins[i].BooleanVoltage == myIsOn[i]))
                    {
                        myIsOn[i] = !myIsOn[i];
                        dirty = true;
                    }
                }
            }
			}
		}
	}
}
