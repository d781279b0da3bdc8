
/*
 * Simulates a ring counter with one-hot outputs O0 to O9, advanced by either of two clock inputs
 * and cleared by a reset input. DoWirePins fetches the pins, registers inputs and outputs with the
 * base class, restarts the count at bit 0, and checks that both clocks and MR are connected.
 * sweepPins then updates shiftValue, which always has exactly one bit set, and copies its bits
 * onto whichever output pins exist. resetAt keeps a clock edge seen at the same elapsed time as a
 * reset from advancing the count.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4017 : CMOS4K
    {

        // pin definitions
        private const int CMOS4017_CP1 = 16 - 3;
        private const int CMOS4017_CP0 = 14;
        private const int CMOS4017_MR = 16 - 1;
        private const int CMOS4017_O0 = 3;
        private const int CMOS4017_O1 = 2;
        private const int CMOS4017_O2 = 4;
        private const int CMOS4017_O3 = 16 - 9;
        private const int CMOS4017_O4 = 16 - 6;
        private const int CMOS4017_O5 = 1;
        private const int CMOS4017_O6 = 5;
        private const int CMOS4017_O7 = 6;
        private const int CMOS4017_O8 = 9;
        private const int CMOS4017_O9 = 16 - 5;
        private const int CMOS4017_O5to9 = 12;
        /// <summary>
        /// Starts at 1 so that O0 is the active output; DoWirePins, MR and the wrap-around each set
        /// it back to 1.
        /// </summary>
        internal int shiftValue = 1;


        // private member variables
        internal IOpenBELNONORVoltage CP1;
        internal IOpenBELNONORVoltage CP0;
        internal IOpenBELNONORVoltage MR;
        internal IOpenBELNONORVoltage O0;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O4;
        internal IOpenBELNONORVoltage O5;
        internal IOpenBELNONORVoltage O6;
        internal IOpenBELNONORVoltage O7;
        internal IOpenBELNONORVoltage O8;
        internal IOpenBELNONORVoltage O9;
        internal IOpenBELNONORVoltage O5to9;
        internal bool isWired;
        /// <summary>
        /// Elapsed time of the latest sweep in which MR was high; later sweep times are compared
        /// with it for exact equality.
        /// </summary>
        private double resetAt;

        public CMOS4017(IVBBApp solutionInfo)
            : base(solutionInfo, "4017")
        {
        }
        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            CP1 = portInterface.getPin(CMOS4017_CP1);
            CP0 = portInterface.getPin(CMOS4017_CP0);
            MR = portInterface.getPin(CMOS4017_MR);
            O0 = portInterface.getPin(CMOS4017_O0);
            O1 = portInterface.getPin(CMOS4017_O1);
            O2 = portInterface.getPin(CMOS4017_O2);
            O3 = portInterface.getPin(CMOS4017_O3);
            O4 = portInterface.getPin(CMOS4017_O4);
            O5 = portInterface.getPin(CMOS4017_O5);
            O6 = portInterface.getPin(CMOS4017_O6);
            O7 = portInterface.getPin(CMOS4017_O7);
            O8 = portInterface.getPin(CMOS4017_O8);
            O9 = portInterface.getPin(CMOS4017_O9);
            O5to9 = portInterface.getPin(CMOS4017_O5to9);

            registerInputs(CP1, CP0, MR);
            registerOutputs(new[] { O0, O1, O2, O3, O4, O5, O6, O7, O8, O9, O5to9 },0);

            shiftValue = 1;
            isWired =  ((CP1 != null) && (CP0 != null) && (MR != null));
        }


        public override void sweepPins(double elapsedTime)
        {

            if ( isWired )
            {

                // MR takes priority: while it is high the count holds at 1 and no clock edge is
                // counted.
                if (MR.isHigh())
                {
                    shiftValue = 0x1;
                    resetAt = elapsedTime;
                }
                else if (
                    (CP0.RisingEdge && CP1.isLow()) ||
                    (CP1.FallingEdge && CP0.isHigh())
                )
                {

                    // This branch is reached on a rising CP0 edge with CP1 low, or a falling CP1
                    // edge with CP0 high; if this sweep has the same elapsed time as the last
                    // reset, the edge is dropped and the count stays at 1.
                    if (resetAt == elapsedTime)
                    {
                        resetAt = elapsedTime;
                    }
                    else
                    {
                        // Example: starting from 1, four counted edges give 2, 4, 8 and 16, so O4
                        // goes high and O0 goes low; when the shift reaches MASK_BIT_10, the value
                        // wraps back to 1 instead of growing further.
                        shiftValue <<= 1;
                        if (shiftValue == CMOS4K.MASK_BIT_10)
                        {
                            shiftValue = 0x1;
                        }
                    }
                }

                // Each output is driven from one bit of shiftValue and rewritten on every sweep;
                // unconnected outputs are skipped one at a time.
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
                if (O5 != null)
                    O5.BooleanVoltage = (0 != (shiftValue & 32));
                if (O6 != null)
                    O6.BooleanVoltage = (0 != (shiftValue & 64));
                if (O7 != null)
                    O7.BooleanVoltage = (0 != (shiftValue & 128));
                if (O8 != null)
                    O8.BooleanVoltage = (0 != (shiftValue & CMOS4K.MASK_BIT_8));
                if (O9 != null)
                    O9.BooleanVoltage = (0 != (shiftValue & CMOS4K.MASK_BIT_9));
                if (O5to9 != null)
                {
                    O5to9.BooleanVoltage = (0 != (shiftValue & 31));
                }
            }
        }


    }
}
