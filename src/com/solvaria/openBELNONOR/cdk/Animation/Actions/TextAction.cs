/*
 * Displays an evaluator's numeric result as text on a widget, refreshing the widget only when the
 * result differs from the last one shown.
 */
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.cdk.Animation.Widget;
using System;

namespace com.solvaria.openBELNONOR.cdk.Animation.Actions
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TextAction : Action
    {
        private TextWidget txt;

        /// <summary>
        /// Last value written to the widget; it starts at 0, so a first result of 0 writes no text.
        /// </summary>
        private double previous;
        
        public TextAction(BreadboardComponent parent, IopenNorroTo props, IopenVBBSVGFrame frame, TextWidget txt) : base(parent, props)
        {
            this.txt = txt;
        }

        public override void ripup()
        {
            base.ripup();
        }

        public override bool changed()
        {
            return false;
        }
        public void evaluate()
        {
        }

        /// <summary>
        /// Returns true only when the text was updated, and false when there is no evaluator or the
        /// value is unchanged.
        /// </summary>
        public override bool sweepPins(double elapsedTime)
        {
            if (evaluator == null)
                return false;
            double val = this.evaluator.evaluate(elapsedTime);

            if (val != previous)
            {
                previous = val;
                // Whole values print without decimals: 3.0 gives "3", while 2.5 gives "2.50".
                if (Convert.ToInt32(val) != val)
                {
                    this.txt.UpdateText(val.ToString("0.00"));
                }
                else
                {
                    this.txt.UpdateText(Convert.ToInt32(val).ToString());
                }
                return true;
            }
            return false;
        }
    }
}
