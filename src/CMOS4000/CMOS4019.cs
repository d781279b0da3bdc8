using com.solvaria.interfaces;
namespace CMOS4000
{
	/// <summary>
	/// Four-bit two-channel selector: SA picks the A inputs, SB picks the B inputs, both high ORs
	/// each A/B pair, neither high drives all outputs low.
	/// </summary>
	public class CMOS4019 : CMOS4K
	{
		public CMOS4019(IVBBApp solutionInfo):base(solutionInfo,"4019")
		{
		}
		
		public override int PinCount
		{
			get{return 16;}
		}
		
		private const int CMOS4019_SA = 9; // Bit Select A
		private const int CMOS4019_SB = 14; // Bit Select B
		#region Inputs
		private const int CMOS4019_A0 = 6;
		private const int CMOS4019_B0 = 7;
		private const int CMOS4019_A1 = 4;
		private const int CMOS4019_B1 = 5;
		private const int CMOS4019_A2 = 2;
		private const int CMOS4019_B2 = 3;
		private const int CMOS4019_A3 = 15;
		private const int CMOS4019_B3 = 1;
		#endregion

		#region Outputs
		private const int CMOS4019_O0 = 10;
		private const int CMOS4019_O1 = 11;
		private const int CMOS4019_O2 = 12;
		private const int CMOS4019_O3 = 13;
		#endregion
		
		internal IOpenBELNONORVoltage SA; // Selection bit 1
		internal IOpenBELNONORVoltage SB; // Selection bit 2
		
		internal IOpenBELNONORVoltage A0; // Input bit 0
		internal IOpenBELNONORVoltage B0; // Input bit 0
		
		internal IOpenBELNONORVoltage A1; // Input bit 1
		internal IOpenBELNONORVoltage B1; // Input bit 1
		
		internal IOpenBELNONORVoltage A2; // Input bit 2
		internal IOpenBELNONORVoltage B2; // Input bit 2
		
		internal IOpenBELNONORVoltage A3; // Input bit 3
		internal IOpenBELNONORVoltage B3; // Input bit 3
		
		internal IOpenBELNONORVoltage O0; // Output bit 0
		
		internal IOpenBELNONORVoltage O1;// Output bit 1
		
		internal IOpenBELNONORVoltage O2;	// Output bit 2
		
		internal IOpenBELNONORVoltage O3;	// Output bit 3
		internal bool isSelectionWired;
		internal bool is0Wired, is1Wired, is2Wired, is3Wired;
		
		public override void DoWirePins( IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			SA = portInterface.getPin (CMOS4019_SA);
			SB = portInterface.getPin (CMOS4019_SB);
			
			// Bit 0 of A, B and output
			A0 = portInterface.getPin (CMOS4019_A0);
			B0 = portInterface.getPin (CMOS4019_B0);
			
			// Bit 1 of A, B and output
			A1 = portInterface.getPin (CMOS4019_A1);
			B1 = portInterface.getPin (CMOS4019_B1);
			
			// Bit 2 of A, B and output
			A2 = portInterface.getPin (CMOS4019_A2);
			B2 = portInterface.getPin (CMOS4019_B2);
			
			// Bit 3 of A, B and output
			A3 = portInterface.getPin (CMOS4019_A3);
			B3 = portInterface.getPin (CMOS4019_B3);
			
			// Output pins
			O0 = portInterface.getPin (CMOS4019_O0);
			O1 = portInterface.getPin (CMOS4019_O1);
			O2 = portInterface.getPin (CMOS4019_O2);
			O3 = portInterface.getPin (CMOS4019_O3);
			
			// Inputs
			this.registerInputs(new IOpenBELNONORVoltage[]{SA, SB,  A0, A1, A2, A3, B0, B1, B2, B3});
			
			// Outputs on error; 0.0 V
			this.registerOutputs (new IOpenBELNONORVoltage[]{O0, O1, O2, O3}, 0.0);

			// Each bit is handled only when its A, B and output pins are all present, so a partly
			// wired bit is skipped instead of dereferencing a null pin.
			is0Wired = !AnyNull (new IOpenBELNONORVoltage[]{A0, B0, O0});
			is1Wired = !AnyNull (new IOpenBELNONORVoltage[]{A1, B1, O1});
			is2Wired = !AnyNull (new IOpenBELNONORVoltage[]{A2, B2, O2});
			is3Wired = !AnyNull (new IOpenBELNONORVoltage[]{A3, B3, O3});
			// Selection needs both lines; without them sweepPins drives nothing and outputs keep
			// whatever they last held.
			isSelectionWired = SA != null && SB != null;
		}
		
		/// <summary>
		/// Evaluated every simulation step; outputs follow the inputs directly, with no clock or
		/// stored state.
		/// </summary>
		public override void sweepPins(double elapsedTime)
		{
			// Check that the minimum connections are met
			if (isSelectionWired)
			{
				// AND if SA high
				if (SA.isHigh ())
				{
					// AND if SB high
					if (SB.isHigh ())
					{
						if (is0Wired)
						{
							// OR Bit 0
							O0.BooleanVoltage = A0.BooleanVoltage || B0.BooleanVoltage;
						}
						if (is1Wired)
						{
							// OR Bit 1
							O1.BooleanVoltage = A1.BooleanVoltage || B1.BooleanVoltage;
						}
						if (is2Wired)
						{
							// OR Bit 2
							O2.BooleanVoltage = A2.BooleanVoltage || B2.BooleanVoltage;
						}
						if (is3Wired)
						{
							// OR Bit 3
							O3.BooleanVoltage = A3.BooleanVoltage || B3.BooleanVoltage;
						}
					}
					else
					{
						if (is0Wired)
						{
							O0.BooleanVoltage = A0.BooleanVoltage;
						}
						if (is1Wired)
						{
							O1.BooleanVoltage = A1.BooleanVoltage;
						}
						if (is2Wired)
						{
							O2.BooleanVoltage = A2.BooleanVoltage;
						}
						if (is3Wired)
						{
							O3.BooleanVoltage = A3.BooleanVoltage;
						}
					}
				}
				else if (SB.isHigh ())
				{
					if (is0Wired)
					{
						O0.BooleanVoltage = B0.BooleanVoltage;
					}
					if (is1Wired)
					{
						O1.BooleanVoltage = B1.BooleanVoltage;
					}
					if (is2Wired)
					{
						O2.BooleanVoltage = B2.BooleanVoltage;
					}
					if (is3Wired)
					{
						O3.BooleanVoltage = B3.BooleanVoltage;
					}
				}
				else
				{
					// No channel selected
					if (is0Wired)
					{
						O0.setLow ();
					}
					if (is1Wired)
					{
						O1.setLow ();
					}
					if (is2Wired)
					{
						O2.setLow ();
					}
					if (is3Wired)
					{
						O3.setLow ();
					}
				}
			}
		}
	}
}
