/*
 * Generates a square wave on a single output pin. propertyChanged turns the Period, Unit and Duty
 * properties into high and low durations. step counts the current half down by each time step, and
 * when it runs out flips the pin and loads the other half's duration. The returned remaining time
 * tells the simulator when to call again. sweepPins is empty because no input pin is read.
 */
using System;
using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;

namespace com.solvaria.sim.components.timers
{
    /// <summary>
    /// 555 timer IC simulation
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Timer555 : OpenBELNONORComponent
    {
        private static double DEFAULT_PERIOD = 100.0;
        private static double DEFAULT_DUTY = 0.5;
        private static double DEFAULT_UNIT = 0.001;
        private static String PROPERTY_PERIOD = "Period";
        private static String PROPERTY_DUTY = "Duty";
        private static String PROPERTY_UNIT = "Unit";

        internal bool myIsWired = false;

        internal IOpenBELNONORVoltage myOutputPin;
        internal bool myOutputState = false;

        /// <summary>
        /// Before propertyChanged runs, each half is 100 × 0.5 = 50, not scaled by PeriodUnit.
        /// </summary>
        internal double myHighPeriod = DEFAULT_PERIOD * DEFAULT_DUTY;
        internal double myLowPeriod = DEFAULT_PERIOD * DEFAULT_DUTY;
        internal double myDuty = DEFAULT_DUTY;

        /// <summary>
        /// Time left before the next level change; starting at 0 makes the first step switch the
        /// output at once.
        /// </summary>
        internal double myElapsedTime = 0.0;

        private double PeriodUnit
        {
            get
            {
                String unit = getPropertyValueString(PROPERTY_UNIT, "ms");

                // Only the first character counts: "ns" gives 1e-9, "us" 1e-6, "ms" 1e-3, and "s"
                // or anything else 1.
                char first = unit[0];
                switch (first)
                {
                    case 'n':
                        return 1e-9;
                    case 'm':
                        return 1e-3;
                    case 'u':
                        return 1e-6;
                    case 's':
                        return 1.0;

                    default:
                        return 1.0;

                }

            }
        }

        public override int PinCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// wires pins. pin 1 is the clock, pulse source. This creates a high to low impedance driver in pin 1
        /// </summary>
        /// <param name="portInterface"></param>
        /// <param name="errors"></param>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            myOutputPin = portInterface.getPin(1);
            if (myOutputPin != null)
            {
                // Registered at 0.0, so the pin starts low, matching myOutputState.
                myOutputPin.RegisterAsVoltageSource(this, 0.0);
                myIsWired = true;
            }
            else
            {
                myIsWired = false;
            }

        }

        /// <summary>
        /// initalises properties
        /// </summary>
        public override void initialise()
        {
            IopenBELNONORProperty property = Properties.createProperty(PROPERTY_PERIOD);
            property.Description = "Period";
            property.Options.AddItem("1");
            property.Options.AddItem("2");
            property.Options.AddItem("5");
            property.Options.AddItem("10");
            property.Options.AddItem("20");
            property.Options.AddItem("50");
            property.Options.AddItem("100");
            property.Options.AddItem("200");
            property.Options.AddItem("500");

            // Together with Unit "ms" and Duty ".5", the defaults give 100 ms split into two 50 ms
            // halves.
            property.Value = "100";
            Properties.add(property);

            property = Properties.createProperty(PROPERTY_UNIT);
            property.Description = "The multiplier for period";
            property.Options.AddItem("ns");
            property.Options.AddItem("us");
            property.Options.AddItem("ms");
            property.Options.AddItem("s");
            property.Value = "ms";
            Properties.add(property);

            property = Properties.createProperty(PROPERTY_DUTY);
            property.Description = "The duty ratio, 0 is always LOW, 1 is always HIGH";
            property.Options.AddItem("0");
            property.Options.AddItem(".25");
            property.Options.AddItem(".5");
            property.Options.AddItem(".75");
            property.Options.AddItem("1");

            property.Value = ".5";
            Properties.add(property);



        }

        /// <summary>
        /// changes the period 
        /// </summary>
        public override void propertyChanged()
        {
            myDuty = getPropertyValueDouble(PROPERTY_DUTY, DEFAULT_DUTY);
            // Example: Period "20", Unit "us" and Duty ".25" give period 2e-5, a high half of 5e-6
            // and a low half of 1.5e-5.
            double period = getPropertyValueDouble(PROPERTY_PERIOD, DEFAULT_PERIOD) * PeriodUnit;

            bool inRange;
            if (myDuty >= 0.0)
                inRange = myDuty <= 1.0;
            else
                inRange = false;
            // A duty outside 0..1 falls back to 50 and 50, not scaled by the unit.
            if (inRange)
            {
                // A duty of 0 makes the high half zero length and a duty of 1 makes the low half
                // zero length, so step skips that half and the output holds its level.
                myHighPeriod = period * myDuty;
                myLowPeriod = (1.0 - myDuty) * period;
            }
            else
            {
                myHighPeriod = DEFAULT_DUTY * DEFAULT_PERIOD;
                myLowPeriod = DEFAULT_DUTY * DEFAULT_PERIOD;
            }
        }

        /// <summary>
        /// sets up the svg renderer
        /// </summary>
        public override void initSVGRenderer()
        {
            PassiveChip chipsvg = new PassiveChip();
            chipsvg.beginSVG("555", 1, 8, 6, 10);
            chipsvg.addPin("CK", 4, 1, 1);
            chipsvg.SubmitSVG(SVG);
        }

        /// <summary>
        /// The timer reads no pins, so nothing is done here
        /// </summary>
        /// <param name="elapsedTime"></param>
        public override void sweepPins(double elapsedTime)
        {




        }

        /// <summary>
        /// On each step counts down the counter; when zero the output state changes
        /// </summary>
        /// <param name="stepTime"></param>
        /// <param name="info"></param>
        public override double step(double stepTime, IopenBELNONORStepInfo info)
        {
            if (myIsWired)
            {
                // True when the current half ends within this step; the 1e-8 margin absorbs
                // rounding, so remaining 0.05 with step 0.05 gives 0 and switches.
                bool blockChange = myElapsedTime - stepTime < 1e-8;
                if (blockChange)
                {
                    // With duty 0 the high half is 0: the flip from low to high is undone, and the
                    // low period is reloaded, so the output stays low.
                    myOutputState = !myOutputState;
                    // A zero-length half is skipped so the output holds its level.
                    if (myOutputState ? myHighPeriod <= 0.0 : myLowPeriod <= 0.0)
                        myOutputState = !myOutputState;
                    if (myOutputState)
                    {
                        // The new half starts at its full length; any overshoot from this step is
                        // not carried over.
                        myElapsedTime = myHighPeriod;
                    }
                    else
                    {
                        myElapsedTime = myLowPeriod;
                    }

                    myOutputPin.BooleanVoltage = myOutputState;

                }
                else
                {
                    myElapsedTime = myElapsedTime - stepTime;
                }

                // Returned as the time until the next switch, so the simulator can place its next
                // call there.
                return myElapsedTime;
            }
            else
            {
                return info.notifyNeverChanges();
            }
        }
    }
}
