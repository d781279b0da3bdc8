/*
 * Turns a position expression into quadrature steps on Q1 and Q2, so the output follows the
 * position in fixed increments. wirePins sets the increment from Max. Each step call adds small
 * position changes to a target, moves the step count at most one place toward it and drives both
 * pins from a Gray-code table. The returned wait gets shorter as the gap to the target grows, so a
 * large gap is closed over several quick calls.
 */
using System;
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
    public class QuadraturePositionEncoder : ActionOrFunction
    {
        IopenVBBSVGFrame frame;

        bool generatingPulse;
        bool isConnected;

        IOpenBELNONORVoltage pinQ1;
        IOpenBELNONORVoltage pinQ2;

        int pinQ1_;
        int pinQ2_;

        Evaluator max;
        Evaluator position;

        double quadPeriod;
        bool forward;
        int state;
        double steptime;

        private int _numberOfSteps;
        private double _currentPosition;
        private double _deltaPosition;
        private double _deltaTime;
        private double _targetPosition;
        private double _deltaStep;
        private int _ticks;
        private double _previousPos;
        private int _currentStep;

        private bool _isFirstDelta;

        /// <summary>
        /// _PhaseStates is the Gray sequence 0,1,3,2, so neighbouring steps differ in a single bit;
        /// bit 1 drives Q1 and bit 0 drives Q2.
        /// </summary>
        private int[] _PhaseStates = new int[] { 0, 1, 3, 2 };

        
        

        public QuadraturePositionEncoder(BreadboardComponent parent, IopenNorroTo properties) : base(parent, properties)
        {
            pinQ1_ = getPin("PinQ1");
            pinQ2_ = getPin("PinQ2");
            max = getEvaluator("Max");
            position = getEvaluator("Position");


        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors, IopenBELNONORInterface parent, Dictionary<string, Widget> widgets, IopenNorroTo properties)
        {
            state = 0;
            pinQ1 = portInterface.getPin(pinQ1_);
            pinQ2 = portInterface.getPin(pinQ2_);

            if (pinQ1 != null & pinQ2 != null)
            {
                pinQ1.RegisterAsVoltageSource(parent, 0);
                pinQ2.RegisterAsVoltageSource(parent, 0);
                max.wirePins(portInterface, errors, parent, widgets, properties);
                position.wirePins(portInterface, errors, parent, widgets, properties);

                // This is integer division: a Max of 400 gives 40 steps and a _deltaStep of 0.025.
                _numberOfSteps = ((int)max.evaluate(0)) / 10;
                _deltaStep = (1.0 / _numberOfSteps);
                steptime = 0;
                _previousPos = 0;
                _ticks = 0;
                isConnected = true;
                _deltaTime = 0.01;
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

            double pos = position.evaluate(0);

            double delta = pos - _previousPos;
            _previousPos = pos;


            // Only changes smaller than 0.1 move the target. A larger jump, such as 0.30 to 0.95,
            // is skipped, but _previousPos still follows it, so the next change is measured from
            // 0.95.
            if (Math.Abs(delta) < 0.1)
            {
                _targetPosition = _targetPosition + delta;
            }

            double actualDelta = _currentPosition - _targetPosition;

            // The dead band is two increments wide: with a _deltaStep of 0.025 the output moves
            // only when it is more than 0.05 from the target.
            if (Math.Abs(actualDelta) > 2*_deltaStep)
            {

                if (_targetPosition < _currentPosition)
                {
                    _currentStep = _currentStep - 1;
                }
                else
                {
                    _currentStep = _currentStep + 1;
                }

                _currentPosition = _currentStep * _deltaStep;
                // & 3 keeps the index in 0..3 for negative counts too, since -1 & 3 is 3.
                int phaseState = _PhaseStates[_currentStep & 3];


                pinQ2.Voltage = phaseState & 1;
                pinQ1.Voltage = (phaseState >> 1) & 1;
            }

            // actualDelta is the gap before this move: no gap gives a wait of 0.1, a gap of 0.05
            // gives 0.05, and any gap of 0.09 or more gives the 0.01 floor.
            return Math.Max(0.1 - Math.Abs(actualDelta), 0.01);
 
        }

        public override bool changed()
        {
            return false;

        }

        /// <summary>
        /// Position is read in step, so this does nothing and reports false.
        /// </summary>
        public override bool sweepPins(double elapsedTime)
        {

            return false;
        }
    }
}
