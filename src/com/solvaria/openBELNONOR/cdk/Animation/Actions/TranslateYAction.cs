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
    public class TranslateYAction : Action
    {
        IopenVBBSVGFrame frame;
        double maxdistance;
        int angle;
        double distance = 0;
        double previousDistance = 0;

        public TranslateYAction(BreadboardComponent parent, IopenNorroTo props, IopenVBBSVGFrame frame) : base(parent, props)
        {
            this.frame = frame;
            maxdistance = getDouble("Distance");
        }

        /// <summary>
        /// Undoes the accumulated shift so the frame returns to its starting place; zeroing both
        /// fields makes the next shift start again from zero.
        /// </summary>
        public override void ripup()
        {
            base.ripup();
            if (distance != 0)
            {
                frame.shiftY(-(float)distance);
                distance = 0;
                previousDistance = 0;
            }
        }

        /// <summary>
        /// Relative move: shifts by the change since the last call.
        /// </summary>
        public override bool changed()
        {
            frame.shiftY((float)(distance - previousDistance));
            previousDistance = distance;
            return false;
        }

        public void evaluate()
        {
        }

        /// <summary>
        /// Example: Distance 30 and an evaluation of 0.5 shift the frame by 15. Returns true only
        /// when a shift is applied; the first sweep always counts as one.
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
