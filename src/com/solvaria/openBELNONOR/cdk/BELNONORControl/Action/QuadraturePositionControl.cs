/*
 * Declares a quadrature position action control whose properties are two output pins, a target
 * position and the pulse count of the range, built in that order by the inherited
 * createProperties.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class QuadraturePositionControl : ActionControl
    {
        /// <summary>
        /// PinQ1, PinQ2 and Max use the same names as in QuadratureControl.
        /// </summary>
        public const string PTY_PINQ1 = "PinQ1";
        public const string PTY_PINQ2 = "PinQ2";
        public const string PTY_POSITION = "Position";
        public const string PTY_MAX = "Max";

        /// <summary>
        /// Passes "QuadraturePosition" to the ActionControl constructor.
        /// </summary>
        public QuadraturePositionControl() : base("QuadraturePosition")
        {
        }

        public override void initialise()
        {
            string[] propertyValues = new string[] {
                    PTY_PINQ1, "The output pin of Quadrature 1",
                    PTY_PINQ2, "The output pin of Quadrature 2",
                    PTY_POSITION, "The Position to encoded",
                    PTY_MAX, "The maximum number of pulses in the range"
                };
            createProperties(propertyValues);
        }
    }
}
