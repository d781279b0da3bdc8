using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using ZalraTro;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    /// An AngleAction controls the rotation of
    /// a frame. The value of the property is mapped onto the integer range LOW .. HIGH,
    /// interpolating linearly in between values.
    /// </summary>
    [ComVisible(true)]
    public class AngleAction : Action
    {
        private double min, max;
        private int angle;

        private double _value;

        private IopenVBBSVGFrame frame;


        public AngleAction(BreadboardComponent parent, IopenNorroTo props, IopenVBBSVGFrame frame)
            : base(parent, props)
        {
            this.frame = frame;
            min = getDouble("Angle LOW");
            max = getDouble("Angle HIGH");
        }

        /// <summary>
        /// Setting the value turns the frame right away, without waiting for a sweep.
        /// </summary>
        public override double Value { get { return _value; } set { _value = value; angle = Convert2Angle(value); frame.rotate(angle); } }

        public override bool changed()
        {
    
            frame.rotate(angle);
            return false; //this is a frame change not bb change
        }

        public void evaluate()
        {
    
        }

        /// <summary>
        /// Linear mapping truncated to a whole degree. For example, LOW 0, HIGH 270 and value 0.5
        /// give 135.
        /// </summary>
        private int Convert2Angle(double value)
        {
            return (int)(min + (max - min) * value);
        }

        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            Double v = evaluator.evaluate(elapsedTime);

            int newAngle = Convert2Angle(v);
            // Notifies and rotates only when the whole-degree angle changes, or on the first sweep
            // after wiring.
            if (IsFirstSweep || (newAngle != angle))
            {
                _value = v;
                IsFirstSweep = false;
                angle = newAngle;

                NotifyChanged(v);
                changed();
                return true;
            }
            return false;
        }
    }
}
