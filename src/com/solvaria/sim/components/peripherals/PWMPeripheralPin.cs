/*
 * Drives a PWM object for analog-write-style duty output at a fixed 490 and for 50% square-wave
 * tones. pwmFrequency and pwmDuty cache the last settings so the PWM is reprogrammed only on
 * change. stop resets that cache.
 */
using System;

using com.lornedex.apt;

using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.peripherals
{
	[ComVisible(true)]
    public class PWMPeripheralPin
    {
        internal int pwmFrequency, pwmDuty;
        internal PWM thePWM;

        public PWMPeripheralPin(PWM pwm)
        {
            thePWM = pwm;
        }

        internal bool running = false;

        public virtual void start()
        {
            if (!running)
            {
                // running is set before the PWM is started and any exception is swallowed, so a
                // failed start still counts as running and is not retried until stop.
                running = true;
                try
                {
                    thePWM.start();
                }
                catch (Exception)
                {
                }
            }
        }

        public virtual void stop()
        {
            if (running)
            {
                // Setting both caches to -1 forces the next duty or tone call to reprogram the
                // PWM.
                pwmDuty = pwmFrequency = -1;
                thePWM.stop();
                running = false;
            }
        }

		public int Duty
		{
			// Returns the PWM's scaled duty, not the 0–255 value passed to duty.
			get { return thePWM.Duty; }
		}

		public virtual void duty(int duty)
		{
			
			start();
			if (pwmFrequency != 490)
			{
				thePWM.Frequency = 490;
				pwmFrequency = 490;
			}
			if (pwmDuty != duty)
			{
				// Maps 0–255 onto the PWM's range with integer division, e.g. DutyRange 1000 and
				// duty 128 gives 128000 / 255 = 501.
				thePWM.Duty = thePWM.DutyRange * duty / 255;
				pwmDuty = duty;
			}
		}

		public virtual void tone(int frequency)
		{
			start();
			if (pwmFrequency != frequency)
			{
				thePWM.Frequency = frequency;
				thePWM.Duty = thePWM.DutyRange / 2;
				// Clearing the duty cache makes a later duty call reapply its value after a tone.
				pwmDuty = -1;
				pwmFrequency = frequency;
			}
		}
    }
}
