/*
 * Models four independent two-input OR gates, each output true when either of its two inputs is
 * true. DoWirePins resolves the pins by number, registers eight inputs and four outputs, and
 * caches one wired flag per gate. sweepPins reads only those flags, so until DoWirePins has run
 * they stay false and every gate is skipped.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4071 : CMOS4K
    {
        /// <summary>
        /// Gate pairing: I1 and I2 drive O1 on pin 3, I3 and I4 drive O2 on pin 4, I5 and I6 drive
        /// O3 on pin 10, and I7 and I8 drive O4 on pin 11.
        /// </summary>
        private const int CMOS4071_I1 = 1;
        private const int CMOS4071_I2 = 2;
        private const int CMOS4071_I3 = 5;
        private const int CMOS4071_I4 = 6;
        private const int CMOS4071_I5 = 8;
        private const int CMOS4071_I6 = 9;
        private const int CMOS4071_I7 = 12;
        private const int CMOS4071_I8 = 13;
        private const int CMOS4071_O1 = 3;
        private const int CMOS4071_O2 = 4;
        private const int CMOS4071_O3 = 10;
        private const int CMOS4071_O4 = 11;
        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage I7;
        internal IOpenBELNONORVoltage I8;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O4;
        /// <summary>
        /// One flag per gate, so a missing pin disables only the gate it belongs to.
        /// </summary>
        internal bool is1Wired;
        internal bool is2Wired;
        internal bool is3Wired;
        internal bool is4Wired;
        public CMOS4071(IVBBApp solutionInfo)
            : base(solutionInfo, "4071")
        {
        }
        public override int PinCount
        {
            get
            {
                return 14;
            }
        }
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS4071_I1);
            I2 = portInterface.getPin(CMOS4071_I2);
            I3 = portInterface.getPin(CMOS4071_I3);
            I4 = portInterface.getPin(CMOS4071_I4);
            I5 = portInterface.getPin(CMOS4071_I5);
            I6 = portInterface.getPin(CMOS4071_I6);
            I7 = portInterface.getPin(CMOS4071_I7);
            I8 = portInterface.getPin(CMOS4071_I8);
            O1 = portInterface.getPin(CMOS4071_O1);
            O2 = portInterface.getPin(CMOS4071_O2);
            O3 = portInterface.getPin(CMOS4071_O3);
            O4 = portInterface.getPin(CMOS4071_O4);
            registerInputs(new IOpenBELNONORVoltage[] { I1, I2, I3, I4, I5, I6, I7, I8 });
            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3, O4 }, 0);
            // Each gate's flag tests its two inputs and its output pin, which is written in
            // sweepPins.
            is1Wired = I1 != null && I2 != null && O1 != null;
            is2Wired = I3 != null && I4 != null && O2 != null;
            is3Wired = I5 != null && I6 != null && O3 != null;
            is4Wired = I7 != null && I8 != null && O4 != null;
        }
        public override void sweepPins(double elapsedTime)
        {
            // With the flag set, every pin on the line is non-null; for example, I1 false and I2
            // true give O1 true, and only both false give false.
            if (is1Wired)
                O1.BooleanVoltage = I1.BooleanVoltage || I2.BooleanVoltage;
            if (is2Wired)
                O2.BooleanVoltage = I3.BooleanVoltage || I4.BooleanVoltage;
            if (is3Wired)
                O3.BooleanVoltage = I5.BooleanVoltage || I6.BooleanVoltage;
            if (is4Wired)
                    O4.BooleanVoltage = I7.BooleanVoltage || I8.BooleanVoltage;
            }
    }
}
