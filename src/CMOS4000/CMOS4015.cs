
/*
 * Simulates two independent four-bit shift registers, A and B, each with its own data, clock and
 * reset input and four output pins. DoWirePins looks up every pin through the port interface,
 * passes inputs and outputs to the base class, and records whether each half has its three inputs
 * connected. sweepPins then advances each connected half separately. The halves share no state:
 * shiftAValue and shiftBValue are kept apart, and only their low four bits reach the outputs.
 * DoWirePins has to run before sweepPins, because until then both wired flags stay false and
 * sweeps change nothing.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4015 : CMOS4K
    {
        // private members
        internal IOpenBELNONORVoltage DA;
        internal IOpenBELNONORVoltage CPA;
        internal IOpenBELNONORVoltage MRA;
        internal IOpenBELNONORVoltage DB;
        internal IOpenBELNONORVoltage CPB;
        internal IOpenBELNONORVoltage MRB;
        internal IOpenBELNONORVoltage O0A;
        internal IOpenBELNONORVoltage O1A;
        internal IOpenBELNONORVoltage O2A;
        internal IOpenBELNONORVoltage O3A;
        internal IOpenBELNONORVoltage O0B;
        internal IOpenBELNONORVoltage O1B;
        internal IOpenBELNONORVoltage O2B;
        internal IOpenBELNONORVoltage O3B;

        // pin definitions
        private const int CMOS4015_DA = 7;
        private const int CMOS4015_CPA = 9;
        private const int CMOS4015_MRA = 6;
        private const int CMOS4015_DB = 15;
        private const int CMOS4015_CPB = 1;
        private const int CMOS4015_MRB = 14;
        private const int CMOS4015_O0A = 5;
        private const int CMOS4015_O1A = 4;
        private const int CMOS4015_O2A = 3;
        /// <summary>
        /// Several pins are written as 16 minus an offset, so 16 - 6 is pin 10 and 16 - 3 is pin
        /// 13.
        /// </summary>
        private const int CMOS4015_O3A = 16 - 6;
        private const int CMOS4015_O0B = 16 - 3;
        private const int CMOS4015_O1B = 16 - 4;
        private const int CMOS4015_O2B = 16 - 5;
        private const int CMOS4015_O3B = 2;

        /// <summary>
        /// True only when DA, CPA and MRA are all connected; an unwired half is skipped entirely,
        /// while a missing output pin is skipped on its own.
        /// </summary>
        internal bool isAWired;
        internal bool isBWired;
        /// <summary>
        /// Holds half A's shifted bits with the newest in bit 0; older bits move up, and anything
        /// past bit 3 stays in the int but is never shown.
        /// </summary>
        private int shiftAValue;
        private int shiftBValue;

        public CMOS4015(IVBBApp solutionInfo) : base(solutionInfo, "4015")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            DA = portInterface.getPin(CMOS4015_DA);
            CPA = portInterface.getPin(CMOS4015_CPA);
            MRA = portInterface.getPin(CMOS4015_MRA);
            DB = portInterface.getPin(CMOS4015_DB);
            CPB = portInterface.getPin(CMOS4015_CPB);
            MRB = portInterface.getPin(CMOS4015_MRB);
            O0A = portInterface.getPin(CMOS4015_O0A);
            O1A = portInterface.getPin(CMOS4015_O1A);
            O2A = portInterface.getPin(CMOS4015_O2A);
            O3A = portInterface.getPin(CMOS4015_O3A);
            O0B = portInterface.getPin(CMOS4015_O0B);
            O1B = portInterface.getPin(CMOS4015_O1B);
            O2B = portInterface.getPin(CMOS4015_O2B);
            O3B = portInterface.getPin(CMOS4015_O3B);

            registerInputs(DA, CPA, MRA, DB, CPB, MRB);
            registerOutputs(new[] { O0A, O1A, O2A, O3A, O0B, O1B, O2B, O3B }, 0);

            // Outputs are not part of this test, so a half with no outputs connected still counts
            // as wired and keeps shifting.
            isAWired = (DA != null) && (CPA != null) && (MRA != null);
            isBWired = (DB != null) && (CPB != null) && (MRB != null);
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isAWired)
            {
                // Reset is checked before the clock, so a rising edge that arrives while MRA is
                // high is lost rather than shifted in.
                if (MRA.isHigh())
                {
                    shiftAValue = 0;
                }
                else if (CPA.RisingEdge)
                {
                    // Example: after a reset, with DA high on three rising edges, the value goes
                    // 0, 1, 3, 7, which drives O0A, O1A and O2A high and O3A low.
                    shiftAValue <<= 1;
                    if (DA.isHigh())
                        shiftAValue++;
                }
                if (O0A != null)
                    O0A.BooleanVoltage = (0 != (shiftAValue & 1));
                if (O1A != null)
                    O1A.BooleanVoltage = (0 != (shiftAValue & 2));
                if (O2A != null)
                    O2A.BooleanVoltage = (0 != (shiftAValue & 4));
                if (O3A != null)
                    O3A.BooleanVoltage = (0 != (shiftAValue & 8));
            }
            // Half B follows the same rules as half A but uses only its own pins and shiftBValue.
            if (isBWired)
            {
                if (MRB.isHigh())
                {
                    shiftBValue = 0;
                }
                else if (CPB.RisingEdge)
                {
                    shiftBValue <<= 1;
                    if (DB.isHigh())
                        shiftBValue++;
                }
                if (O0B != null)
                    O0B.BooleanVoltage = (0 != (shiftBValue & 1));
                if (O1B != null)
                    O1B.BooleanVoltage = (0 != (shiftBValue & 2));
                if (O2B != null)
                    O2B.BooleanVoltage = (0 != (shiftBValue & 4));
                if (O3B != null)
                    O3B.BooleanVoltage = (0 != (shiftBValue & 8));
            }

        }

    }


}
