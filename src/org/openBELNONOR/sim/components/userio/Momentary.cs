/*
 * Simulates a push button on two pins that briefly joins them (Make) or separates them (Break),
 * with optional contact bounce. A mouse click shows the lit frame and sets the clicked state. step
 * then counts myTime down and moves the state on each time it drops below zero: clicked,
 * make-bounce, contact, break-bounce, and back to idle through resetButton. While bouncing it
 * toggles the join on every step. Properties set the colour, durations and mode, and
 * propertyChanged rebuilds the frames, which exist only after initSVGRenderer. step returns 0.1
 * while idle, the remaining countdown in steady states, and a short random interval while
 * bouncing.
 */
using System;
using System.Runtime.InteropServices;

using com.solvaria.sim;
using com.solvaria.interfaces;
using com.solvaria.svg.events;

namespace org.openBELNONOR.sim.components.userio
{
    /// <summary>
    /// Momentary button
    /// </summary>
    [ComVisible(true)]
    public class Momentary : OpenBELNONORComponent
    {
        private int myPinCount = 2;

        private string myColor = "red";
        /// <summary>
        /// Both are in seconds; the 0.1 defaults hold only until propertyChanged stores the decoded
        /// property values.
        /// </summary>
        private double myBounceDurationTime = 0.1;
        private double myContactDurationTime = 0.1;

        /// <summary>
        /// When true, the pins are apart at idle and joined during contact; when false, the reverse
        /// holds.
        /// </summary>
        private bool myMakeNotBreak = true;

        /// <summary>
        /// Set by initSVGRenderer; until then createColorButtons makes no frames.
        /// </summary>
        private bool initialised = false;

        //Button states
        private const int STATE_CLICKED = 1;
        private const int STATE_IDLE = 2;
        private const int STATE_MAKEBOUNCE = 3;
        private const int STATE_CONTACT = 4;
        private const int STATE_BREAKBOUNCE = 5;

        internal IopenBELNONORXmlNode myPinout;
        internal IopenVBBSVGFrame myButtonOn;
        internal IopenVBBSVGFrame myButtonOff;
        internal IOpenBELNONORVoltage myA;
        internal IOpenBELNONORVoltage myB;
        private System.Random rand = new System.Random();

        /// <summary>
        /// True from a click until resetButton, so repeated clicks are ignored.
        /// </summary>
        private bool myOn = false;
        /// <summary>
        /// Countdown in seconds to the next state change.
        /// </summary>
        private double myTime = 0;
        private bool myDrawDirty = false;
        private bool myChanged = false;
        private bool myStepDirty = false;

        private int myState = STATE_IDLE;
        /// <summary>
        /// Current contact during bouncing, flipped on every bounce step.
        /// </summary>
        private bool myContact = false;
        private bool mySwitch = false;

        public override int PinCount
        {
            get
            {
                return myPinCount;
            }
        }

        #region VBChip Implementation

        public override void initialise()
        {
            //Make or Break
            IopenBELNONORProperty property = Properties.createProperty("connect");
            property.Description = "Makes or Breaks a connection";
            property.Value = "Make";
            property.Options.AddItem("Make");
            property.Options.AddItem("Break");
            Properties.add(property);

            //Contact Duration
            property = Properties.createProperty("contact");
            property.Description = "Contact Duration";
            property.Value = "100ms";
            property.Options.AddItem("10ms");
            property.Options.AddItem("20ms");
            property.Options.AddItem("50ms");
            property.Options.AddItem("100ms");
            property.Options.AddItem("200ms");
            property.Options.AddItem("500ms");
            property.Options.AddItem("1000ms");
            Properties.add(property);

            // Bounce Duration
            property = Properties.createProperty("bounce");
            property.Description = "Bounce Duration";
            property.Value = "1ms";
            property.Options.AddItem("0us");
            property.Options.AddItem("100us");
            property.Options.AddItem("200us");
            property.Options.AddItem("500us");
            property.Options.AddItem("1ms");
            property.Options.AddItem("2ms");
            property.Options.AddItem("5ms");
            property.Options.AddItem("10ms");
            Properties.add(property);

            //Button Color
            property = Properties.createProperty("color");
            property.Description = "Button Color";
            property.Value = "red";
            property.Options.AddItem("red");
            property.Options.AddItem("green");
            property.Options.AddItem("blue");
            property.Options.AddItem("yellow");
            Properties.add(property);
        }

        public override void propertyChanged()
        {
            myColor = getPropertyValueString("color", "red");
            // Replaces both frames with new ones in the new colour, but only after the renderer
            // has been initialised.
            createColorButtons();
            myBounceDurationTime = decodeTime(getPropertyValueString("bounce", "1ms"));
            myContactDurationTime = decodeTime(getPropertyValueString("contact", "100ms"));
            // Any value other than exactly "Make" selects Break mode.
            myMakeNotBreak = getPropertyValueString("connect", "Make").Equals("Make");
            
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Both pins must be wired; otherwise the pins keep their earlier values and no reset
            // happens.
            if (portInterface.isAWiredPin(1) && portInterface.isAWiredPin(2))
            {
                myA = portInterface.getPin(1);
                myB = portInterface.getPin(2);
                resetButton();
            }
        }

        /// <summary>
        /// Idle state: a Make button leaves the pins apart and a Break button keeps them joined.
        /// Needs both frames to exist; the join is only changed when both pins are wired.
        /// </summary>
        private void resetButton()
        {
            if (myA != null && myB != null)
            {
                if (myMakeNotBreak)
                {
                    myA.breakJoin(myB, this);
                }
                else
                {
                    myA.makeJoin(myB, this);
                }
            }
            myOn = false;
            myState = STATE_IDLE;
            myButtonOn.Visible = false;
            myButtonOff.Visible = true;
        }

        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;

            myPinout = svg.createGroup();
            // A 56-unit square body centred on the origin, with the pin 1 and pin 2 leads running
            // down from 42 to 28 at x -14 and 14.
            myPinout.AppendChild(svg.createRectangle(-28, -28, 56, 56, "darkgrey", "darkgrey"));
            myPinout.AppendChild(svg.createPinLine(-14, 42, -14, 28, 1));
            myPinout.AppendChild(svg.createPinLine(14, 42, 14, 28, 2));
            svg.SetActiveGraphic(myPinout);
            // The flag must be set before createColorButtons, or no frames would be made.
            initialised = true;
            createColorButtons();
        }

        private void createColorButtons()
        {
            if (initialised)
            {
                IopenVBBSVG svg = SVG;
                myButtonOn = svg.createFrame();
                myButtonOn.append(svg.createRectangle(0, 0, 49, 49, myColor, myColor));
                myButtonOn.translate(-24.5f, -24.5f);
                myButtonOn.Visible = false;

                myButtonOff = svg.createFrame();
                // The idle frame uses the "dark" form of the colour, so red becomes "darkred".
                myButtonOff.append(svg.createRectangle(0, 0, 49, 49, "dark" + myColor, "dark" + myColor));
                myButtonOff.translate(-24.5f, -24.5f);
                myButtonOff.Visible = true;
            }
        }

        public virtual void sweepPins()
        {

        }

        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // While idle the timer is left untouched.
            if (myState == STATE_IDLE)
            {
                return 100e-3;
            }

            // Schedule to state switch?
            myTime -= timeStep;
            if (myTime < 0)
            {

                switch (myState)
                {
                    case STATE_CLICKED:
                        // With zero bounce the button goes straight to contact and changes the
                        // join at once. With a 1ms bounce and 100ms contact, it spends 1ms
                        // make-bounce, 100ms contact, then 1ms break-bounce before reset.
                        if (myBounceDurationTime == 0)
                        {
                            // no makebounce
                            myTime = myContactDurationTime;
                            myState = STATE_CONTACT;
                            if (myMakeNotBreak)
                            {
                                myA.makeJoin(myB, this);
                            }
                            else
                            {
                                myA.breakJoin(myB, this);
                            }
                        }
                        else
                        {
                            myTime = myBounceDurationTime;
                            myState = STATE_MAKEBOUNCE;
                        }
                        break;

                    case STATE_MAKEBOUNCE:
                        myTime = myContactDurationTime;
                        myState = STATE_CONTACT;
                        if (myMakeNotBreak)
                        {
                            myA.makeJoin(myB, this);
                        }
                        else
                        {
                            myA.breakJoin(myB, this);
                        }
                        break;

                    case STATE_CONTACT:
                        // With zero bounce, contact ends directly in reset and there is no
                        // break-bounce.
                        if (myBounceDurationTime == 0)
                        {
                            // no breakbounce
                            resetButton();
                            myTime = 0.1;
                        }
                        else
                        {
                            myTime = myBounceDurationTime;
                            myState = STATE_BREAKBOUNCE;
                        }
                        break;

                    case STATE_BREAKBOUNCE:
                        resetButton();
                        myTime = 0.1;
                        break;
                }
            }

            // This runs after any transition, so the step that enters a bounce state already
            // toggles the join.
            switch (myState)
            {
                case STATE_MAKEBOUNCE:
                case STATE_BREAKBOUNCE:
                    myContact = !myContact;
                    if (myContact)
                    {
                        myA.makeJoin(myB, this);
                    }
                    else
                    {
                        myA.breakJoin(myB, this);
                    }
                    // For a 1ms bounce this is 0.2ms times a factor from 0.1 to just under 1.1, so
                    // about 20 to 220 µs.
                    return myBounceDurationTime / 5 * (rand.NextDouble() + 0.1);
                default:
                    return myTime;
            }
        }

        public override void mouseClicked(MouseEvent e)
        {
            if (!myOn)
            {
                myOn = true;
                myButtonOn.Visible = true;
                myButtonOff.Visible = false;
                myState = STATE_CLICKED;
                // Zero makes the next step leave the clicked state.
                myTime = 0;
            }
        }

        public override void halt()
        {
            // Halting returns the pins, state and frames to idle.
            resetButton();
        }
        #endregion
    }
}
