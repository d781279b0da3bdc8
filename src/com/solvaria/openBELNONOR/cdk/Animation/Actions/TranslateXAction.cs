using System;
using System.Runtime.InteropServices;

using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>    
    ///  Maps an evaluation into a translation
    /// 
    ///  evaluater is used to provide an abstract evaluation of a Pin Voltage.
    ///  Since maxdistance is a double, and evaluter addresses a known range,
    ///  the fractional component of get value provides interpolation.
    /// </summary>
    [ComVisible(true)]
    public class TranslateXAction : Action
    {
        IopenVBBSVGFrame frame;
        double maxdistance;
        int angle;
        double distance = 0;
        double previousDistance = 0;
        double restoreOffset;

        public TranslateXAction(BreadboardComponent parent, IopenNorroTo props, IopenVBBSVGFrame frame) : base(parent, props)
        {
            this.frame = frame;
            maxdistance = getDouble("Distance");
        }

        public override void ripup()
        {
            base.ripup();
        }

        /// <summary>
        /// Shifts by the change since the last applied distance, not to an absolute position, so
        /// the frame's offset is the sum of all applied deltas.
        /// </summary>
        public override bool changed()
        {
            double delta = distance - previousDistance;
            restoreOffset -= delta;
            frame.shiftX((float)delta);
            previousDistance = distance;
            return false;
        }

        public void evaluate()
        {
        }

        /// <summary>
        /// Example: Distance 20 and an evaluation of 0.25 give 5; a later 0.5 gives 10 and a
        /// further shift of 5. Returns true only when a shift is applied; the first sweep always
        /// counts as one.
        /// </summary>
        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            double newDistance = maxdistance * evaluator.evaluate(elapsedTime);
            if (IsFirstSweep || newDistance != distance)
            {
                IsFirstSweep = false;
                distance = newDistance;
                changed();
                return true;
            }
            return false;
        }
    }
}
