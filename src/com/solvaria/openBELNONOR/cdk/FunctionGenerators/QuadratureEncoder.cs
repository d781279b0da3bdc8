/*
 * Produces a two-channel quadrature signal on pins Q1 and Q2 at a rate and direction taken from
 * expressions. sweepPins turns Speed, Max and Direction into quadPeriod and forward. step counts
 * quadPeriod down and, at each expiry, moves a four-state counter one place forward or back and
 * changes one pin. Both pins must resolve before anything is registered or wired, and otherwise
 * step reports that nothing ever changes.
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
	public class QuadratureEncoder : ActionOrFunction
    {
        IopenVBBSVGFrame frame;

        bool generatingPulse;
        bool isConnected;

        IOpenBELNONORVoltage pinQ1;
        IOpenBELNONORVoltage pinQ2;

        int pinQ1_;
        int pinQ2_;


        Evaluator max;
        Evaluator speed;
        Evaluator direction;

        double quadPeriod;
        bool forward;

        /// <summary>
        /// state runs from 0 to 3 and wraps, and each value names the one pin edge made on entering
        /// it.
        /// </summary>
        int state;

        double steptime;

        public QuadratureEncoder(BreadboardComponent parent, IopenNorroTo properties) : base(parent, properties)
        {
            pinQ1_ = getPin("PinQ1");
            pinQ2_ = getPin("PinQ2");
            max = getEvaluator("Max");
            speed = getEvaluator("Speed");
            direction = getEvaluator("Direction");
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<string, Widget> widgets, IopenNorroTo properties)
        {
            state = 0;
            pinQ1 = portInterface.getPin(pinQ1_);
            pinQ2 = portInterface.getPin(pinQ2_);

            // The non-short-circuit & tests both pins, and if either is missing the encoder stays
            // unconnected with its evaluators unwired.
            if (pinQ1 != null & pinQ2 != null)
            {
                pinQ1.RegisterAsVoltageSource(parent, 0);
                pinQ2.RegisterAsVoltageSource(parent, 0);

 
                max.wirePins(portInterface, errors, parent, widgets, properties);
                speed.wirePins(portInterface, errors, parent, widgets, properties);
                direction.wirePins(portInterface, errors, parent, widgets, properties);
                
                isConnected = true;
            }
            else
            {
                isConnected = false;
            }

        }

        public override double step(double elapsedTime, IopenBELNONORStepInfo info)
        {
            if (!isConnected)
            {
                info.notifyNeverChanges();
                return 0;
            }
            steptime -= elapsedTime;
            if (steptime <= 0)
            {
                // Forward counts 0,1,2,3,0 and backward 3,2,1,0,3, wrapping at both ends.
                if (forward)
                {
                    if (state == 3)
                        state = 0;
                    else
                        state = state + 1;
                }
                else
                {
                    if (state == 0)
                        state = 3;
                    else
                        state = state - 1;
                }
                // Forward entries raise Q1, raise Q2, lower Q1 and lower Q2, so Q1 leads Q2 by a
                // quarter cycle; going backward puts each Q2 edge first, which reverses the phase.
                switch (state)
                {
                    case 0:
                        pinQ1.setHigh();
                        break;
                    case 1:
                        pinQ2.setHigh();
                        break;
                    case 2:
                        pinQ1.setLow();
                        break;
                    case 3:
                        pinQ2.setLow();
                        break;
                }

                // quadPeriod is 0 until sweepPins has run, so before that the returned wait is 0.
                steptime = quadPeriod;

            }


            return steptime;
        }

        public override bool changed()
        {
            return false;

        }



        public override bool sweepPins(double elapsedTime)
        {
            // The 0.1 offset keeps sp above zero when speed is 0, so quadPeriod stays finite for a
            // nonzero m: speed 0 and m 100 give 1/40.
            double sp = 0.1 + speed.evaluate(elapsedTime);

            double directionFactor = direction.evaluate(elapsedTime);

            double m = max.evaluate(elapsedTime);
            // Four edges make one cycle, so the wait per state, quadPeriod, is a quarter of a
            // cycle. With sp 1.1 and m 100, quadPeriod is 1/440.
            quadPeriod = 1 / (4 * sp * m);

            // Any direction value above zero means forward, and zero or a negative value runs
            // backward.
            forward = direction.evaluate(elapsedTime) > 0 ? true : false;

 
            return false;
        }
    }


}
