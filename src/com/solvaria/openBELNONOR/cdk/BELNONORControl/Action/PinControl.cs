/*
 * Declares a pin action control with two properties: the output pin and the expression that drives
 * it HIGH or LOW. Both are built from name/description pairs by the inherited createProperties.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PinControl : ActionControl
    {
        public const string PTY_PIN1 = "Pin";
        public const string PTY_EXPRESSION = "Expression";

        /// <summary>
        /// Passes "Pin" to the ActionControl constructor.
        /// </summary>
        public PinControl() : base("Pin")
        {
        }

        public override void initialise()
        {
            string[] propertyValues = new string[] {
                    PTY_PIN1, "Pin to connect as output",
                    PTY_EXPRESSION, "Pin is HIGH when Expression is true else is LOW (expression)"
                };
            createProperties(propertyValues);
        }
    }
}
