/*
 * Shows a row of LEDs, one per character of the Colors property, each lit while its input pin
 * reads high. wirePins collects the 1-based pins into a 0-based array, and wirePins or sweepPins
 * set a flag so the next draw copies each pin's BooleanVoltage into the visibility of that LED's
 * lit and unlit frames. initSVGRenderer sizes the LED count from the color string, then builds a
 * static black strip with pin lines and two frames per LED whose colors come from getColor.
 * Changing Colors after the first build rebuilds the graphics.
 */
namespace com.solvaria.sim.components.userio
{
	using System;
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using Microsoft.VisualBasic;
	
	[System.Runtime.InteropServices.ComVisible(true)]public class LedArray:OpenBELNONORComponent
	{

        public override int PinCount
        {
            get
            {
                return myPinCount;
            }
        }

        /// <summary>
        /// Parallel arrays indexed by LED from 0, holding a lit and an unlit frame per LED; the two
        /// frames of an LED always have opposite visibility.
        /// </summary>
        internal IopenVBBSVGFrame[] myLedON;
        internal IopenVBBSVGFrame[] myLedOff;

        internal IopenBELNONORXmlNode myPinout;

        internal IOpenBELNONORVoltage[] myInputPin;

        /// <summary>
        /// One character per LED; its length becomes myPinCount in initSVGRenderer, so "BYGR" gives
        /// four LEDs.
        /// </summary>
        private string colorOn = "RRRR";

        private int myX = 0, myY = 0;

        /// <summary>
        /// Only a starting value; initSVGRenderer replaces it with the length of colorOn.
        /// </summary>
        internal int myPinCount = 8;
        internal string prefix = "R";

        internal IopenBELNONORProperty ptyColor;

        public LedArray()
        {
        }

        /// <summary>
        /// Set by wirePins and sweepPins and cleared by draw, so the LED frames are only rewritten
        /// after the pins were wired or swept.
        /// </summary>
        private bool LedChanged = true;

        public override void initialise()
        {
            ptyColor = Properties.createProperty("Colors");
            ptyColor.Value = "RRRR";
            ptyColor.Description = "The colors of the LED";
            ptyColor.Options.AddItem("RRRR");
            ptyColor.Options.AddItem("GGGG");
            ptyColor.Options.AddItem("BYGR");
            Properties.add(ptyColor);
        }

        public override void propertyChanged()
        {
            string incoming = ptyColor.Value;
            // myPinout stays null until initSVGRenderer has run, so before the first build only
            // colorOn is stored; after it, the graphics are rebuilt only when the value actually
            // differs, and colorOn is kept current on both paths.
            if (myPinout != null && !colorOn.Equals(incoming))
            {
                colorOn = incoming;
                initSVGRenderer();
            }
            colorOn = incoming;
        }

        private bool isPinHigh(int i)
        {
            if (myInputPin != null && myInputPin[i] != null)
                return myInputPin[i].BooleanVoltage;
            else
                return false;
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            myInputPin = new IOpenBELNONORVoltage[myPinCount];
            // Pin numbers are 1-based and the array is 0-based, so pin 1 lands in slot 0; an
            // unconnected pin leaves its slot null, and draw then leaves that LED as it is.
            for (int i = 1; i <= myPinCount; i++)
            {
                if (portInterface.getPin(i) != null)
                {
                    myInputPin[i - 1] = portInterface.getPin(i);
                    myInputPin[i - 1].RegisterAsVoltageSink(this);
                }
            }

            // Forces the next draw to refresh every wired LED.
            LedChanged = true;
        }

        public override bool draw()
        {
            // Returns true only when it rewrote the frames, false when nothing was flagged.
            if (LedChanged)
            {
                for (int i = 0; i < myPinCount; i++)
                {
                    if (myInputPin != null && myInputPin[i] != null)
                    {
                        myLedON[i].Visible = myInputPin[i].BooleanVoltage;
                        myLedOff[i].Visible = !myInputPin[i].BooleanVoltage;
                    }
                }
                LedChanged = false;
                return true;
            }
            return false;
        }

        public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
        {
            // The strip is 14 units per LED, starting 7 left of myX and ending at myY; with four
            // LEDs and myX=myY=0 it spans x -7 to 49 and y -14 to 0.
            pinout.AppendChild(svg.createRectangle(myX - 7, myY - 14, myPinCount * 14, 14, "black", "black"));

            if (createPins)
            {
                for (int i = 0; i < myPinCount; i++)
                {
                    // Pin i+1 is drawn at x = myX + 14*i below the strip, so each pin lines up
                    // under its LED.
                    pinout.AppendChild(svg.createPinLine(
                    myX + 14 * i, myY + 14,
                    14 * i, 0, i + 1));
                }
            }
        }

        public virtual void createDynamicGraphic(IopenVBBSVG svg)
        {
            myLedON = new IopenVBBSVGFrame[myPinCount];
            for (int i = 0; i < myPinCount; i++)
            {
                myLedON[i] = svg.createFrame();

                // Each LED is a 10-unit square at x = myX - 5 + 14*i, centered on its pin: LED 2
                // spans 23 to 33 around pin 3 at x 28.
                myLedON[i].append(svg.createRectangle(
                    myX - 5 + 14 * i, myY - 12, 10, 10, getColor(i, true), getColor(i, true)));
                // LEDs start unlit until the first draw.
                myLedON[i].Visible = false;
            }

            myLedOff = new IopenVBBSVGFrame[myPinCount];
            for (int i = 0; i < myPinCount; i++)
            {
                myLedOff[i] = svg.createFrame();
                myLedOff[i].append(svg.createRectangle(
                    myX - 5 + 14 * i, myY - 12, 10, 10, getColor(i, false), getColor(i, false)));
                myLedOff[i].Visible = true;
            }
        }

        /// <summary>
        /// Looks up the LED at index color in colorOn and returns the bright shade when on, or the
        /// same hue with 92 in place of 255 when off; for "BYGR", LED 0 gives rgb(0,255,255) or
        /// rgb(0,92,92). Letters other than R, G, B and Y, and an index past the end of colorOn
        /// (caught as an exception), give red.
        /// </summary>
        private string getColor(int color, bool on)
        {
            try
            {
                switch (colorOn[color])
                {
                    case 'R':
                        if (on)
                            return "rgb(255,0,0)";
                        else
                            return "rgb(92,0,0)";

                    case 'G':
                        if (on)
                            return "rgb(0,255,0)";
                        else
                            return "rgb(0,92,0)";

                    case 'B':
                        if (on)
                            return "rgb(0,255,255)";
                        else
                            return "rgb(0,92,92)";

                    case 'Y':
                        if (on)
                            return "rgb(255,255,0)";
                        else
                            return "rgb(92,92,0)";

                    default:
                        if (on)
                            return "rgb(255,0,0)";
                        else
                            return "rgb(92,0,0)";
                }
            }
            catch (Exception exp)
            {
                if (on)
                            return "rgb(255,0,0)";
                        else
                            return "rgb(92,0,0)";
            }
        }

        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;

            // The LED count follows the color string and must be set before both graphic builders,
            // which loop over myPinCount.
            myPinCount = colorOn.Length;

            // Static graphics
            this.myPinout = svg.createGroup();
            // The static group is made the active graphic before the dynamic LED frames are
            // created.
            createStaticGraphic(svg, myPinout, true);
            svg.SetActiveGraphic(myPinout);

            // Dynamic graphics

            createDynamicGraphic(svg);
        }

        public override void sweepPins(double elapsedTime)
        {
            // Marks the LEDs for refresh on every sweep, whether or not a pin changed.
            LedChanged = true;
        }
    }
}
