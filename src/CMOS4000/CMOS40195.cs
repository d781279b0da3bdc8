using com.solvaria.interfaces;
namespace CMOS4000
{
	/// <summary>
	/// Four-bit shift register with J/K serial input, parallel entry and an inverted copy of bit 3.
	/// </summary>
	public class CMOS40195 : CMOS4K
	{
		public CMOS40195(IVBBApp solutionInfo):base(solutionInfo,"40195")
		{
		}
		
		public override int PinCount
		{
			get{return 16;}
		}
		
		private const int CMOS40195_MR = 1;			// Master Reset
		private const int CMOS40195_CP = 10;	// Clock pulse
		private const int CMOS40195_K = 3;		// Digital Input K
		private const int CMOS40195_J = 2;		// Digital Input J
		private const int CMOS40195_PE = 9;	// Parallel entry

		#region Parallel inputs
		private const int CMOS40195_P0 = 4;	// Parallel data input pin 0
		private const int CMOS40195_P1 = 5;	// Parallel data input pin 1
		private const int CMOS40195_P2 = 6;	// Parallel data input pin 2
		private const int CMOS40195_P3 = 7;	// Parallel data input pin 3
		#endregion
		
		#region Outputs
		private const int CMOS40195_O0 = 15;
		private const int CMOS40195_O1 = 14;
		private const int CMOS40195_O2 = 13;
		private const int CMOS40195_O3 = 12;
		private const int CMOS40195_O3N = 11;
		#endregion

		internal IOpenBELNONORVoltage MR; // Master Reset
		internal IOpenBELNONORVoltage CP; // Clock pulse
		internal IOpenBELNONORVoltage K; // Digital Input K
		internal IOpenBELNONORVoltage J; // Digital Input J
		internal IOpenBELNONORVoltage PE; // Parallel entry
		internal IOpenBELNONORVoltage P0; // Parallel input pin 0
		internal IOpenBELNONORVoltage P1; // Parallel input pin 1
		internal IOpenBELNONORVoltage P2; // Parallel input pin 2
		internal IOpenBELNONORVoltage P3; // Parallel input pin 3
		internal IOpenBELNONORVoltage O0; // Output pin 0
		internal IOpenBELNONORVoltage O1; // Output pin 1
		internal IOpenBELNONORVoltage O2; // Output pin 2
		internal IOpenBELNONORVoltage O3; // Output pin 3
		internal IOpenBELNONORVoltage O3N; // Negative output pin 3
		internal bool isWired;
		internal int shiftValue;
		
		public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// get pins
			MR = portInterface.getPin (CMOS40195_MR);
			CP = portInterface.getPin (CMOS40195_CP);
			K = portInterface.getPin (CMOS40195_K);
			J = portInterface.getPin (CMOS40195_J);
			PE = portInterface.getPin (CMOS40195_PE);
			P0 = portInterface.getPin (CMOS40195_P0);
			P1 = portInterface.getPin (CMOS40195_P1);
			P2 = portInterface.getPin (CMOS40195_P2);
			P3 = portInterface.getPin (CMOS40195_P3);
			O0 = portInterface.getPin (CMOS40195_O0);
			O1 = portInterface.getPin (CMOS40195_O1);
			O2 = portInterface.getPin (CMOS40195_O2);
			O3 = portInterface.getPin (CMOS40195_O3);
			O3N = portInterface.getPin (CMOS40195_O3N);
			
			// Register inputs
			this.registerInputs(new IOpenBELNONORVoltage[]{MR, CP, K, J, PE, P0, P1, P2, P3});

			// Outputs on error 0.0V
			this.registerOutputs(new IOpenBELNONORVoltage[]{O0, O1, O2, O3, O3N}, 0.0);

			// Determine if chip is wired
			isWired = !this.AnyNull (new IOpenBELNONORVoltage[]{MR, CP, K, J, PE, P0, P1, P2, P3});
		}

		public override void sweepPins(double elapsedTime)
		{
			// Check that the minimum connections are met
			if (isWired)
			{
				// Reset here is active low and overrides the clock.
				if (!MR.isHigh ())
				{
					shiftValue = 0;
				}
				else if (CP.RisingEdge)
				{
					if (PE.isHigh ())
					{
						shiftValue = readRegisterBigEndian (new IOpenBELNONORVoltage[]{P3, P2, P1, P0});
					}
					else
					{
						// The shifted value is never masked, so bits above bit 3 build up; outputs
						// read only the low four bits, which hide them.
						shiftValue <<= 1;
						// After the shift, bit 1 holds the previous bit 0: J=1,K=1 enters 1;
						// J=0,K=0 enters 0; J=1,K=0 enters the inverse of that bit; J=0,K=1
						// repeats it.
						if (J.isHigh ())
						{
							if (K.isHigh ())
							{
								shiftValue += 1;
							}
							else if ((shiftValue & 0x02) == 0)
							{
								shiftValue += 1;
							}
						}
						else
						{
							if (K.isHigh ())
							{
								if ((shiftValue & 0x02) != 0)
								{
									shiftValue += 1;
								}
							}
						}
					}
				}
				// Update outputs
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
				if (O3N != null)
				{
					// O3N is always the inverse of O3 whenever both are driven.
					O3N.BooleanVoltage = (shiftValue & 0x08) == 0;
				}
			}
		}
	}
}
