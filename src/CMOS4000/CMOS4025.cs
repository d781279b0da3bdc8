/*
 * Models a 14-pin part with three separate three-input gates, each of which drives its output high
 * only when all three of its inputs are low. DoWirePins resolves the pins by package number,
 * registers them, and marks each gate as wired only if all four of its pins are connected.
 * sweepPins recomputes only the wired gates and relies on DoWirePins having run first.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4025 : CMOS4K
    {
        /// <summary>
        /// Package pin numbers: gate 1 reads pins 3, 4 and 5 into pin 6, gate 2 reads 1, 2 and 8
        /// into 9, and gate 3 reads 11, 12 and 13 into 10.
        /// </summary>
        private const int CMOS4025_I1 = 3, CMOS4025_I2 = 4, CMOS4025_I3 = 5, CMOS4025_I4 = 1, CMOS4025_I5 = 2, CMOS4025_I6 = 8, CMOS4025_I7 = 11, CMOS4025_I8 = 12, CMOS4025_I9 = 13, CMOS4025_O1 = 6,
                            CMOS4025_O2 = 9, CMOS4025_O3 = 10;

        internal IOpenBELNONORVoltage I1, I2, I3, I4, I5, I6, I7, I8, I9, O1, O2, O3;

        internal bool is1Wired, is2Wired, is3Wired;

        public CMOS4025(IVBBApp solutionInfo) : base(solutionInfo, "4025")
        {
            
        }

        public override int PinCount
        {
            get { return 14; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS4025_I1);
            I2 = portInterface.getPin(CMOS4025_I2);
            I3 = portInterface.getPin(CMOS4025_I3);
            I4 = portInterface.getPin(CMOS4025_I4);
            I5 = portInterface.getPin(CMOS4025_I5);
            I6 = portInterface.getPin(CMOS4025_I6);
            I7 = portInterface.getPin(CMOS4025_I7);
            I8 = portInterface.getPin(CMOS4025_I8);
            I9 = portInterface.getPin(CMOS4025_I9);
            O1 = portInterface.getPin(CMOS4025_O1);
            O2 = portInterface.getPin(CMOS4025_O2);
            O3 = portInterface.getPin(CMOS4025_O3);

            registerInputs(I1, I2, I3, I4, I5, I6, I7, I8, I9);
            registerOutputs(0, O1, O2, O3);

            // Because a gate is skipped unless all of its pins are non-null, the expressions in
            // sweepPins need no null checks.
            this.is1Wired = I1 != null && I2 != null && I3 != null && O1 != null;
            this.is2Wired = I4 != null && I5 != null && I6 != null && O2 != null;
            this.is3Wired = I7 != null && I8 != null && I9 != null && O3 != null;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (this.is1Wired)
            {
                // Any high input pulls the output low: low, low, low gives high, while low, low,
                // high gives low.
                O1.BooleanVoltage = (!I1.BooleanVoltage && !I2.BooleanVoltage && !I3.BooleanVoltage);
            }
            if (this.is2Wired)
            {
                O2.BooleanVoltage = (!I4.BooleanVoltage && !I5.BooleanVoltage && !I6.BooleanVoltage);
            }
            if (this.is3Wired)
            {
                O3.BooleanVoltage = (!I7.BooleanVoltage && !I8.BooleanVoltage && !I9.BooleanVoltage);
            }
        }
    }
}
