/*
 * Draws a buzzer as three concentric circles with one input pin, and registers itself as a voltage
 * sink on that pin when it is wired. Its position is the origin by default, or a given point
 * through the second constructor. sweepPins watches the input and resets the elapsed-time field to
 * 0 on each falling edge.
 */
using System.Runtime.InteropServices;

using com.solvaria.sim;
using com.solvaria.interfaces;

namespace org.openBELNONOR.sim.components.userio
{
    /// <summary>
    /// A PWM Buzzer
    /// </summary>
    [ComVisible(true)]
    public class PWMBuzzer : OpenBELNONORComponent
    {
        internal IopenVBBSVGFrame myON;        
        internal IopenVBBSVGFrame myOff;
        internal IopenBELNONORXmlNode myPinout;
        internal IOpenBELNONORVoltage myInputPin;
        internal double myElapsedTime;
        internal int myCurrentFrequency;
        /// <summary>
        /// Also passed as the size argument for the "BUZ" label text.
        /// </summary>
        private const int FREQUENCY_RESOLUTION = 10;

        public virtual int PinCount
        {
            get
            {
                return 1;
            }
        }

        #region VBChip Implementation

        private int myX = 0;
        private int myY = 0;

        public PWMBuzzer()
        {
        }

        public PWMBuzzer(int x, int y)
        {
            myX = x;
            myY = y;
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // If pin 1 is not wired, myInputPin stays null and sweepPins does nothing.
            if (portInterface.getPin(1) != null)
            {
                myInputPin = portInterface.getPin(1);
                myInputPin.RegisterAsVoltageSink(this);
            }
        }

        public virtual void draw()
        {
        }

        public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
        {
            // The circles have radii 28, 21 and 7, all centred on (myX, myY).
            pinout.AppendChild(svg.createCircle(myX, myY, 28, "black"));
            pinout.AppendChild(svg.createCircle(myX, myY, 21, "blue"));
            pinout.AppendChild(svg.createCircle(myX, myY, 7, "white"));
            // Without createPins, only the three circles are drawn.
            if (createPins)
            {
                // The pin sits 56 below the centre and the label sits 42 below, shifted 10.5 to
                // the left.
                pinout.AppendChild(svg.createPinCircle(myX, myY + 56, 3, 1));
                pinout.AppendChild(svg.createText(myX - 10.5f, myY + 42, "Arial", FREQUENCY_RESOLUTION, "black", "BUZ" ));
            }
        }

        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup();
            // The full graphic with its pin is built into a new group, and that group is made the
            // active graphic.
            createStaticGraphic(svg, myPinout, true);
            svg.SetActiveGraphic(myPinout);
        }

        public virtual void ripUp()
        {
            base.ripUp();
        }

        public virtual void sweepPins()
        {
            if (myInputPin != null)
            {
                if (myInputPin.FallingEdge)
                {
                    // A falling edge restarts the elapsed time at 0.
                    myElapsedTime = 0;
                }
                if (myInputPin.RisingEdge)
                {
                }
            }
        }
    }

    #endregion
}
