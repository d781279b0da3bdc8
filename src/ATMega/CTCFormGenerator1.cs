/*
 * Advances timer 1 by one step in clear-on-match mode and updates its two output pins. Each Tick
 * takes over the buffered compare values, picks top from ICR1 or OCR1A, counts up or wraps to
 * zero, then applies forced and match-driven output changes. All state lives in the caller's ref
 * variables.
 */
namespace ATMega
{
	using System;

	using garvalin;

	internal class CTCFormGenerator1: WaveFormGenerator1
	{

		public enum CompareOutputMode 
		{DISCONNECTED=0, TOGGLE=1, CLEAR=2, SET=3};

		public override void Tick (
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
			//Double buffered registers
			OCR1A = OCR1A_DB;
			OCR1B = OCR1B_DB;

			// top is chosen after the copy, so when OCR1A is the source, a value written this tick
			// already sets top.
			ushort top;
			//Where to reset
			bool icr1 = BitField.Get(TCCR1B, 4); //WGM13
			if(icr1)
			{
				top = ICR1;
			}
			else
			{
				top = OCR1A;
			}

			//Reset? or Tick
			if(TCNT == top)
			{
				// Wrapping happens one tick after the count reaches top, so the period is top+1
				// ticks: with top=3 the count runs 0,1,2,3,0 and TOV1 is set on the 3 to 0 step.
				TCNT = 0;
				BitField.Set(ref TIFR1, 0); //TOV1
			}
			else
			{
				TCNT++;
				//Did ICR1 match ouccur?
				if(TCNT == top && icr1)
				{
					BitField.Set(ref TIFR1, 5); //ICF1
				}
			}

			//Inline change
			OC1AChanged = OC1BChanged = false;
			CompareOutputMode com;
			// A force bit applies the compare action once, whatever the count, and is then cleared
			// so it acts on one tick only.
			if(BitField.Get(TCCR1C, TimerClock1.FOC1A))
			{
				com = (CompareOutputMode)GetCompareOutPutMatchA(TCCR1A);
				switch(com)
				{
					case CompareOutputMode.DISCONNECTED:
						break;
					case CompareOutputMode.TOGGLE:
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
					case CompareOutputMode.CLEAR:
						OC1A = PowerLevel.LOW;
						OC1AChanged = true;
						break;
					case CompareOutputMode.SET:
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
					case CompareOutputMode.DISCONNECTED:
						break;
					case CompareOutputMode.TOGGLE:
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
					case CompareOutputMode.CLEAR:
						OC1B = PowerLevel.LOW;
						OC1BChanged = true;
						break;
					case CompareOutputMode.SET:
						OC1B = PowerLevel.HIGH;
						OC1BChanged = true;
						break;
				}
				BitField.Clear(ref TCCR1C, TimerClock1.FOC1B);
			}

			/*CompOutMd*/
			if(TCNT == top)
			{
				// Fires on the tick the count reaches top, after any forced change. Only channel A
				// reacts here, so OC1B changes only through FOC1B.
				com = (CompareOutputMode)GetCompareOutPutMatchA(TCCR1A);
				switch(com)
				{
					case CompareOutputMode.DISCONNECTED: //0
						break;
					case CompareOutputMode.TOGGLE:
						if(OC1A == PowerLevel.HIGH)
						{
							OC1A = PowerLevel.LOW;
						}
						else if (OC1A == PowerLevel.LOW)
						{
							OC1A = PowerLevel.HIGH;
						}
						OC1AChanged = true;
						return;
					case CompareOutputMode.CLEAR:
						OC1A = PowerLevel.LOW;
						OC1AChanged = true;
						return;
					case CompareOutputMode.SET:
						OC1A = PowerLevel.HIGH;
						OC1AChanged = true;
						break;
				}
			}
		}
	}
}
