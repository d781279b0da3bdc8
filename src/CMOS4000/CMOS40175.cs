
/*
 * Simulates four D-type storage bits with a shared clock and reset, each having a true and a
 * complemented output. DoWirePins looks up the pins, registers six inputs and eight outputs,
 * clears the state, and treats the part as wired once CP and MR are connected. sweepPins clears,
 * reloads or keeps the four-bit state. It then drives O0 to O3 from the state's bits and O0N to
 * O3N from the same bits inverted.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS40175 : CMOS4K
    {

        // pin definitions
        private const int CMOS40175_CP = 9;
        private const int CMOS40175_MR = 1;
        private const int CMOS40175_D0 = 4;
        private const int CMOS40175_D1 = 5;
        private const int CMOS40175_D2 = 16 - 4;
        private const int CMOS40175_D3 = 16 - 3;

        private const int CMOS40175_O0 = 2;
        private const int CMOS40175_O1 = 7;
        private const int CMOS40175_O2 = 16 - 6;
        private const int CMOS40175_O3 = 16 - 1;
        private const int CMOS40175_O0N = 3;
        private const int CMOS40175_O1N = 6;
        private const int CMOS40175_O2N = 16 - 5;
        private const int CMOS40175_O3N = 14;


        // private member variables
        internal IOpenBELNONORVoltage CP;
        internal IOpenBELNONORVoltage MR;
        internal IOpenBELNONORVoltage D0;
        internal IOpenBELNONORVoltage D1;
        internal IOpenBELNONORVoltage D2;
        internal IOpenBELNONORVoltage D3;
        internal IOpenBELNONORVoltage O0;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O0N;
        internal IOpenBELNONORVoltage O1N;
        internal IOpenBELNONORVoltage O2N;
        internal IOpenBELNONORVoltage O3N;
        internal bool isWired;
        /// <summary>
        /// Four stored bits: bit 0 serves O0 and O0N, up to bit 3, which serves O3 and O3N.
        /// </summary>
        internal int state;

        public CMOS40175(IVBBApp solutionInfo) : base(solutionInfo, "40175")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            CP = portInterface.getPin(CMOS40175_CP);
            MR = portInterface.getPin(CMOS40175_MR);
            D0 = portInterface.getPin(CMOS40175_D0);
            D1 = portInterface.getPin(CMOS40175_D1);
            D2 = portInterface.getPin(CMOS40175_D2);
            D3 = portInterface.getPin(CMOS40175_D3);
            O0 = portInterface.getPin(CMOS40175_O0);
            O1 = portInterface.getPin(CMOS40175_O1);
            O2 = portInterface.getPin(CMOS40175_O2);
            O3 = portInterface.getPin(CMOS40175_O3);
            O0N = portInterface.getPin(CMOS40175_O0N);
            O1N = portInterface.getPin(CMOS40175_O1N);
            O2N = portInterface.getPin(CMOS40175_O2N);
            O3N = portInterface.getPin(CMOS40175_O3N);

            registerInputs(CP, MR, D0, D1, D2, D3);
            registerOutputs(new[] { O0, O1, O2, O3, O0N, O1N, O2N, O3N }, 0);

            // Only the clock and reset pins decide whether the part runs; the data and output pins
            // may each be missing.
            isWired = ((CP != null) && (MR != null));
            state = 0;
        }

        public override void sweepPins(double elapsedTime)
        {

            if (isWired)
            {

                // A low MR clears the state and overrides the clock; the outputs are still written
                // in the same sweep, so the true outputs go low and the complemented ones go high.
                if (MR.isLow())
                {
                    state = 0;
                }
                else if (CP.RisingEdge)
                {
                    // D3 comes first in the array, matching the highest of the four bits that are
                    // read back below.
                    state = readRegisterBigEndian(new[] { D3, D2, D1, D0 });
                }

                if (O0 != null)
                    O0.BooleanVoltage = (0 != (state & 1));
                if (O1 != null)
                    O1.BooleanVoltage = (0 != (state & 2));
                if (O2 != null)
                    O2.BooleanVoltage = (0 != (state & 4));
                if (O3 != null)
                    O3.BooleanVoltage = (0 != (state & 8));

                // Each complemented output tests its bit for zero, so it is always the opposite of
                // its true output. Example: state 5 (bits 0 and 2) drives O0, O2, O1N and O3N high
                // and the rest low.
                if (O0N != null)
                    O0N.BooleanVoltage = (0 == (state & 1));
                if (O1N != null)
                    O1N.BooleanVoltage = (0 == (state & 2));
                if (O2N != null)
                    O2N.BooleanVoltage = (0 == (state & 4));
                if (O3N != null)
                    O3N.BooleanVoltage = (0 == (state & 8));
            }
        }


    }
}
