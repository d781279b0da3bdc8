using com.solvaria.interfaces;
namespace CMOS4000
{
	/// <summary>
	/// Eight-stage shift register with parallel load; only stages 5, 6 and 7 have output pins.
	/// </summary>
	public class CMOS4021 : CMOS4K
	{
		public CMOS4021(IVBBApp solutionInfo):base(solutionInfo,"4021")
		{
		}
		
		public override int PinCount
		{
			get{return 16;}
		}
		
		private const int CMOS4021_CP = 10;		// Clock pulse
		private const int CMOS4021_DS = 11;		// Digital data/status
		private const int CMOS4021_PL = 9;	// Parallel load
		#region Parallel Inputs
		private const int CMOS4021_P0 = 7;	// Parallel data input pin 0
		private const int CMOS4021_P1 = 6;	// Parallel data input pin 1
		private const int CMOS4021_P2 = 5;	// Parallel data input pin 2
		private const int CMOS4021_P3 = 4;	// Parallel data input pin 3
		private const int CMOS4021_P4 = 13;	// Parallel data input pin 4
		private const int CMOS4021_P5 = 14;	// Parallel data input pin 5
		private const int CMOS4021_P6 = 15;	// Parallel data input pin 6
		private const int CMOS4021_P7 = 1;	// Parallel data input pin 7
		#endregion

		#region Outputs
		private const int CMOS4021_O5 = 2;	// Output pin 5
		private const int CMOS4021_O6 = 12;	// Output pin 6
		private const int CMOS4021_O7 = 3;	// Output pin 7
		#endregion

		internal IOpenBELNONORVoltage CP;       // Clock pulse
		internal IOpenBELNONORVoltage DS;       // Digital Data/Status
		internal IOpenBELNONORVoltage PL;   // Parallel Load
        internal IOpenBELNONORVoltage P0, P1, P2, P3, P4, P5, P6, P7;// Parallel data input
        internal IOpenBELNONORVoltage O5, O6, O7; // Outputs
        internal bool isWired;
        internal int shiftValue;

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Get the pins
            CP = portInterface.getPin(CMOS4021_CP);
            DS = portInterface.getPin(CMOS4021_DS);
            PL = portInterface.getPin(CMOS4021_PL);
            P0 = portInterface.getPin(CMOS4021_P0);
            P1 = portInterface.getPin(CMOS4021_P1);
            P2 = portInterface.getPin(CMOS4021_P2);
            P3 = portInterface.getPin(CMOS4021_P3);
            P4 = portInterface.getPin(CMOS4021_P4);
            P5 = portInterface.getPin(CMOS4021_P5);
            P6 = portInterface.getPin(CMOS4021_P6);
            P7 = portInterface.getPin(CMOS4021_P7);
            O5 = portInterface.getPin(CMOS4021_O5);
            O6 = portInterface.getPin(CMOS4021_O6);
            O7 = portInterface.getPin(CMOS4021_O7);

            // Register Input pins
            registerInputs(new IOpenBELNONORVoltage[]{CP, DS, PL, P0, P1, P2, P3, P4, P5, P6, P7});
            // Register Outputs at 0.0V on error
            registerOutputs(new IOpenBELNONORVoltage[] { O5, O6, O7}, 0.0);

            // Determine if required connections exist
            isWired = !AnyNull(new IOpenBELNONORVoltage[] {CP, DS, PL, P0, P1, P2, P3, P4, P5, P6, P7 });
        }

        public override void sweepPins(double elapsedTime)
        {
            // Check that the minimum connections are met
            if (isWired)
            {
                // Parallel load is level-triggered and overrides the clock, so the register
                // follows P7..P0 for as long as PL stays high.
                if (PL.isHigh())
                {
                    // P7 is the most significant bit, so only P5, P6 and P7 show up on O5, O6 and
                    // O7 straight after a load.
                    shiftValue = readRegisterBigEndian(new IOpenBELNONORVoltage[] { P7, P6, P5, P4, P3, P2, P1, P0 });
                }
                else if (CP.RisingEdge)
                {
                    // The value is not masked to eight bits; higher bits build up but are never
                    // read, since the outputs test only bits 5 to 7.
                    shiftValue <<= 1;
                    // Serial data enters at bit 0 and reaches O7 after eight rising clock edges.
                    if (DS.isHigh())
                    {
                        shiftValue += 0x01;
                    }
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
            }
        }
	}
}
