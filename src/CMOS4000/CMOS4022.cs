using com.solvaria.interfaces;
namespace CMOS4000
{
	/// <summary>
	/// Divide-by-8 counter with one-hot outputs O0..O7 plus a carry output that is high for counts
	/// 0 to 3.
	/// </summary>
	public class CMOS4022 : CMOS4K
	{
		public CMOS4022(IVBBApp solutionInfo):base(solutionInfo,"4022")
		{
		}
		
		public override int PinCount
		{
			get{return 16;}
		}
		
		private const int CMOS4022_CP1 = 13;	// Clock pulse 1
		private const int CMOS4022_CP0 = 14;	// Clock pulse 0
		private const int CMOS4022_MR = 15;	// Master Reset

		#region Outputs
		private const int CMOS4022_O0 = 2;	// Output 0
		private const int CMOS4022_O1 = 1;	// Output 1
		private const int CMOS4022_O2 = 3;	// Output 2
		private const int CMOS4022_O3 = 7;	// Output 3
		private const int CMOS4022_O4 = 11;	// Output 4
		private const int CMOS4022_O5 = 4;	// Output 5
		private const int CMOS4022_O6 = 5;	// Output 6
		private const int CMOS4022_O7 = 10;	// Output 7
		private const int CMOS4022_O4to7 = 12;	// Output 4 to 7
		#endregion

		internal IOpenBELNONORVoltage CP1;      // Clock Pulse 1
		internal IOpenBELNONORVoltage CP0;       //Clock Pulse 0
		internal IOpenBELNONORVoltage MR;        // Master Reset
		internal IOpenBELNONORVoltage O0, O1, O2, O3, O4, O5, O6, O7, O4to7; //Output pin
		internal bool isWired; //{CP1, CP0, MR} != null
		/// <summary>
		/// One-hot count: exactly one of bits 0..7 is set, and 0x01 means count 0.
		/// </summary>
		internal int shiftValue = 0x01;	// Shift Counter

		public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Get the pins
			CP1 = portInterface.getPin (CMOS4022_CP1);
			CP0 = portInterface.getPin (CMOS4022_CP0);
			MR = portInterface.getPin (CMOS4022_MR);
			O0 = portInterface.getPin (CMOS4022_O0);
			O1 = portInterface.getPin (CMOS4022_O1);
			O2 = portInterface.getPin (CMOS4022_O2);
			O3 = portInterface.getPin (CMOS4022_O3);
			O4 = portInterface.getPin (CMOS4022_O4);
			O5 = portInterface.getPin (CMOS4022_O5);
			O6 = portInterface.getPin (CMOS4022_O6);
			O7 = portInterface.getPin (CMOS4022_O7);
			O4to7 = portInterface.getPin (CMOS4022_O4to7);

			// Register inputs
			this.registerInputs(new IOpenBELNONORVoltage[]{CP1, CP0, MR});
			// Register Outputs at 0.0V on error 
			this.registerOutputs(new IOpenBELNONORVoltage[] { O0, O1, O2, O3, O4, O5, O6, O7, O4to7 }, 0.0);

			// Determine if required connections exist
			isWired = CP1 != null && CP0 != null && MR != null;
		}

		public override void sweepPins(double elapsedTime)
		{
			if (isWired)
			{
				if (MR.isHigh ())
				{
					// Reset returns to count 0 and drives O0 high while doing so; the outputs
					// follow the count again once MR goes low.
					shiftValue = 0x01;
					// Update Outputs
					if (O0 != null)
					{
						O0.setHigh ();
					}
					if (O1 != null)
					{
						O1.setLow ();
					}
					if (O2 != null)
					{
						O2.setLow ();
					}
					if (O3 != null)
					{
						O3.setLow ();
					}					
					if (O4 != null)
					{
						O4.setLow ();
					}
					if (O5 != null)
					{
						O5.setLow ();
					}
					if (O6 != null)
					{
						O6.setLow ();
					}
					if (O7 != null)
					{
						O7.setLow ();
					}
					if (O4to7 != null)
					{
						O4to7.setHigh ();
					}
				}
				else
				{
					// Increment counter on rising edge of CP0 AND CP1 low -OR- falling edge of CP1 and CP0 high
					if ((CP0.RisingEdge && CP1.isLow ()) || (CP1.FallingEdge && CP0.isHigh ()))
					{
						shiftValue = shiftValue << 1;
						// Shifting past bit 7 gives MASK_BIT_8 and wraps the count back to 0x01,
						// so eight advances make one full cycle.
						if (shiftValue == MASK_BIT_8)
						{
							shiftValue = 0x01;
						}
					}
					
					// Update Outputs
					if (O0 != null)
					{
						O0.BooleanVoltage = (shiftValue & 0x01) != 0;
					}
					if (O1 != null)
					{
						O1.BooleanVoltage = (shiftValue & 0x02) != 0;
					}
					if (O2 != null)
					{
						O2.BooleanVoltage = (shiftValue & 0x04) != 0;
					}
					if (O3 != null)
					{
						O3.BooleanVoltage = (shiftValue & 0x08) != 0;
					}
					if (O4 != null)
					{
						O4.BooleanVoltage = (shiftValue & 0x10) != 0;
					}
					if (O5 != null)
					{
						O5.BooleanVoltage = (shiftValue & 0x20) != 0;
					}
					if (O6 != null)
					{
						O6.BooleanVoltage = (shiftValue & 0x40) != 0;
					}
					if (O7 != null)
					{
						O7.BooleanVoltage = (shiftValue & 0x80) != 0;
					}
					if (O4to7 != null)
					{
						// The carry output is high while the count is 0 to 3 (bits 0x0F) and low
						// for counts 4 to 7.
						O4to7.BooleanVoltage = (shiftValue & 0x0F) != 0;
					}
				}
			}
		}
	}
}
