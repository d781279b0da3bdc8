/*
 * Maps the evaluator's output between "Opacity LOW" and "Opacity HIGH", multiplies it by 255 and
 * writes it to a DrawParameter's Opacity through changed(). The constructor calls changed() once,
 * so the parameter starts at the field's default of 0, and ripup resets it to the LOW end.
 */
using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using ZalraTro;
namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    [ComVisible(true)]
    public class OpacityAction : Action
    {

        private double min, max;
        private double opacity;




        public OpacityAction(BreadboardComponent parent, IopenNorroTo props) : base(parent, props)
        {
            param = new DrawParameter(Name, "");
            min = getRange("Opacity LOW");
            max = getRange("Opacity HIGH");
            changed();
        }

        public override void ripup()
        {
            base.ripup();
            opacity = (int)(255 * min);
            changed();
        }

        public override bool changed()
        {
            param.Opacity=(int)opacity;
            return false; //this is not a BB change
        }

        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            Double v1 = evaluator.evaluate(elapsedTime);
            // With LOW 0, HIGH 1 and an evaluator result of 0.5: 255 × 0.5 = 127.5, truncated to
            // 127.
            int newOpacity = (int)(255 * (min + (max - min) * v1));
            if (IsFirstSweep || (newOpacity != opacity))
            {
                IsFirstSweep = false;
                opacity = newOpacity;
                changed();
                return true;
            }
            return false;
        }
    }
}
