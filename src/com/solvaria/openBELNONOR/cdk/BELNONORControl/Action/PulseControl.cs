/*
 * Declares a pulse action control whose properties are the output pin, a trigger expression, a
 * delay, minimum and maximum pulse durations and a duration expression. The inherited
 * createProperties creates them in that order from name/description pairs.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PulseControl : ActionControl
        {

        public const string PTY_PIN = "Pin";
        public const string PTY_TRIGGER = "Trigger";
        public const string PTY_DELAY = "Delay";
        public const string PTY_MIN = "Min";
        public const string PTY_MAX = "Max";
        public const string PTY_DURATION = "Duration";

        /// <summary>
        /// Passes "Pulse" to the ActionControl constructor.
        /// </summary>
        public PulseControl() : base("Pulse")
        {
            }

        public override void initialise()
        {
            // Six pairs, twelve entries; each constant is passed to createProperty as the property
            // name.
            string[] propertyValues = new string[] {
                    PTY_PIN, "The output pin",
                    PTY_TRIGGER, "The start condition of the pulse generation (expression)",
                    PTY_DELAY, "The delay period before the generation of the pulse",
                    PTY_MIN, "The minimum duration of the generated pulse",
                    PTY_MAX, "The maximum duraction of the generated pulse",
                    PTY_DURATION, "The duration of the pulse (expression)"
                };
            createProperties(propertyValues);
        }
        }
}
