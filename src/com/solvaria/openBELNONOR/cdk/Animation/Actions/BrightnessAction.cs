/*
 * Maps the evaluator's output onto the range from "Brightness LOW" to "Brightness HIGH" and writes
 * it, times 100 as an integer, to the intensity of a DrawParameter tied to the "Color Property"
 * name. sweepPins touches the parameter only when the value moves or on the first sweep after
 * wiring, and ripup resets it to the LOW end.
 */
using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using ZalraTro;
namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    /// <summary>
    /// A BrightnessAction controls the opacity of a color attribute of an image.
    /// </summary>
    [ComVisible(true)]
    public class BrightnessAction : Action
    {
        private double min, max;
        private double brightness;


        public BrightnessAction(BreadboardComponent parent, IopenNorroTo props)
            : base(parent, props)
        {

            param = new DrawParameter(Name, getString("Color Property"));

            min = getRange("Brightness LOW");
            max = getRange("Brightness HIGH");

        }


        public override void ripup()
        {
            base.ripup();
            brightness = min;
            param.Intensity = (int)(brightness * 100);
        }



        public override bool changed()
        {
            return false; // this is not a BB change
        }


        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            // Linear map: with LOW 0.2, HIGH 0.8 and an evaluator result of 0.5 this gives 0.2 +
            // 0.6 × 0.5 = 0.5, stored as intensity 50.
            Double v = min + (max - min) * evaluator.evaluate(elapsedTime);
            if (IsFirstSweep || (v != brightness))
            {
                IsFirstSweep = false;
                brightness = v;
                param.Intensity = (int)(brightness * 100);
                return true;
            }
            return false;
        }
    }
}
