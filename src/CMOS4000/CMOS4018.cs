/*
 * Simulates a five-bit register with a serial data input, a clock, a reset and a five-pin preset
 * input. DoWirePins fetches the pins, registers nine inputs and five outputs, and marks the part
 * wired only when AnyNull reports none of the nine inputs missing. sweepPins picks one action per
 * call in a fixed priority: MR first, then PL, then a rising clock edge. It finally drives O0 to
 * O4 from the low five bits of shiftValue.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4018 : CMOS4K
    {
        // pin definitions
        private const int CMOS4018_D = 1;
        private const int CMOS4018_CP = 14;
        private const int CMOS4018_MR = 16 - 1;
        private const int CMOS4018_PL = 10;
        private const int CMOS4018_P0 = 2;
        private const int CMOS4018_P1 = 3;
        private const int CMOS4018_P2 = 7;
        private const int CMOS4018_P3 = 9;
        private const int CMOS4018_P4 = 12;
        private const int CMOS4018_O0 = 5;
        private const int CMOS4018_O1 = 4;
        private const int CMOS4018_O2 = 6;
        private const int CMOS4018_O3 = 16 - 5;
        private const int CMOS4018_O4 = 16 - 3;

        // private member variables
        internal IOpenBELNONORVoltage D;
        internal IOpenBELNONORVoltage CP;
        internal IOpenBELNONORVoltage MR;
        internal IOpenBELNONORVoltage PL;
        internal IOpenBELNONORVoltage P0;
        internal IOpenBELNONORVoltage P1;
        internal IOpenBELNONORVoltage P2;
        internal IOpenBELNONORVoltage P3;
        internal IOpenBELNONORVoltage P4;
        internal IOpenBELNONORVoltage O0;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O4;
        internal bool isWired;
        /// <summary>
        /// Not cleared in DoWirePins, so it keeps the int default of 0 until a sweep changes it;
        /// bits above bit 4 are kept but never reach an output.
        /// </summary>
        internal int shiftValue;


        public CMOS4018(IVBBApp solutionInfo)
            : base(solutionInfo, "4018")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }


        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            D = portInterface.getPin(CMOS4018_D);
            CP = portInterface.getPin(CMOS4018_CP);
            MR = portInterface.getPin(CMOS4018_MR);
            PL = portInterface.getPin(CMOS4018_PL);
            P0 = portInterface.getPin(CMOS4018_P0);
            P1 = portInterface.getPin(CMOS4018_P1);
            P2 = portInterface.getPin(CMOS4018_P2);
            P3 = portInterface.getPin(CMOS4018_P3);
            P4 = portInterface.getPin(CMOS4018_P4);
            O0 = portInterface.getPin(CMOS4018_O0);
            O1 = portInterface.getPin(CMOS4018_O1);
            O2 = portInterface.getPin(CMOS4018_O2);
            O3 = portInterface.getPin(CMOS4018_O3);
            O4 = portInterface.getPin(CMOS4018_O4);

            registerInputs(D, CP, MR, PL, P0, P1, P2, P3, P4);
            registerOutputs(new[] { O0, O1, O2, O3, O4 }, 0);
            // All nine inputs must be connected, preset pins included, because the PL branch reads
            // every one of them.
            isWired = !AnyNull(D, CP, MR, PL, P0, P1, P2, P3, P4);
        }


        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {

                if (MR.isHigh())
                {
                    // MR high sets 0xff, whose low five bits are all 1, so O0 to O4 all go high.
                    shiftValue = 0xff;
                }
                else if (PL.isHigh())
                {
                    // PL is tested as a level, not an edge, so the preset pins are reloaded on
                    // every sweep while it stays high, and clock edges are ignored meanwhile.
                    shiftValue = readRegisterBigEndian(new[] { P4, P3, P2, P1, P0 });
                }
                else if (CP.RisingEdge)
                {

                    // Example: starting from 0 with D high on two rising edges, the value goes to
                    // 1 and then 3, which drives O0 and O1 high.
                    shiftValue <<= 1;

                    if (D.isHigh())
                        shiftValue++;
                }

                // O0 to O4 are driven from the state.
                if (O0 != null)
                    O0.BooleanVoltage = (0 != (shiftValue & 1));
                if (O1 != null)
                    O1.BooleanVoltage = (0 != (shiftValue & 2));
                if (O2 != null)
                    O2.BooleanVoltage = (0 != (shiftValue & 4));
                if (O3 != null)
                    O3.BooleanVoltage = (0 != (shiftValue & 8));
                if (O4 != null)
                    O4.BooleanVoltage = (0 != (shiftValue & 16));

            }
        }

    }
}
