/*
 * Advances timer 1 by one step in fast PWM mode and drives both compare outputs. Each Tick takes
 * over buffered compare values at zero, derives max from the waveform mode, and counts up or
 * wraps. It then sets the outputs at zero and at each compare match.
 */
namespace ATMega
{
	using System;
	using garvalin;

	internal class FastPWMFormGenerator1: WaveFormGenerator1
	{
		public enum CompareOutputMode 
		{DISCONNECTED=0, TOGGLE=1, CLEAR=2, SET=3};

		
		public override void Tick(
			byte TCCR1A, 
			byte TCCR1B, 
			ref byte TCCR1C, 
			ref ushort TCNT, 
			ushort ICR1, 
			ushort OCR1A_DB, 
			ushort OCR1B_DB, 
			ref ushort OCR1A, 
			ref ushort OCR1B,
			ref byte TIFR1, 
			ref PowerLevel OC1A, 
			out bool OC1AChanged, 
			ref PowerLevel OC1B, 
			out bool OC1BChanged)
		{
			// Stays 0 for any mode outside the five fast PWM cases, so a count of 0 then wraps on
			// every tick.
			ushort max=0;
			//Double buffered registers are taken over at BOTTOM
			if(TCNT == 0)
			{
				OCR1A = OCR1A_DB;
				OCR1B = OCR1B_DB;
			}

			
			TimerClock1.WGMode mode = TimerClock1.GetWFGMode(TCCR1A, TCCR1B);
			switch(mode)
			{
				case(TimerClock1.WGMode.FAST_PWM_8Bit):
					max = 0xFF;
					// Fixed-width modes cut the compare values to the counter width; for example,
					// 0x1234 becomes 0x34 in 8-bit mode.
					OCR1A &= 0xFF;
					OCR1B &= 0xFF;
					break;

				case(TimerClock1.WGMode.FAST_PWM_9Bit):
					max = 0x1FF;
					OCR1A &= 0x1FF;
					OCR1B &= 0x1FF;
					break;

				case(TimerClock1.WGMode.FAST_PWM_10Bit):
					max = 0x3FF;
					OCR1A &= 0x3FF;
					OCR1B &= 0x3FF;
					break;

				case(TimerClock1.WGMode.FAST_PWM_ICR):
					max = ICR1;
					break;

				case(TimerClock1.WGMode.FAST_PWM_OCR):
					max = OCR1A;
					break;
			}

			//Raise overflow and sync down
			if(TCNT == max)
			{
				TCNT = 0;
				OCR1A = OCR1A_DB;
				OCR1B = OCR1B_DB;

			}
			else
			{
				// TCNT is a ushort, so a count already above max climbs to 65535 and wraps to 0
				// before it can match again.
				TCNT++;
				if(TCNT == max)
				{
					// TOV1 is raised as the count reaches max, one tick before the wrap to 0.
					BitField.Set(ref TIFR1, 0); //TOV1
					if(TimerClock1.GetWFGMode(TCCR1A, TCCR1B) == TimerClock1.WGMode.FAST_PWM_ICR)
					{
						BitField.Set(ref TIFR1, 5); //ICF1
					}
				}
			}
			
			//Compare outputs
			//Inline change
			OC1AChanged = OC1BChanged = false;

			CompareOutputMode com;
			// At zero, CLEAR drives the pin HIGH and SET drives it LOW. Example: in 8-bit mode
			// with OCR1A=0x40 and CLEAR, the pin is HIGH for counts 0 to 0x3F and LOW from 0x40 to
			// 0xFF, which is 64 of 256 ticks.
			if(TCNT == 0)
			{
				com = (CompareOutputMode)GetCompareOutPutMatchA(TCCR1A);
				switch(com)
				{
					case CompareOutputMode.CLEAR:
						OC1A = PowerLevel.HIGH;
						OC1AChanged = true;
						break;
					case CompareOutputMode.SET:
						OC1A = PowerLevel.LOW;
						OC1AChanged = true;
						break;
				}

				com = (CompareOutputMode)GetCompareOutPutMatchB(TCCR1A);
				switch(com)
				{
					case CompareOutputMode.CLEAR:
						OC1B = PowerLevel.HIGH;
						OC1BChanged = true;
						break;
					case CompareOutputMode.SET:
						OC1B = PowerLevel.LOW;
						OC1BChanged = true;
						break;

				}
			}

			//OC1A
			if(TCNT == OCR1A)
			{
				// This is checked after the zero step, so with OCR1A=0 and CLEAR the pin ends LOW
				// in the same tick.
				com = (CompareOutputMode)GetCompareOutPutMatchA(TCCR1A);
				switch(com)
				{
					case CompareOutputMode.TOGGLE:
						// TOGGLE acts only when ICR1 or OCR1A defines max; in the fixed-width
						// modes the pin stays as it is.
						if(((TimerClock1.GetWFGMode(TCCR1A, TCCR1B) == TimerClock1.WGMode.FAST_PWM_ICR) || (TimerClock1.GetWFGMode(TCCR1A, TCCR1B) == TimerClock1.WGMode.FAST_PWM_OCR)))
						{
							if(OC1A == PowerLevel.HIGH)
							{
								OC1A = PowerLevel.LOW;
							}
							else if (OC1A == PowerLevel.LOW)
							{
								OC1A = PowerLevel.HIGH;
							}
							OC1AChanged = true;
						}
						break;
					case CompareOutputMode.CLEAR:
						OC1A = PowerLevel.LOW;
						OC1AChanged = true;
						break;
					case CompareOutputMode.SET:
						OC1A = PowerLevel.HIGH;
						OC1AChanged = true;
						break;
				}
			}
			if(TCNT == OCR1B)
			{
				com = (CompareOutputMode)GetCompareOutPutMatchB(TCCR1A);
				switch(com)
				{
					case CompareOutputMode.CLEAR:
						OC1B = PowerLevel.LOW;
						OC1BChanged = true;
						break;
					case CompareOutputMode.SET:
						OC1B = PowerLevel.HIGH;
						OC1BChanged = true;
						break;
				}
			}
		}
	}
}
