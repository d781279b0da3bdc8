/*
 * Advances timer 1 by one step in normal mode, as a free-running 16-bit count. Each Tick
 * increments the count, takes over buffered compare values and flags overflow on the wrap to zero.
 * It then applies any forced compare actions and after them the regular compare matches on both
 * channels, reporting pin changes through the two out flags.
 */
namespace ATMega
{
	using garvalin;

	internal class NormalFormGenerator1: WaveFormGenerator1
	{
		public enum CompareOutputMode
		{ DISCONNECTED = 0, TOGGLE = 1, CLEAR = 2, SET = 3 }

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
			// new 3.17.rev8205h
			TCNT++;
			//inline double buffering
			OCR1A = OCR1A_DB;
			// Buffered compare values are taken over on every tick, so a newly written value is
			// used at once by the matches below.
			OCR1B = OCR1B_DB;

			//TOV Flag

			if (TCNT == 0)
			{
				// The ushort increment wraps 0xFFFF to 0 in the default unchecked context, so TOV1
				// is set once every 65536 ticks.
				BitField.Set(ref TIFR1, 0); //TOV1
			}

			//Compare octputs inline changes
			OC1AChanged = OC1BChanged = false;
			CompareOutputMode com;

			// Forced actions run before the matches and clear their bit, so each force write acts
			// once. A forced TOGGLE on a matching tick flips the pin twice, back to its old level,
			// while OC1AChanged stays true.
			if(BitField.Get(TCCR1C, TimerClock1.FOC1A))
			{
				com = (CompareOutputMode)GetCompareOutPutMatchA(TCCR1A);
				switch(com)
				{
					case (CompareOutputMode.DISCONNECTED):
						break;
					case (CompareOutputMode.TOGGLE):
						// A level that is neither LOW nor HIGH is left alone and not reported
						// here, whereas the match path below reports it as changed.
						if(OC1A ==  PowerLevel.LOW)
						{
							OC1AChanged = true;
							OC1A = PowerLevel.HIGH;
						}
						else if (OC1A == PowerLevel.HIGH)
						{
							OC1AChanged = true;
							OC1A = PowerLevel.LOW;
						}
					break;
					case (CompareOutputMode.CLEAR):
						OC1A = PowerLevel.LOW;
						OC1AChanged = true;
						break;
					case (CompareOutputMode.SET):
						OC1A = PowerLevel.HIGH;
						OC1AChanged = true;
						break;
				}
				BitField.Clear(ref TCCR1C, TimerClock1.FOC1A);
			}
			if(BitField.Get(TCCR1C, TimerClock1.FOC1B))
			{
				com = (CompareOutputMode)GetCompareOutPutMatchB(TCCR1A);
				switch(com)
				{
					case (CompareOutputMode.DISCONNECTED):
						break;
					case (CompareOutputMode.TOGGLE):
						if(OC1B ==  PowerLevel.LOW)
						{
							OC1BChanged = true;
							OC1B = PowerLevel.HIGH;
						}
						else if (OC1B == PowerLevel.HIGH)
						{
							OC1BChanged = true;
							OC1B = PowerLevel.LOW;
						}
						break;
					case (CompareOutputMode.CLEAR):
						OC1B = PowerLevel.LOW;
						OC1BChanged = true;
						break;
					case (CompareOutputMode.SET):
						OC1B = PowerLevel.HIGH;
						OC1BChanged = true;
						break;
				}
				BitField.Clear(ref TCCR1C, TimerClock1.FOC1B);
			}

			//Compare Outputs Standard Case
			if (TCNT == OCR1A)
			{
				// Matches use the count after the increment: with OCR1A=0 the action fires on the
				// overflow tick, along with TOV1.
				com = (CompareOutputMode)GetCompareOutPutMatchA(TCCR1A);
				switch(com)
				{
					case(CompareOutputMode.DISCONNECTED):
						break;
					case(CompareOutputMode.TOGGLE):
						if(OC1A == PowerLevel.HIGH)
						{
							OC1A = PowerLevel.LOW;
						}
						else if(OC1A == PowerLevel.LOW)
						{
							OC1A = PowerLevel.HIGH;
						}
						OC1AChanged = true;
						break;
					case(CompareOutputMode.CLEAR):
						OC1A = PowerLevel.LOW;
						OC1AChanged = true;
						break;
					case(CompareOutputMode.SET):
						OC1A = PowerLevel.HIGH;
						OC1AChanged = true;
						break;
					}
			}

			if (TCNT == OCR1B)
			{
				com = (CompareOutputMode)GetCompareOutPutMatchB(TCCR1A);
				switch(com)
				{
					case(CompareOutputMode.DISCONNECTED):
						break;
					case(CompareOutputMode.TOGGLE):
						if(OC1B == PowerLevel.HIGH)
						{
							OC1B = PowerLevel.LOW;
						}
						else if(OC1B == PowerLevel.LOW)
						{
							OC1B = PowerLevel.HIGH;
						}
						OC1BChanged = true;
						break;
					case(CompareOutputMode.CLEAR):
						OC1B = PowerLevel.LOW;
						OC1BChanged = true;
						break;
					case(CompareOutputMode.SET):
						OC1B = PowerLevel.HIGH;
						OC1BChanged = true;
						break;
				}
			}			
		}
	}
}
