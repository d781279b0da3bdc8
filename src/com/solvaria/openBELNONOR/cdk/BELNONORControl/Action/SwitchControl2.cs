/*
 * Declares a changeover switch action control. As its descriptions state, Pin3 is joined to Pin1
 * while the expression is false and to Pin2 while it is true. The four properties come from
 * name/description pairs via the inherited createProperties.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SwitchControl2 : ActionControl
    {
        public const string PTY_PIN1 = "Pin1";
        public const string PTY_PIN2 = "Pin2";
        public const string PTY_PIN3 = "Pin3";
        public const string PTY_EXPRESSION = "Expression";

        /// <summary>
        /// Passes "Switch2" to the ActionControl constructor.
        /// </summary>
        public SwitchControl2() : base("Switch2")
        {
        }

        public override void initialise()
        {
            string[] propertyValues = new string[] {
                    PTY_PIN1, "Pin1 to connect",
                    PTY_PIN2, "Pin2 to connection",
                    PTY_PIN3, "Pin3 to connection",
                    PTY_EXPRESSION, "Pin1 is contacted with Pin3 when false (expression) and Pin2 is contacted with Pin3 when true"
                };
            createProperties(propertyValues);
        }
    }
}
