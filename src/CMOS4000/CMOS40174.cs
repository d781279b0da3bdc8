
/*
 * Simulates six D-type storage bits that share one clock and one reset input. DoWirePins looks up
 * the fourteen pins, registers the clock, reset and data pins as inputs and the six outputs,
 * clears the stored value, and requires only CP and MR to be connected. On each sweep the stored
 * value is cleared, reloaded from the data pins on a rising clock edge, or kept. Its low six bits
 * are then written to O0 through O5.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS40174 : CMOS4K
    {

        // pin definitions
        private const int CMOS40174_CP = 9;
        private const int CMOS40174_MR = 1;
        private const int CMOS40174_D0 = 3;
        private const int CMOS40174_D1 = 4;
        private const int CMOS40174_D2 = 6;
        private const int CMOS40174_D3 = 16 - 5;
        private const int CMOS40174_D4 = 16 - 3;
        private const int CMOS40174_D5 = 14;

        private const int CMOS40174_O0 = 2;
        private const int CMOS40174_O1 = 5;
        private const int CMOS40174_O2 = 7;
        private const int CMOS40174_O3 = 16 - 6;
        private const int CMOS40174_O4 = 16 - 4;
        private const int CMOS40174_O5 = 16 - 1;

        // private member variables

        internal IOpenBELNONORVoltage CP;
        internal IOpenBELNONORVoltage MR;
        internal IOpenBELNONORVoltage D0;
        internal IOpenBELNONORVoltage D1;
        internal IOpenBELNONORVoltage D2;
        internal IOpenBELNONORVoltage D3;
        internal IOpenBELNONORVoltage D4;
        internal IOpenBELNONORVoltage D5;
        internal IOpenBELNONORVoltage O0;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O4;
        internal IOpenBELNONORVoltage O5;
        internal bool isWired;
        /// <summary>
        /// Stored bits, where bit n drives output On; it is zero after wiring and after any sweep
        /// with MR low.
        /// </summary>
        internal int state;

        public CMOS40174(IVBBApp solutionInfo) : base(solutionInfo, "40174")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            CP = portInterface.getPin(CMOS40174_CP);
            MR = portInterface.getPin(CMOS40174_MR);
            D0 = portInterface.getPin(CMOS40174_D0);
            D1 = portInterface.getPin(CMOS40174_D1);
            D2 = portInterface.getPin(CMOS40174_D2);
            D3 = portInterface.getPin(CMOS40174_D3);
            D4 = portInterface.getPin(CMOS40174_D4);
            D5 = portInterface.getPin(CMOS40174_D5);
            O0 = portInterface.getPin(CMOS40174_O0);
            O1 = portInterface.getPin(CMOS40174_O1);
            O2 = portInterface.getPin(CMOS40174_O2);
            O3 = portInterface.getPin(CMOS40174_O3);
            O4 = portInterface.getPin(CMOS40174_O4);
            O5 = portInterface.getPin(CMOS40174_O5);

            registerInputs(CP, MR, D0, D1, D2, D3, D4, D5);
            registerOutputs(new[] { O0, O1, O2, O3, O4, O5 }, 0);

            // Data pins are left out of this test, so wiring status depends only on the clock and
            // reset.
            isWired = ((CP != null) && (MR != null));
            state = 0;
        }

        public override void sweepPins(double elapsedTime)
        {

            if (isWired)
            {

                // Clearing happens while MR is low and takes priority over the clock, so an edge
                // during reset is ignored.
                if (MR.isLow())
                {
                    state = 0;
                }
                else
                    if (CP.RisingEdge)
                {
                    // The data pins are passed highest first, D5 down to D0; the result is read
                    // back below, with bit 0 feeding O0 and bit 5 feeding O5.
                    state = readRegisterBigEndian(new[] { D5, D4, D3, D2, D1, D0 });
                }

                // Outputs are refreshed on every sweep even when state did not change; missing
                // output pins are skipped one at a time.
                if (O0 != null)
                    O0.BooleanVoltage = (0 != (state & 1));
                if (O1 != null)
                    O1.BooleanVoltage = (0 != (state & 2));
                if (O2 != null)
                    O2.BooleanVoltage = (0 != (state & 4));
                if (O3 != null)
                    O3.BooleanVoltage = (0 != (state & 8));
                if (O4 != null)
                    O4.BooleanVoltage = (0 != (state & 16));
                if (O5 != null)
                    O5.BooleanVoltage = (0 != (state & 32));

            }
        }


    }
}
