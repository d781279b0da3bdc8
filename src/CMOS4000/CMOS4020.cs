/*
 * Models a 14-bit binary counter driven by one clock and one reset input. DoWirePins must run
 * first: it fetches the two inputs and twelve outputs from the port interface, registers them with
 * the host, and records whether both inputs are present. Each sweepPins call then updates
 * counterValue and copies selected bits of it onto whichever outputs are connected. Bits 1 and 2
 * of the count have no pin, so only bits 0 and 3 to 13 are visible.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
	public class CMOS4020 : CMOS4K
	{
		public CMOS4020(IVBBApp solutionInfo):base(solutionInfo,"4020")
		{
		}
		
		public override int PinCount
		{
			get{return 16;}
		}
		
		private const int CMOS4020_O0 = 9; // output 0
		private const int CMOS4020_O3 = 7;	// output 3
		private const int CMOS4020_O4 = 5;	// output 4
		private const int CMOS4020_O5 = 4;	// output 5
		private const int CMOS4020_O6 = 6;	// output 6
		private const int CMOS4020_O7 = 13;	// output 7
		private const int CMOS4020_O8 = 12;	// output 8
		private const int CMOS4020_O9 = 14;	// output 9
		private const int CMOS4020_O10 = 15;// output 10
		private const int CMOS4020_O11 = 1;	// output 11
		private const int CMOS4020_O12 = 2;	// output 12
		private const int CMOS4020_O13 = 3;	// output 13
		private const int CMOS4020_CP = 10;	// clock pulse (falling)
		private const int CMOS4020_MR = 11;	// Master reset

		internal IOpenBELNONORVoltage O0;	// Output pin 0
		internal IOpenBELNONORVoltage O3;	// Output pin 3
		internal IOpenBELNONORVoltage O4;	// Output pin 4
		internal IOpenBELNONORVoltage O5;	// Output pin 5
		internal IOpenBELNONORVoltage O6;	// Output pin 6
		internal IOpenBELNONORVoltage O7;	// Output pin 7
		internal IOpenBELNONORVoltage O8;	// Output pin 8
		internal IOpenBELNONORVoltage O9;	// Output pin 9
		internal IOpenBELNONORVoltage O10;	// Output pin 10
		internal IOpenBELNONORVoltage O11;	// Output pin 11
		internal IOpenBELNONORVoltage O12;	// Output pin 12
		internal IOpenBELNONORVoltage O13;	// Output pin 13
		internal IOpenBELNONORVoltage CP;	// Clock pulse (falling)
		internal IOpenBELNONORVoltage MR;	// Master reset
		internal bool isWired;
		/// <summary>
		/// Starts at zero and is never wrapped. Only its low 14 bits reach the pins, so the visible
		/// pattern repeats every 16384 falling edges.
		/// </summary>
		internal int counterValue;

		public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Get pins
			O0 = portInterface.getPin (CMOS4020_O0);
			O3 = portInterface.getPin (CMOS4020_O3);
			O4 = portInterface.getPin (CMOS4020_O4);
			O5 = portInterface.getPin (CMOS4020_O5);
			O6 = portInterface.getPin (CMOS4020_O6);
			O7 = portInterface.getPin (CMOS4020_O7);
			O8 = portInterface.getPin (CMOS4020_O8);
			O9 = portInterface.getPin (CMOS4020_O9);
			O10 = portInterface.getPin (CMOS4020_O10);
			O11 = portInterface.getPin (CMOS4020_O11);
			O12 = portInterface.getPin (CMOS4020_O12);
			O13 = portInterface.getPin (CMOS4020_O13);
			CP = portInterface.getPin (CMOS4020_CP);
			MR = portInterface.getPin (CMOS4020_MR);

			// Output pins fall back to 0.0 V on error.
			this.registerOutputs(new IOpenBELNONORVoltage[]{O0, O3, O4, O5, O6, O7, O8, O9, O10, O11, O12, O13}, 0.0);
			this.registerInputs(new IOpenBELNONORVoltage[]{CP, MR});

			// Only the clock and reset are required. Each output is null-checked in sweepPins, so
			// an unconnected output is skipped rather than disabling the chip.
			this.isWired = CP != null && MR != null;
		}

		public override void sweepPins(double elapsedTime)
		{
			// Check that the minimum connections are met
			if (isWired)
			{
				// Reset is active high and wins over the clock, so a falling edge that arrives
				// during reset is not counted.
				if (MR.isHigh ())
				{
					counterValue = 0;
				}
				else if (CP.FallingEdge)
				{
					// Counts on the falling edge only. A rising edge, or no edge, leaves the count
					// unchanged.
					counterValue += 1;
				}
                // The outputs are refreshed on every sweep, including reset sweeps, so all
                // connected outputs go low as soon as MR clears the count.
                int counter = counterValue;

                // update the outputs based on the counter
                if (O0 != null)
                {
                    // Each output shows one bit of the count. For example, a count of 9 (binary
                    // 1001) sets O0 and O3 high and every other output low.
                    O0.BooleanVoltage = (counter & 0x01) != 0; ;
                }
                if (O3 != null)
                {
                    O3.BooleanVoltage = (counter & 0x08) != 0;
                }
                if (O4 != null)
                {
                    O4.BooleanVoltage = (counter & 0x10) != 0;
                }
                if (O5 != null)
                {
                    O5.BooleanVoltage = (counter & 0x20) != 0;
                }
                if (O6 != null)
                {
                    O6.BooleanVoltage = (counter & 0x40) != 0;
                }
                if (O7 != null)
                {
                    O7.BooleanVoltage = (counter & 0x80) != 0;
                }
                if (O8 != null)
                {
                    O8.BooleanVoltage = (counter & MASK_BIT_8) != 0;
                }
                if (O9 != null)
                {
                    O9.BooleanVoltage = (counter & MASK_BIT_9) != 0;
                }
                if (O10 != null)
                {
                    O10.BooleanVoltage = (counter & MASK_BIT_10) != 0;
                }
                if (O11 != null)
                {
                    O11.BooleanVoltage = (counter & MASK_BIT_11) != 0;
                }
                if (O12 != null)
                {
                    O12.BooleanVoltage = (counter & MASK_BIT_12) != 0;
                }
                if (O13 != null)
                {
                    O13.BooleanVoltage = (counter & MASK_BIT_13) != 0;
                }
            }
		}
		
	}
}
