/*
 * Drives a servo as a PWM pin with a fixed 20 ms period, mapping Duty 0–255 to a 1–2 ms pulse,
 * while -1 switches power off.
 */
using System;
using System.Linq;
using com.solvaria.interfaces;

namespace BELNONOR.Core
{
    public class ServoPin : PWMPin
    {
        public ServoPin(IOpenBELNONORVoltage v)
            : base(v)
        {
            durationPeriod = 0.020; // sec
        }

        #region Properties

        public override int Duty
        {
            get
            {
                return duty_;
            }
            set
            {
                // The -1 path leaves duty_ and dutyPeriod unchanged, so the previous pulse width
                // is kept while powered off.
                if (value == -1)
                {
                    powerOff = true;
                    return;
                }
                else
                {
                    powerOff = false;
                }
                // duty_ keeps the raw value, but the pulse width uses it clamped to 0–255; for
                // example 128 gives (1 + 128/255) * 0.001 ≈ 0.0015 s.
                duty_ = value;
                value = Math.Max(value, 0);
                value = Math.Min(value, 255);
                dutyPeriod = (1 + value / 255.0) * 0.001; // msec
            }
        }
        #endregion
    }
}
