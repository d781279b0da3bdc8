/*
 * Drives one output pin as a square wave whose period and duty cycle come from expressions.
 * sweepPins recomputes the high and low widths through changed. step counts the current interval
 * down and toggles the pin each time it runs out. step and changed share steptime, isHigh, lowTime
 * and highTime, and both widths stay 0 until sweepPins has run once.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;

namespace com.solvaria.openBELNONOR.cdk.FunctionGenerators
{
	[ComVisible(true)]
	public class PWMGenerator : ActionOrFunction
    {
        IopenVBBSVGFrame frame;
        int pin;
        Evaluator frequency;
        Evaluator duty;
        Evaluator amplitude;

        bool generatingPulse;
        double steptime;
        int state;
        bool wasRegisteredInput = false;

        IOpenBELNONORVoltage outputPin;

        /// <summary>
        /// isHigh records the level last driven and starts false, so the first expiry of steptime
        /// drives the pin high.
        /// </summary>
        bool isHigh;
        double lowTime;
        double highTime;

        double lastElapsed;
        double elapsedTime;

        public PWMGenerator(BreadboardComponent parent, IopenNorroTo properties) : base(parent, properties)
        {
            pin = getPin("Pin");
            frequency = getEvaluator("Frequency");
            duty = getEvaluator("Duty");
            amplitude = getEvaluator("Amplitude");
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<string, Widget> widgets, IopenNorroTo properties)
        {
            state = 0;
            outputPin = portInterface.getPin(pin);
            // Without a resolved pin nothing is registered and no evaluator is wired, and step
            // then reports that the output never changes.
            if (outputPin != null)
            {
                outputPin.RegisterAsVoltageSource(parent, 0);
                if (frequency != null)
                {
                    frequency.wirePins(portInterface, errors, parent, widgets, properties);
                }
                if (duty != null)
                {
                    duty.wirePins(portInterface, errors, parent, widgets, properties);
                }
                if (amplitude != null)
                {
                    amplitude.wirePins(portInterface, errors, parent, widgets, properties);
                }
            }
        }
        public override double step(double elapsedTime, IopenBELNONORStepInfo info)
        {
            if (outputPin == null)
            {
                info.notifyNeverChanges();
                return 0;
            }
            // steptime is the time left at the current level; once it reaches zero or below the
            // pin switches level and the width for the new level is loaded.
            steptime -= elapsedTime;
            if (steptime <= 0)
            {
                if (isHigh)
                {
                    isHigh = false;
                    outputPin.setLow();
                    steptime = lowTime;
                }
                else
                {
                    if (amplitude == null)
                    {
                        outputPin.setHigh();
                    }
                    else
                    {
                        // With an amplitude expression the high level takes its value instead of
                        // the pin's plain high.
                        outputPin.Voltage = amplitude.evaluate(elapsedTime);
                    }
                    isHigh = true;
                    steptime = highTime;
                }
            }
            return steptime;
        }

        public override bool changed()
        {
            double period = 1 / frequency.evaluate(lastElapsed);
            double dutyFactor = duty.evaluate(lastElapsed);

            // Example: frequency 1000 and duty 0.25 give period 0.001, lowTime 0.00075 and
            // highTime 0.00025.
            lowTime = (1 - dutyFactor) * period;
            highTime = dutyFactor * period;
         
            // A wait longer than 0.1 is cut to zero, so the next step switches at once and uses
            // the new widths instead of finishing a long old interval.
            if (steptime > 0.1)
                steptime = 0;

            return false;
        }

        public override bool sweepPins(double elapsedTime)
        {
            lastElapsed = elapsedTime;
            double save = lowTime;
            changed();
            // Only lowTime is compared, so a change is reported just when the new frequency or
            // duty moves the low width.
            if (save == lowTime)
                return false;
            return true;
        }

    }
}
