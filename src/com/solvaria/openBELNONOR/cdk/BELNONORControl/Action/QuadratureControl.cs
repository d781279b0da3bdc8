/*
 * Declares a quadrature action control with two output pins, a direction, a speed and a maximum
 * pulse rate as properties, created in that order by the inherited createProperties.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class QuadratureControl : ActionControl
    {
        public const string PTY_PINQ1 = "PinQ1";
        public const string PTY_PINQ2 = "PinQ2";
        public const string PTY_DIRECTION = "Direction";
        public const string PTY_SPEED = "Speed";
        public const string PTY_MAX = "Max";

        /// <summary>
        /// Passes "Quadrature" to the ActionControl constructor.
        /// </summary>
        public QuadratureControl() : base("Quadrature")
        {
        }

        public override void initialise()
        {
            // Five name/description pairs; keep entries paired so each description lands on its
            // own property.
            string[] propertyValues = new string[] {
                    PTY_PINQ1, "The output pin of Quadrature 1",
                    PTY_PINQ2, "The output pin of Quadrature 2",
                     PTY_DIRECTION, "The direction encoded",
                     PTY_SPEED, "The speed to encode",
                     PTY_MAX, "The maximum number of pulses per second"
                };
            createProperties(propertyValues);
        }
    }
}
