/*
 * Emits single or repeating pulses on one pin through a state machine that step advances through
 * idle, delay, start, wait and end. generatePulse starts a pulse. wirePins calls it at once when
 * the trigger expression is empty, and sweepPins calls it when an idle generator's trigger
 * evaluates to exactly 1. After the delay the pin becomes a voltage source, is held high for a
 * width between Min and Max, then driven low, and a pin that was a voltage sink before gets that
 * role back. With an empty trigger the cycle restarts, so pulses repeat with the delay between
 * them.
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
    public class PulseGenerator : ActionOrFunction
    {
        IopenVBBSVGFrame frame;
        double delay;
        double min;
        double max;
        int angle;
        int pin_;
        Evaluator trigger;
        Evaluator duration;
        bool generatingPulse;
        double steptime;
        /// <summary>
        /// state leaves STATE_IDLE only through generatePulse, whose callers all run with a
        /// resolved outputPin, so the pin is non-null in every other state.
        /// </summary>
        int state;
        bool wasRegisteredInput = false;

        IOpenBELNONORVoltage outputPin;
        const int STATE_IDLE = 0;
        const int STATE_DELAY = 1;
        const int STATE_START_PULSE = 2;
        const int STATE_WAIT_PULSE = 3;
        const int STATE_END_PULSE = 4;

        /// <summary>
        /// previousValue and isDirty track the last pulse width: isDirty is set whenever a new
        /// width differs and is cleared when sweepPins reports it.
        /// </summary>
        double previousValue;
        bool isDirty;

        public PulseGenerator(BreadboardComponent parent, IopenNorroTo properties) : base(parent, properties)
        {
            delay = getTime("Delay");
            pin_ = getPin("Pin");
            min = getTime("Min");
            max = getTime("Max");
            trigger = getEvaluator("Trigger");
            duration = getEvaluator("Duration");
        }

       
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<string,Widget> widgets, IopenNorroTo properties)
        {
            state = STATE_IDLE;
            // Starting at -1 makes the first computed width count as a change unless it is exactly
            // -1.
            previousValue = -1;
            outputPin = portInterface.getPin(pin_);
            trigger.wirePins(portInterface, errors,parent, widgets, properties);
            duration.wirePins(portInterface, errors, parent, widgets, properties);

            if (trigger.IsEmpty && outputPin != null)
                generatePulse();
        }


        public override double step(double elapsedTime, IopenBELNONORStepInfo info)
        {

            // The waiting states compare this countdown with zero, while IDLE and START_PULSE
            // overwrite it.
            steptime -= elapsedTime;
            switch (state)
            {
                case STATE_IDLE:
                    steptime = 0.5; 
                    break;
                case STATE_DELAY: // delay complete, register as output pin state machine
                    if (steptime <= 0)
                    { 
                        if (outputPin.isARegisteredVoltageSink(parent))
                        {
                            wasRegisteredInput = true;
                            outputPin.UnRegisterAsVoltageSink(parent);
                        }
                        if (!outputPin.isARegisteredVoltageSource(parent))
                            outputPin.RegisterAsVoltageSource(parent, 0);
                        
                        // steptime is still zero or below here, so the wait returned for this step
                        // is not positive.
                        state = STATE_START_PULSE;
                    }
                    break;
                case STATE_START_PULSE:
                    // The duration value scales the width between min and max: min 0.001, max
                    // 0.003 and a duration of 0.5 give 0.002.
                    steptime = min + (max - min) * duration.evaluate(elapsedTime);

                    isDirty |= !(steptime == previousValue);
                    previousValue = steptime;

                    outputPin.setHigh();
                    state = STATE_WAIT_PULSE;
                    break;
                case STATE_WAIT_PULSE: // end pulse
                    if (steptime <= 0)
                    { 
                        outputPin.setLow();
                        state = STATE_END_PULSE;
                        // A wait of 1E-6 puts the low edge and the restoring of registrations into
                        // separate steps.
                        steptime = 1E-6;
                    }
                    break;
                case STATE_END_PULSE: 
                    if (wasRegisteredInput) {

                        outputPin.UnRegisterAsVoltageSource(parent);
                        outputPin.RegisterAsVoltageSink(parent);
                    }
                    if (trigger.IsEmpty) // more pulses, restart the pulse process
                        generatePulse();
                    else
                    {
                        state = STATE_IDLE;
                        steptime = 0.5;
                    }
                    break;
            }
            return steptime;
        }

        public override bool changed()
        {
            return false;
        }

        void generatePulse()
        {
            state = STATE_DELAY;
            steptime = delay;
        }

        public override bool sweepPins(double elapsedTime)
        {
            // if the trigger source is expression based, run it
            if (state == STATE_IDLE && trigger.evaluate(elapsedTime) == 1 && outputPin != null) {
                generatePulse();
                return true;
            } else { 
                // Outside an idle trigger, the return value reports whether a pulse width changed
                // since the last sweep, and reading it clears the flag.
                bool saveDirty = isDirty;
                isDirty = false;
                return saveDirty;
            }
        }

    }
}
