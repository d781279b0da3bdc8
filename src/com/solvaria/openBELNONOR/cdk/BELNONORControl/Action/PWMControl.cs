/*
 * Declares a PWM action control whose properties are an output pin plus frequency, duty and
 * amplitude expressions, created in that order from name/description pairs by the inherited
 * createProperties.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PWMControl : ActionControl
    {
        public const string PTY_PIN = "Pin";
        public const string PTY_FREQUENCY = "Frequency";
        public const string PTY_DUTY = "Duty";
        public const string PTY_AMPLITUDE = "Amplitude";

        public PWMControl() : base("PWM")
        {
        }

        public override void initialise()
        {
            // Entries alternate property name and description, so they must stay paired or each
            // description lands on the wrong property.
            string[] propertyValues = new string[] {
                    PTY_PIN, "The output pin",
                     PTY_FREQUENCY, "The frequency of the PWM signal (expression)",
                     PTY_DUTY, "The duty of the PWM signal (expression)",
                     PTY_AMPLITUDE, "The amplitude of the PWM signal (expression)"
                };
            createProperties(propertyValues);
        }
    }
}
