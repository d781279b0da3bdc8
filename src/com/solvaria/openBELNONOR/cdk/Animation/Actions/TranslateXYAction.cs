/*
 * Moves an SVG frame in both X and Y from a single evaluator value, using the integer part for X
 * travel and the first two decimal places for Y travel. sweepPins turns the value into two
 * offsets. On the first sweep, or when either offset differs, it stores them and calls changed.
 * changed shifts the frame by the difference from the previous offsets, so moves accumulate from
 * the frame's last position. The largest travels come from the "DistanceX" and "DistanceY"
 * properties.
 */
using System;
using System.Runtime.InteropServices;

using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>    
    ///  Maps an evaluation into a translation
    /// 
    ///  evaluater is used to provide an abstract evaluation of a Pin Voltage..
    ///  maxdistance is used to scale the travel.
    /// </summary>
    [ComVisible(true)]
    public class TranslateXYAction : Action
    {
        IopenVBBSVGFrame frame;
        double _maxdistanceX;
        double _maxdistanceY;
        double _distanceX = 0;
        double _previousDistanceX = 0;
        double _distanceY = 0;
        double _previousDistanceY = 0;
        /// <summary>
        /// Running totals of the negated shifts, which is the offset that would return the frame to
        /// where it started.
        /// </summary>
        double _restoreOffsetX;
        double _restoreOffsetY;

        public TranslateXYAction(BreadboardComponent parent, IopenNorroTo props, IopenVBBSVGFrame frame) : base(parent, props)
        {
            this.frame = frame;
            _maxdistanceX = getDouble("DistanceX");
            _maxdistanceY = getDouble("DistanceY");
        }

        public override void ripup()
        {
            base.ripup();
        }

        public override bool changed()
        {
            // Shifting by the difference rather than by _distanceX keeps earlier moves from being
            // applied twice.
            double deltaX = _distanceX - _previousDistanceX;
            _restoreOffsetX -= deltaX;
            frame.shiftX((float)deltaX);
            _previousDistanceX = _distanceX;

            double deltaY = _distanceY - _previousDistanceY;
            _restoreOffsetY -= deltaY;
            frame.shiftY((float)deltaY);
            _previousDistanceY = _distanceY;
            return false;
        }

        public void evaluate()
        {
        }

        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            double value = evaluator.evaluate(elapsedTime);

            // Example: value 40.25 with DistanceX 200 and DistanceY 80 gives integral 40 and
            // fractional 25, so X = 40*200/100 = 80 and Y = 25*80/100 = 20. Each part acts as a
            // percentage of its own travel.
            int integral = (int)value;
            int fractional = (int)(100 * (value - integral));
            double newDistanceX = integral * _maxdistanceX/100;
            double newDistanceY = fractional * _maxdistanceY / 100;

            // IsFirstSweep forces one call to changed even when both offsets start at 0.
            if (IsFirstSweep || newDistanceX != _distanceX || newDistanceY != _distanceY)
            {
                IsFirstSweep = false;
                _distanceX = newDistanceX;
                _distanceY = newDistanceY;
                changed();
                return true;
            }
            return false;
        }
    }
}
