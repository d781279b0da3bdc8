/*
 * Models a binary counter on a 14-pin part. A reset input clears the count; otherwise each falling
 * edge on the clock input adds one, and the low seven bits of the count drive seven outputs.
 * DoWirePins resolves and registers the pins and must run before sweepPins, which updates the
 * count and rewrites the outputs on every call.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4024 : CMOS4K
    {
        private const int CMOS4024_O0 = 12, CMOS4024_O1 = 11, CMOS4024_O2 = 9, CMOS4024_O3 = 6, CMOS4024_O4 = 5, CMOS4024_O5 = 4, CMOS4024_O6 = 3, CMOS4024_CP = 1, 
                            CMOS4024_MR = 2;


        internal IOpenBELNONORVoltage O0, O1, O2, O3, O4, O5, O6, CP, MR;

        internal bool isWired;

        /// <summary>
        /// Running count kept between sweeps. Only its low seven bits are shown, so the output
        /// pattern repeats every 128 clock edges; for example, a count of 130 shows as 2.
        /// </summary>
        internal int counterValue;

        public CMOS4024(IVBBApp solutionInfo) : base(solutionInfo, "4024")
        {
            
        }

        public override int PinCount
        {
            get { return 14; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            O0 = portInterface.getPin(CMOS4024_O0);
            O1 = portInterface.getPin(CMOS4024_O1);
            O2 = portInterface.getPin(CMOS4024_O2);
            O3 = portInterface.getPin(CMOS4024_O3);
            O4 = portInterface.getPin(CMOS4024_O4);
            O5 = portInterface.getPin(CMOS4024_O5);
            O6 = portInterface.getPin(CMOS4024_O6);
            CP = portInterface.getPin(CMOS4024_CP);
            MR = portInterface.getPin(CMOS4024_MR);

            
            registerOutputs(0, O0, O1, O2, O3, O4, O5, O6);
            registerInputs(CP, MR);

            // Only the clock and reset pins are required. Each output is null-checked on its own
            // in sweepPins, so an unconnected output is simply skipped.
            this.isWired = CP != null && MR != null;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (this.isWired)
            {
                // Reset takes priority over the clock: while MR is high, falling edges are ignored
                // and the count stays at zero.
                if (MR.isHigh())
                {
                    this.counterValue = 0;
                }
                else if (CP.FallingEdge)
                {
                    this.counterValue++;
                }

                // All seven outputs are taken from this one snapshot of the count.
                int localCounterValue = this.counterValue;

                // Output n carries bit n of the count: a count of 5 (binary 101) sets O0 and O2
                // high and the other outputs low.
                if (O0 != null) O0.BooleanVoltage = (localCounterValue & 1) != 0;
                if (O1 != null) O1.BooleanVoltage = (localCounterValue & 2) != 0;
                if (O2 != null) O2.BooleanVoltage = (localCounterValue & 4) != 0;
                if (O3 != null) O3.BooleanVoltage = (localCounterValue & 8) != 0;
                if (O4 != null) O4.BooleanVoltage = (localCounterValue & 16) != 0;
                if (O5 != null) O5.BooleanVoltage = (localCounterValue & 32) != 0;
                if (O6 != null) O6.BooleanVoltage = (localCounterValue & 64) != 0;
            }
        }
    }
}
