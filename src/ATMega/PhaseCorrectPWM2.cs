/*
 * Steps timer 2 by one count in phase-correct PWM mode, where the counter runs up to TOP and back
 * down to zero. The direction field persists between calls. It decides both the next count and
 * which way a compare match drives OC2A and OC2B. The compare buffers are loaded at TOP, matches
 * are checked against the new count, and TOV2 is set when the count reaches zero.
 */
using garvalin;
using ATMega;

namespace ATMega
{
	internal class PhaseCorrectPWM2 : WaveFormGenerator2
	{

		public enum CompareOutputMode
		{
			DISCONNECTED = 0,
			TOGGLE = 1,
			CLEAR = 2,
			SET = 3
		}

		private enum Direction
		{
			UP = 0,
			DOWN = 1
        }

		private bool useRegister;

		/// <summary>
		/// Holds the last counting direction; it starts as UP because UP is 0, and it changes only
		/// at TOP or at zero.
		/// </summary>
		private Direction direction;
		//------------------------------------------------
		public PhaseCorrectPWM2(bool useRegister):base()
		{
			this.useRegister = useRegister;
		}

		public override void Tick(byte TCCR2A, ref byte TCCR2B, ref byte TCNT2,
			byte OCR2A_DB, byte OCR2B_DB, ref byte OCR2A, ref byte OCR2B,
			ref byte TIFR2, ref PowerLevel OC2A, out bool OC2AChanged,
			ref PowerLevel OC2B, out bool OC2BChanged)
		{
			byte TOP;
			if (useRegister)
				TOP = OCR2A;
			else
				TOP = 255;
			if (TCNT2 == TOP)
			{
				direction = Direction.DOWN;
				// With a TOP of 0 the counter stays at 0 instead of wrapping the byte to 255.
				if (TCNT2 > 0)
					TCNT2--;
				// Loading at TOP means that when useRegister takes TOP from OCR2A, TOP itself
				// changes only at this turning point.
				OCR2A = OCR2A_DB;
				OCR2B = OCR2B_DB;
			}
			else if (TCNT2 == 0)
			{
				direction = Direction.UP;
				TCNT2++;
			}
			else
			{
				// Example with TOP 255: the count goes 0, 1, ..., 255, 254, ..., 1, 0, so a full
				// cycle is 510 calls.
				if (direction == Direction.UP)
					TCNT2++;
				else
					TCNT2--;
			}
			OC2AChanged = OC2BChanged = false;
			CompareOutputMode compareMode;
			if (TCNT2 == OCR2A)
			{
				compareMode = (CompareOutputMode)WaveFormGenerator2.GetCompareOutPutMatchA(TCCR2A);
				switch (compareMode)
				{
					case CompareOutputMode.TOGGLE:
						{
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
							// A match while counting up clears and a match while counting down
							// sets, so in CLEAR mode the pin is HIGH around zero and LOW around
							// TOP; SET gives the inverse.
							if (direction == Direction.UP)
								OC2A = PowerLevel.LOW;
							else
								OC2A = PowerLevel.HIGH;
							OC2AChanged = true;
							break;
						}
					case CompareOutputMode.SET:
						{
							if (direction == Direction.UP)
								OC2A = PowerLevel.HIGH;
							else
								OC2A = PowerLevel.LOW;
							OC2AChanged = true;
							break;
						}
				}
			}
			if (TCNT2 == OCR2B)
			{
				compareMode = (CompareOutputMode)WaveFormGenerator2.GetCompareOutPutMatchB(TCCR2A);
				switch (compareMode)
				{
					case CompareOutputMode.CLEAR:
						{
							if (direction == Direction.UP)
								OC2B = PowerLevel.LOW;
							else
								OC2B = PowerLevel.HIGH;
							OC2BChanged = true;
							break;
						}
					case CompareOutputMode.SET:
						{
							if (direction == Direction.UP)
								OC2B = PowerLevel.HIGH;
							else
								OC2B = PowerLevel.LOW;
							OC2BChanged = true;
							break;
						}
				}
			}
			//interrupt update happens at bottom
			if (TCNT2 == 0)
			{
                // Zero is a turning point like TOP, so this flag is set once per up-down cycle.
                BitField.Set(ref TIFR2, TimerClock2.TOV2);
			}
		}
	}
}
