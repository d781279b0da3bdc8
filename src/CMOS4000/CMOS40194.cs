using com.solvaria.interfaces;
namespace CMOS4000
{
	/// <summary>
	/// Four-bit bidirectional shift register; S0 and S1 choose hold, shift right, shift left or
	/// parallel load on the clock's rising edge.
	/// </summary>
	public class CMOS40194 : CMOS4K
	{
		public CMOS40194(IVBBApp solutionInfo):base(solutionInfo,"40194")
		{
		}
		
		public override int PinCount
		{
			get{return 16;}
		}
		
		private const int CMOS40194_MR = 1;	// Master reset line
		private const int CMOS40194_CP = 11;	// Clock pulse line
		private const int CMOS40194_S1 = 10;	// Mode select 1
		private const int CMOS40194_S0 = 9;		// Mode select 0
		private const int CMOS40194_DSR = 2;	// Serial shift data, Input for shift-right mode operation
		#region Parallel inputs
		private const int CMOS40194_P0 = 3;	// Parallel data input pin 0
		private const int CMOS40194_P1 = 4;	// Parallel data input pin 1
		private const int CMOS40194_P2 = 5;	// Parallel data input pin 2
		private const int CMOS40194_P3 = 6;	// Parallel data input pin 3
		#endregion
		
		private const int CMOS40194_DSL = 7;	// Serial shift data, Input for shift-left mode operation

		#region Parallel outputs
		private const int CMOS40194_O0 = 15;	// Parallel data output pin 0
		private const int CMOS40194_O1 = 14;	// Parallel data output pin 1
		private const int CMOS40194_O2 = 13;	// Parallel data output pin 2
		private const int CMOS40194_O3 = 12;	// Parallel data output pin 3
		#endregion

		internal IOpenBELNONORVoltage MR; //variable to hold the pin for Master Reset
		internal IOpenBELNONORVoltage CP; // quick access of clock pulse var
		internal IOpenBELNONORVoltage S1; // quick access of control variable one
		internal IOpenBELNONORVoltage S0; // quick access of control variable zero
		internal IOpenBELNONORVoltage DSR; // Digital Shift Right variable
		internal IOpenBELNONORVoltage P0, P1, P2, P3; // Parallel Input pins
		internal IOpenBELNONORVoltage DSL; // Digital Shift left variable
		internal IOpenBELNONORVoltage O0, O1, O2, O3; // Parallel output pins
		/// <summary>
		/// Outputs are not in this check, so each one is null-tested before it is driven.
		/// </summary>
		internal bool isWired; // {MR, CP, S1, S0, DSR, P0, P1, P2, P3, DSL} != null
		internal int state; // shift value 
		

		public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// get pins
			MR = portInterface.getPin (CMOS40194_MR);
			CP = portInterface.getPin (CMOS40194_CP);
			S1 = portInterface.getPin (CMOS40194_S1);
			S0 = portInterface.getPin (CMOS40194_S0);
			DSR = portInterface.getPin (CMOS40194_DSR);
			P0 = portInterface.getPin (CMOS40194_P0);
			P1 = portInterface.getPin (CMOS40194_P1);
			P2 = portInterface.getPin (CMOS40194_P2);
			P3 = portInterface.getPin (CMOS40194_P3);
			DSL = portInterface.getPin (CMOS40194_DSL);
			O0 = portInterface.getPin (CMOS40194_O0);
			O1 = portInterface.getPin (CMOS40194_O1);
			O2 = portInterface.getPin (CMOS40194_O2);
			O3 = portInterface.getPin (CMOS40194_O3);
			
			// Register inputs
			this.registerInputs(new IOpenBELNONORVoltage[]{MR, CP, S1, S0, DSR, P0, P1, P2, P3, DSL});

			// Outputs on error 0.0V
			this.registerOutputs(new IOpenBELNONORVoltage[]{O0, O1, O2, O3}, 0.0);

			// Determine if chip is wired
			isWired = !this.AnyNull (new IOpenBELNONORVoltage[]{MR, CP, S1, S0, DSR, P0, P1, P2, P3, DSL});

			// Rewiring clears the register so stale contents are never shown.
			state = 0;
		}

		public override void sweepPins(double elapsedTime)
		{
			// Check that the minimum connections are met
			if (isWired)
			{
				// Apply master reset
				if (MR.isLow ())
				{
					state = 0;
				}
				else if (CP.RisingEdge)
				{
					if (S0.isHigh ())
					{
						if (S1.isHigh ())
						{
							// P3 is read as the most significant bit, so P3..P0 = 1,0,1,1 loads
							// 0x0B.
							state = readRegisterBigEndian (new IOpenBELNONORVoltage[]{P3, P2, P1, P0});
						}
						else
						{
							// Shift right moves toward O0; DSR enters at bit 3. Example: 0x0B with
							// DSR high becomes 0x05 | 0x08 = 0x0D.
							state >>= 1;
							if (DSR.isHigh ())
							{
								state |= 0x08;
							}
						}
					}
					else if (S1.isHigh ())
					{
						// The mask keeps the value within four bits so bits shifted past O3 are
						// dropped. Example: 0x0B with DSL low becomes 0x16 & 0x0F = 0x06.
						state = (state << 1) & 0x0F;
						if (DSL.isHigh ())
						{
							state |= 0x01;
						}
					}
				}
                // update outputs based on state
                if (O0 != null)
                {
                    O0.BooleanVoltage = (state & 0x01) != 0;
                }
                if (O1 != null)
                {
                    O1.BooleanVoltage = (state & 0x02) != 0;
                }
                if (O2 != null)
                {
                    O2.BooleanVoltage = (state & 0x04) != 0;
                }
                if (O3 != null)
                {
                    O3.BooleanVoltage = (state & 0x08) != 0;
                }
            }
		}
	}
}
