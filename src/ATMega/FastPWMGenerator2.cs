/*
 * Steps timer 2 by one count in fast PWM mode and sets the two compare output levels. Each call
 * first reloads OCR2A and OCR2B from their double buffers when the count is zero. It then advances
 * TCNT2, wrapping to zero after TOP. After that it applies the bottom actions, the compare-match
 * actions and the TOV2 flag, in that order. OC2AChanged and OC2BChanged report whether each output
 * was written.
 */
using garvalin;
using ATMega;

namespace ATMega
{
	internal class FastPWMGenerator2 : WaveFormGenerator2
	{
		public enum CompareOutputMode
		{
			DISCONNECTED = 0,
			TOGGLE = 1,
			CLEAR = 2,
			SET = 3
		}

		/// <summary>
		/// When true, TOP is the live OCR2A value and the TOGGLE action on channel A is allowed;
		/// when false, TOP is fixed at 255.
		/// </summary>
		private bool useRegister;
		public FastPWMGenerator2(bool useRegister): base()
		{
			this.useRegister = useRegister;
		}

		public override void Tick(byte TCCR2A, ref byte TCCR2B, ref byte TCNT2,
			byte OCR2A_DB, byte OCR2B_DB, ref byte OCR2A, ref byte OCR2B,
			ref byte TIFR2, ref PowerLevel OC2A, out bool OC2AChanged,
			ref PowerLevel OC2B, out bool OC2BChanged)
		{
			// The buffers are copied while TCNT2 is still zero, before the increment, so the new
			// compare values govern the period that starts here.
			if (TCNT2 == 0)
			{
				OCR2A = OCR2A_DB;
				OCR2B = OCR2B_DB;
			}
			byte TOP;
			if (useRegister)
				TOP = OCR2A;
			else
				TOP = 255;
			// Example with TOP 255: a call at 255 wraps to 0, so one period spans 256 calls; with
			// useRegister and OCR2A at 99 it spans 100 calls.
			if (TCNT2 == TOP)
				TCNT2 = 0;
			else
				TCNT2++;
			OC2AChanged = OC2BChanged = false;
			CompareOutputMode compareMode;
			//for fast pwm modes the outputs are reset when
			//TCNT2 reaches bottom level
			if (TCNT2 == 0)
			{
				// At bottom, CLEAR drives the pin HIGH and SET drives it LOW, the opposite of the
				// match actions below, so the pin keeps that level from bottom until the match.
				compareMode = (CompareOutputMode)WaveFormGenerator2.GetCompareOutPutMatchA(TCCR2A);
				switch (compareMode)
				{
					case CompareOutputMode.CLEAR:
						{
							OC2A = PowerLevel.HIGH;
							OC2AChanged = true;
							break;
						}
					case CompareOutputMode.SET:
						{
							OC2A = PowerLevel.LOW;
							OC2AChanged = true;
							break;
						}
				}
				compareMode = (CompareOutputMode)WaveFormGenerator2.GetCompareOutPutMatchB(TCCR2A);
				switch (compareMode)
				{
					case CompareOutputMode.CLEAR:
						{
							OC2B = PowerLevel.HIGH;
							OC2BChanged = true;
							break;
						}
					case CompareOutputMode.SET:
						{
							OC2B = PowerLevel.LOW;
							OC2BChanged = true;
							break;
						}
				}
			}
			// This runs after the bottom block, so an OCR2A of 0 overrides the bottom action in
			// the same call; with CLEAR, for example, the pin ends up LOW.
			if (TCNT2 == OCR2A)
			{
				compareMode = (CompareOutputMode)WaveFormGenerator2.GetCompareOutPutMatchA(TCCR2A);
				switch (compareMode)
				{
					case CompareOutputMode.TOGGLE:
						{
							//COM20 is defined as only working in non-PWM modes
							//In the data sheet COM20 in fast pwm mode is
							//Reserved Do not use
							//so we only do toggle mode if register is used.
							if (useRegister)
							{
								if (OC2A == PowerLevel.HIGH)
									OC2A = PowerLevel.LOW;
								else if (OC2A == PowerLevel.LOW)
									OC2A = PowerLevel.HIGH;
								OC2AChanged = true;
							}
							break;
						}
					case CompareOutputMode.CLEAR:
						{
							OC2A = PowerLevel.LOW;
							OC2AChanged = true;
							break;
						}
					case CompareOutputMode.SET:
						{
							OC2A = PowerLevel.HIGH;
							OC2AChanged = true;
							break;
						}
				}
			}
			// Channel B has no TOGGLE case, so a TOGGLE setting for channel B leaves OC2B
			// untouched.
			if (TCNT2 == OCR2B)
			{
				compareMode = (CompareOutputMode)WaveFormGenerator2.GetCompareOutPutMatchB(TCCR2A);
				switch (compareMode)
				{
					case CompareOutputMode.CLEAR:
						{
							OC2B = PowerLevel.LOW;
							OC2BChanged = true;
							break;
						}
					case CompareOutputMode.SET:
						{
							OC2B = PowerLevel.HIGH;
							OC2BChanged = true;
							break;
						}
				}
			}
			//the Interrupt update happens on TOP level
			if (TCNT2 == TOP)
			{
                // TOV2 is set on the call that brings the counter to TOP, one call before it wraps
                // to zero.
                BitField.Set(ref TIFR2, TimerClock2.TOV2);
			}
		}
	}
}
