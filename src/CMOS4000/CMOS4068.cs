/*
 * Models an eight-input NAND: each sweep drives O false only when all eight inputs read true, and
 * true otherwise. DoWirePins resolves the pins by number, registers I0 to I7 as inputs and O as an
 * output, and sets isWired from the inputs alone. For that reason sweepPins also checks O itself
 * before writing it.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4068 : CMOS4K
    {
        private const int CMOS4068_I0 = 2;
        private const int CMOS4068_I1 = 3;
        private const int CMOS4068_I2 = 4;
        private const int CMOS4068_I3 = 5;
        private const int CMOS4068_I4 = 9;
        private const int CMOS4068_I5 = 10;
        private const int CMOS4068_I6 = 11;
        private const int CMOS4068_I7 = 12;
        /// <summary>
        /// Pin numbers passed to getPin: the inputs sit on pins 2 to 5 and 9 to 12, and the output
        /// is on pin 13.
        /// </summary>
        private const int CMOS4068_O = 13;
        internal IOpenBELNONORVoltage I0;
        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage I7;
        internal IOpenBELNONORVoltage O;
        /// <summary>
        /// True when all eight input pins resolved to non-null; O is not part of this test.
        /// </summary>
        internal bool isWired;
        public CMOS4068(IVBBApp solutionInfo)
            : base(solutionInfo, "4068")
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
            I0 = portInterface.getPin(CMOS4068_I0);
            I1 = portInterface.getPin(CMOS4068_I1);
            I2 = portInterface.getPin(CMOS4068_I2);
            I3 = portInterface.getPin(CMOS4068_I3);
            I4 = portInterface.getPin(CMOS4068_I4);
            I5 = portInterface.getPin(CMOS4068_I5);
            I6 = portInterface.getPin(CMOS4068_I6);
            I7 = portInterface.getPin(CMOS4068_I7);
            O = portInterface.getPin(CMOS4068_O);
            registerInputs(new IOpenBELNONORVoltage[] { I0, I1, I2, I3, I4, I5, I6, I7 });
            registerOutputs(new IOpenBELNONORVoltage[] { O }, 0);
            isWired = !AnyNull(new IOpenBELNONORVoltage[] { I0, I1, I2, I3, I4, I5, I6, I7 });
        }
        public override void sweepPins(double elapsedTime)
        {
            // Both checks are needed before the inputs are read and O is written, because isWired
            // covers only the inputs.
            if (isWired)
                if (O != null)
                {
                    // The && chain stops at the first false input, and any false input makes O
                    // true; for example, I3 false gives !(false) = true.
                    O.BooleanVoltage = !(
                        I0.BooleanVoltage &&
                        I1.BooleanVoltage &&
                        I2.BooleanVoltage &&
                        I3.BooleanVoltage &&
                        I4.BooleanVoltage &&
                        I5.BooleanVoltage &&
                        I6.BooleanVoltage &&
                        I7.BooleanVoltage);
                }
        }
    }
}
