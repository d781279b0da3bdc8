/*
 * Declares a switch action control with a name, two pins and an expression that connects the pins
 * while true, created in that order by the inherited createProperties.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SwitchControl : ActionControl
    {
        public const string PTY_NAME = "Name";
        public const string PTY_PIN1 = "Pin1";
        public const string PTY_PIN2 = "Pin2";
        public const string PTY_EXPRESSION = "Expression";

        /// <summary>
        /// Passes "Switch" to the ActionControl constructor.
        /// </summary>
        public SwitchControl() : base("Switch")
        {
        }

        public override void initialise()
        {
            string[] propertyValues = new string[] {
                    PTY_NAME, "Name of control",
                    PTY_PIN1, "Pin1 to connect",
                    PTY_PIN2, "Pin2 to connection",
                    PTY_EXPRESSION, "Pin1 is contacted with Pin2 when true (expression)"
                };
            createProperties(propertyValues);
        }
    }
}
