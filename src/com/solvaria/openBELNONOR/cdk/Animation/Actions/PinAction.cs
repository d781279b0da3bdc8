/*
 * Drives a breadboard pin with the evaluator's value. When the pin is found, wirePins registers it
 * as a voltage source. changed() then evaluates the expression at the accumulated step time and
 * writes a voltage only when it differs from the last one by more than 0.01. step adds up elapsed
 * time and pushes a value on the first step after wiring. When the expression contains PWM, step
 * also re-evaluates every 0.1, returning the time left until then.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;
namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    /// A PinAction is a property that is linked to a pin inside the openBELNONOR Breadboard.
    /// The property writes the evaluated voltage to the pin it is wired to.
    /// </summary>
    [ComVisible(true)]
    public class PinAction : Action
    {
        private int pin1;



        private IOpenBELNONORVoltage v1;

        private double inContact;

        private double lastElapsed;

        private Boolean containsPWM;

        private bool sinceSweep;

        private double nextChange, totalElapsedTime;

        private Boolean firstStep;

        public PinAction(BreadboardComponent parent,IopenNorroTo props) : base(parent, props)
        {
            pin1 = getPin("Pin");
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<String, Widget.Widget> widgets, IopenNorroTo properties)
        {
            base.wirePins(portInterface, errors, parent, widgets, properties);
            try
            {
                v1 = portInterface.getPin(pin1);
                if (v1 != null)
                {
                    v1.RegisterAsVoltageSource(parent, 0);
                    firstStep = true;
                    containsPWM = evaluator.containsPWM();
                }
            }
            catch (Exception e)
            {
            }

            // The last voltage starts at -1000, so any first evaluation not near -1000 is written.
            inContact = -1000;
            lastElapsed = 0;
            totalElapsedTime = 0;

        }

        public override bool changed()
        {
            if (v1 != null && evaluator != null)
            {
                double s = evaluator.evaluate(totalElapsedTime);
                // Hysteresis of 0.01: with inContact at 2.000, a result of 2.005 is ignored and
                // 2.02 is written.
                if (Math.Abs(s - inContact) > 0.01)
                {
                    inContact = s;
                    v1.Voltage = s;
                    return true;
                }
            }
            return false;
        }


        public override bool sweepPins(double elapsedTime)
        {
            // The elapsedTime argument is not used; changed() evaluates at totalElapsedTime.
            // Resetting the countdown makes the next PWM re-evaluation come 0.1 after this sweep.
            nextChange = 0.1;
            return changed();
        }

        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            totalElapsedTime += elapsed;
            if (firstStep)
            {
                firstStep = false;
                changed();
            }
            if (containsPWM)
            {
                // Countdown: with nextChange 0.1 and steps of 0.04 it goes 0.06, 0.02, -0.02. At
                // that point the voltage is re-evaluated and the countdown restarts at 0.1.
                nextChange -= elapsed;
                if (nextChange <= 0)
                {
                    changed();
                    nextChange = 0.1;
                }
                return nextChange;
            }
            else return 0.1;
        }
    }
}
