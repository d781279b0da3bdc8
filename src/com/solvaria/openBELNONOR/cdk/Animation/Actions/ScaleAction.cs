/*
 * Scales a frame by the evaluator's output, mapped linearly between "Scale LOW" and "Scale HIGH".
 * The "Axis" property picks X, Y or, for any other value, both axes. changed() divides the current
 * scale by the grid scale and passes it to the frame, holding an unscaled axis at 1 / gridScale.
 * sweepPins applies a new scale only when it differs or on the first sweep, and ripup resets it to
 * LOW.
 */
using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using ZalraTro;
namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    /// A ScaleAction controls the scale of an object. You can configure it to
    /// scale on either X or Y axes.
    /// </summary>
    [ComVisible(true)]
    public class ScaleAction : Action
    {
        private double min, max;
        private double scale;
        private double gridScale;

        private bool scaleX;
        private bool scaleY;
        private bool scaleXY;
        private IopenVBBSVGFrame frame;

        public ScaleAction(BreadboardComponent parent,IopenNorroTo props, IopenVBBSVGFrame frame, int gridScale)
            : base(parent,  props)
        {
            this.frame = frame;
            min = getDouble("Scale LOW");
            max = getDouble("Scale HIGH");
            // Starts at the midpoint, e.g. LOW 1 and HIGH 3 give 2, until a sweep or ripup
            // replaces it.
            scale = (min + max) / 2;
            this.gridScale = gridScale;
            String axis = getString("Axis");
            // String == compares contents, so only an exact "X" or "Y" selects a single axis;
            // null, other text or a different case scales both.
            if (axis == "X")
            {
                scaleX = true;
            }
            else
            {
                if (axis == "Y")
                {
                    scaleY = true;
                }
                else
                {
                    scaleXY = true;
                }
            }
        }

        public override bool changed()
        {
            if (scaleXY)
            {
                frame.scalor((float)(scale / gridScale));
            }
            else
            {
                if (scaleX)
                {
                    // With gridScale 2 and scale 3 the frame gets (1.5, 0.5): X follows the action
                    // while Y stays at 1 / gridScale.
                    frame.scalor((float)(scale / gridScale), (float)(1 / gridScale));
                }
                else
                {
                    if (scaleY)
                    {
                        frame.scalor((float)(1 / gridScale), (float)(scale / gridScale));
                    }
                }
            }


            return false; //this is a frame change not bb change
        }

        public void evaluate()
        {
               
        }

        public override void ripup()
        {
            base.ripup();
            scale = min;
            changed();
        }

        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            Double v1 = evaluator.evaluate(elapsedTime);
            double newScale = (min + (max - min) * v1);
            if (IsFirstSweep || (newScale != scale))
            {
                IsFirstSweep = false;
                scale = newScale;
                changed();
                return true;
            }
            return false;
        }

    }
}
