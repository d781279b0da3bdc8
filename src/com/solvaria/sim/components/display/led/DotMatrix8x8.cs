/*
 * Simulates an 8x8 LED matrix with 16 pins: pins 1 to 8 are read as ground pins and pins 9 to 16
 * as input pins. step samples the pins every 0.1 of simulated time through sweepPins, which stamps
 * an expiry 0.05 past now on each LED whose ground pin is driven low while its input pin is driven
 * high. An LED counts as lit while its stamp is later than theCurrentTime. step raises dirty, draw
 * reports and clears it, and drawDirect paints the dots from the stamps. setLeds can force LEDs on
 * or off directly.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
namespace com.solvaria.sim.components.display.led
{
    [ComVisible(true)]
    public class DotMatrix8x8 : OpenBELNONORComponent
    {
        #region Graphics and Default initialisation

        // pin pitch in svg units
        const int pinPitch = 14;

        IopenBELNONORXmlNode myPinout;

        /// <summary>
        /// Sized 9 so pins are indexed 1 to 8, matching the pin numbering. Index 0 is never
        /// assigned here.
        /// </summary>
        IOpenBELNONORVoltage[] myInputPins = new IOpenBELNONORVoltage[9];
        IOpenBELNONORVoltage[] myGroundPins = new IOpenBELNONORVoltage[9];

        LEDBrushes[,] _Brushes;

        double totalTime = 0;
        double timeSinceRefresh = 0;

        bool dirty = false;

        #endregion

        #region Parameters

        IopenBELNONORProperty ptyColor;
        IColor cGlow;
        IColor cWhiteHot;
        IBrush colorBrush;
        IBrush glow;
        IBrush bulbBrush;
        IColor cDarkRed;
        IBrush offBrush;
        /// <summary>
        /// Cleared by ripUp, so the next drawDirect rebuilds its brushes.
        /// </summary>
        bool drawInitialise = false;

        string colorOverride = null;

        string _glowBrush;
        string _colorBrush;
        string _hotSpotBrush;
        string _offBrush;
        string _invisibleBrush;
        bool initialised = false;
        #endregion

        public DotMatrix8x8()
        {

        }

        public DotMatrix8x8(IVBBApp app)
            : base(app)
        {

        }

        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;

            // The body rectangle is pinPitch*8 = 112 units square from the origin, so pins at x =
            // 14 to 112 line up along its width.
            myPinout = svg.createGroup();

            // draw the blackready for other elements to be drawn later
            myPinout.AppendChild(svg.createRectangle(0, 0, pinPitch * 8, pinPitch * 8, "black", "black"));

            // draw addtional text
            myPinout.AppendChild(svg.createText(50, 5, "arial", 8, "black", "Cols"));
            myPinout.AppendChild(svg.createText(25, 133, "arial", 8, "black", "Rows ( Anode )"));

            // Column pins get numbers 1 to 8, one pitch above the body; wirePins reads these same
            // numbers as the ground pins.
            for (int c = 1; c <= 8; c++)
            {
                // column pins top of component                
                myPinout.AppendChild(svg.createPinCircle(pinPitch * c, -pinPitch, 3, c));
            }

            // Row pins get numbers 9 to 16 along y = 140, matching the getPin(i + 8) input pins in
            // wirePins.
            for (int r = 1; r <= 8; r++)
            {
                // row pins bottom of component
                myPinout.AppendChild(svg.createPinCircle(pinPitch * r, 140, 3, r + 8));
            }

            // set this as the active graphic
            svg.SetActiveGraphic(myPinout);
        }

        /// <summary>
        /// Packs ARGB into one 32-bit int with alpha in the top byte. Alpha 255 sets the sign bit,
        /// so createBrush(255,0,255,0) gives -16777216 + 65280 = -16711936, and the string is
        /// negative.
        /// </summary>
        private string createBrush(int a, int r, int g, int b)
        {
            int p = (a << 24) + (r << 16) + (g << 8) + b;
            return p.ToString();
        }

        /// <summary>
        /// Fills the string brush fields from the Color property. Any value other than green, blue
        /// or yellow gets the red set, and every glow uses alpha 110.
        /// </summary>
        private void createBrushes()
        {
            string c = ptyColor.Value;
            _invisibleBrush = "argb(0,0,0,0)";

            if (c == "green")
            {
                _colorBrush = createBrush(255, 0, 255, 0);
                _hotSpotBrush = createBrush(255, 180, 255, 180);
                _glowBrush = createBrush(110, 0, 255, 0);
                _offBrush = "rgb(0,32,0)";
            }
            else if (c == "blue")
            {
                _colorBrush = createBrush(255, 0, 255, 255);
                _hotSpotBrush = createBrush(255, 180, 180, 255);
                _glowBrush = createBrush(110, 0, 255, 255);
                _offBrush = "rgb(0,32,32)";
            }
            else if (c == "yellow")
            {
                _colorBrush = createBrush(255, 255, 255, 0);
                _hotSpotBrush = createBrush(255, 255, 255, 160);
                _glowBrush = createBrush(110, 255, 255, 0);
                _offBrush = "rgb(32,32,0)";
            }
            else
            {
                _colorBrush = createBrush(255, 255, 0, 0);
                _hotSpotBrush = createBrush(255, 255, 180, 180);
                _glowBrush = createBrush(110, 255, 0, 0);
                _offBrush = "rgb(32,0,0)";
            }
        }

        /// <summary>
        /// Returns an rgb(...) string for the three named colours and passes any other property
        /// value through as typed, so "red" comes back as "red".
        /// </summary>
        private string getColor()
        {
            if (colorOverride != null) return colorOverride;

            switch (ptyColor.Value)
            {
                case "yellow":
                    return "rgb(255,255,0)";
                case "blue":
                    return "rgb(0,255,255)";
                case "green":
                    return "rgb(0,255,0)";
                default:
                    return ptyColor.Value;
            }
        }
        public void setColor(string color)
        {
            colorOverride = color;
        }

        /// <summary>
        /// Builds the IGraphics colours and brushes that drawDirect uses: glow is the lit colour at
        /// alpha 110, bulbBrush the pale hot spot and offBrush the dark unlit dot. Only the exact
        /// strings green, blue and yellow select their own set; every other string gets the red
        /// set.
        /// </summary>
        public void setColor(IGraphics g, string color)
        {            
            if (color == "green")
            {
                this.cGlow = g.FromArgb(110, g.ColorGreen);
                this.cWhiteHot = g.FromArgb(180, 255, 180);

                this.glow = g.createSolidBrush(this.cGlow);
                this.bulbBrush = g.createSolidBrush(this.cWhiteHot);

                this.cDarkRed = g.FromArgb(0, 52, 0);
                this.offBrush = g.createSolidBrush(this.cDarkRed);
                this.colorBrush = g.BrushesLime;
            }
            else if (color == "blue")
            {
                IColor color1 = g.FromArgb(255, 0, 255, 255);

                this.cGlow = g.FromArgb(110, color1);
                this.cWhiteHot = g.FromArgb(180, 180, 255);

                this.glow = g.createSolidBrush(this.cGlow);
                this.bulbBrush = g.createSolidBrush(this.cWhiteHot);

                this.cDarkRed = g.FromArgb(0, 52, 52);
                this.offBrush = g.createSolidBrush(this.cDarkRed);
                this.colorBrush = g.createSolidBrush(color1);
            }
            else if (color == "yellow")
            {
                IColor color1 = g.FromArgb(255, 255, 255, 0);

                this.cGlow = g.FromArgb(110, color1);
                this.cWhiteHot = g.FromArgb(255, 255, 160);

                this.glow = g.createSolidBrush(this.cGlow);
                this.bulbBrush = g.createSolidBrush(this.cWhiteHot);

                this.cDarkRed = g.FromArgb(52, 52, 0);
                this.offBrush = g.createSolidBrush(this.cDarkRed);
                this.colorBrush = g.createSolidBrush(color1);
            }
            else
            {

                this.cGlow = g.FromArgb(110, g.ColorRed);
                this.cWhiteHot = g.FromArgb(255, 180, 180);

                this.glow = g.createSolidBrush(this.cGlow);
                this.bulbBrush = g.createSolidBrush(this.cWhiteHot);

                this.cDarkRed = g.FromArgb(52, 0, 0);
                this.offBrush = g.createSolidBrush(this.cDarkRed);
                this.colorBrush = g.BrushesRed;
            }
        }

        private class LEDBrushes
        {
            private bool _isON;
            public IopenBELNONORXmlNode glow,
                                   glass,
                                   hotSpot;

            /// <summary>
            /// Stores isOn and returns true only when it differs from the stored state. Starting
            /// off, IsDirty(true) gives true and a second IsDirty(true) gives false.
            /// </summary>
            public bool IsDirty(bool isOn)
            {
                var dirty = (isOn == this._isON) == false;

                this._isON = isOn;

                return dirty;
            }

            public bool IsOn
            {
                get
                {
                    return this._isON;
                }
            }
        }

        /// <summary>
        /// Rebuilds only the SVG outline. The brushes drawDirect made earlier are left as they are.
        /// </summary>
        public override void propertyChanged()
        {
            if (initialised)
            {
                initSVGRenderer();
            }
        }

        public override void initialise()
        {
            initialised = true;

            ptyColor = Properties.createProperty("Color");
            ptyColor.Description = "Color of the LED array";
            ptyColor.Value = "red";
            ptyColor.Options.AddItem("red");
            ptyColor.Options.AddItem("green");
            ptyColor.Options.AddItem("yellow");
            ptyColor.Options.AddItem("blue");
            Properties.add(ptyColor);
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // A fresh stamp array switches every LED off, including any forced on by setLeds,
            // before the pins are rewired.
            myDrivenTimeStamp = new double[9, 9];
            totalTime = 0;

            for (int i = 1; i <= 8; i++)
            {
                myGroundPins[i] = portInterface.getPin(i);
                if (myGroundPins[i] != null) myGroundPins[i].RegisterAsVoltageSink(this);

                myInputPins[i] = portInterface.getPin(i + 8);
                if (myInputPins[i] != null) myInputPins[i].RegisterAsVoltageSink(this);
            }
        }

        public override bool draw()
        {
            // Returns true once per raised flag and clears it, so a second call with no step in
            // between returns false.
            if (!dirty) return false;
            dirty = false;
            return true;

        }

        /// <summary>
        /// Bit j-1 of reg[i] sets LED [i,j]. A set bit stamps double.MaxValue, which stays lit
        /// until sweepPins or setLeds overwrites it; a clear bit stamps 0. Example: reg[1] = 5
        /// (binary 101) lights [1,1] and [1,3]. reg must have at least 9 entries, since index 8 is
        /// read.
        /// </summary>
        public void setLeds(int[] reg)
        {
            // reg is array of bytes
            // i.e. reg[1] is the first byte, expect an int32
            for (int i = 1; i <= 8; i++)
            {
                int b = reg[i];
                for (int j = 1; j <= 8; j++)
                {
                    if ((b & 1) == 1) myDrivenTimeStamp[i, j] = double.MaxValue;
                    else myDrivenTimeStamp[i, j] = 0;
                    b = b >> 1;
                }
            }
        }

        private double theCurrentTime = 0;

        public override void sweepPins(double elapsedTime)
        {
            theCurrentTime = elapsedTime;

            for (int i = 1; i <= 8; i++)
            {
                // for all pins down this column as it is at ground
                var g = myGroundPins[i];
                if (g != null)
                {
                    // A column counts only when something actually drives its pin low; an undriven
                    // pin is skipped even if it reads low.
                    if ((g.hasAVoltageSource() && g.isLow()) == true)
                    {
                        for (int j = 1; j <= 8; j++)
                        {
                            var r = myInputPins[j];
                            // Each sweep moves a driven LED's expiry to 0.05 past now. The LED
                            // goes dark once theCurrentTime passes that stamp without a later
                            // sweep renewing it.
                            if (r != null && r.hasAVoltageSource() == true && r.isHigh() == true) myDrivenTimeStamp[i, j] = theCurrentTime + 0.05;
                        }
                    }
                }
            }
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void ripUp()
        {
            base.ripUp();
            drawInitialise = false;
        }

        double tNext;
        bool wasLit = false;

        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // tNext starts at 0, so the first step sweeps at once. After that, pins are sampled
            // every 0.1, and the time left until the next sample is the return value.
            tNext -= timeStep;
            theCurrentTime += timeStep;

            if (tNext <= 0)
            {
                sweepPins(theCurrentTime);

                bool lit = false;
                for (int i = 1; i <= 8; i++)
                {
                    for (int j = 1; j <= 8; j++)
                    {
                        // dirty is raised while at least one LED is lit, and once more after all go dark.
                        if (myDrivenTimeStamp[i, j] > theCurrentTime) lit = true;
                    }
                }
                if (lit || wasLit) dirty = true;
                wasLit = lit;

                tNext = 0.1;
            }

            return tNext;
        }

        private double[,] myDrivenTimeStamp = new double[9, 9];
        private IopenVBBSVGFrame frameMatrix;

        public override bool drawDirect(IGraphics g, double zoom, int orientation, int xOrigin, int yOrigin, int w, int h)
        {
            // Brushes are chosen once from getColor and kept until ripUp clears drawInitialise.
            if (!drawInitialise)
            {
                this.setColor(g, this.getColor());
                drawInitialise = true;
            }

            // dX and dY place the dot grid inside the outline. At zoom 1 and origin 0, the
            // orientation-0 dot for row 1, column 1 lands at (14-11, 14+13) = (3, 27), which
            // equals dX and dY.
            int dX = 3;
            int dY = 27;

            int wide = pinPitch * 8;
            int tall = pinPitch * 8;

            // Mirror reference for orientation 180: ref_x = 112 + 3 = 115 and ref_y = 112 + 27 =
            // 139, so row 1 is drawn at x offset 101.
            int ref_x = wide + dX;
            int ref_y = tall + dY;

            // The first stamp index, which sweepPins fills from the ground-pin number, sets x and
            // the second sets y. Orientations other than 0 and 180 draw nothing.
            for (int row = 1; row <= 8; row += 1)
            {
                for (int column = 1; column <= 8; column += 1)
                {
                    switch (orientation)
                    {
                        case 0:
                            g.FillEllipse(offBrush, (int)(zoom * (xOrigin + (-11 + (14 * row)))), (int)(zoom * (yOrigin + (13 + (14 * column)))), (int)(zoom * 10), (int)(zoom * 10));
                            break;
                        case 180:
                            g.FillEllipse(g.BrushesWhite, (int)(xOrigin + zoom * (ref_x - (14 * row))), (int)(yOrigin + zoom * (ref_y - (14 * column))), (int)(zoom * 10), (int)(zoom * 10));
                            break;
                    }

                    if (myDrivenTimeStamp[row, column] > theCurrentTime)
                    {
                        switch (orientation)
                        {
                            case 0:
                                // A lit LED is three dots centred on the 10-wide off dot: a glow
                                // 14 wide starting 2 before it, the colour 8 wide at +1 and the
                                // hot spot 4 wide at +3.
                                g.FillEllipse(glow, (int)(zoom * (xOrigin + -11 + (14 * row) - 2)), (int)(zoom * (yOrigin + 13 + (14 * column) - 2)), (int)(zoom * 14), (int)(zoom * 14));
                                g.FillEllipse(colorBrush, (int)(zoom * (xOrigin + -11 + (14 * row) + 1)), (int)(zoom * (yOrigin + 13 + (14 * column) + 1)), (int)(zoom * 8), (int)(zoom * 8));
                                g.FillEllipse(bulbBrush, (int)(zoom * (xOrigin + -11 + (14 * row) + 3)), (int)(zoom * (yOrigin + 13 + (14 * column) + 3)), (int)(zoom * 4), (int)(zoom * 4));
                                break;
                            case 180:
                                // At orientation 180, a lit LED draws the colour first and then a
                                // 12-wide glow over it, with no hot spot.
                                g.FillEllipse(colorBrush, (int)(xOrigin + zoom * (ref_x - (14 * row) + 1)), (int)(yOrigin + zoom * (ref_y - (14 * column) + 1)), (int)(zoom * 8), (int)(zoom * 8));
                                g.FillEllipse(glow, (int)(xOrigin + zoom * (ref_x - (14 * row) - 1)), (int)(yOrigin + zoom * (ref_y - (14 * column) - 1)), (int)(zoom * 12), (int)(zoom * 12));
                                break;
                        }
                    }
                }
            }
            return true;
        }
    }
}
