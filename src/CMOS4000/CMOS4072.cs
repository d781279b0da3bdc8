/*
 * Models two independent four-input OR gates: O1 is true when any of I1 to I4 is true, and O2 when
 * any of I5 to I8 is true. DoWirePins resolves the pins by number and registers the eight inputs
 * and two outputs. It then computes one wired flag per gate, which sweepPins checks before
 * touching that gate's pins.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4072 : CMOS4K
    {
        /// <summary>
        /// I1 to I4 on pins 2 to 5 feed O1 on pin 1; I5 to I8 on pins 9 to 12 feed O2 on pin 13.
        /// </summary>
        private const int CMOS4072_I1 = 2;
        private const int CMOS4072_I2 = 3;
        private const int CMOS4072_I3 = 4;
        private const int CMOS4072_I4 = 5;
        private const int CMOS4072_I5 = 9;
        private const int CMOS4072_I6 = 10;
        private const int CMOS4072_I7 = 11;
        private const int CMOS4072_I8 = 12;
        private const int CMOS4072_O1 = 1;
        private const int CMOS4072_O2 = 13;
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
        internal bool my1isWired;
        internal bool my2isWired; internal bool my3isWired;
        internal bool my4isWired;
        public CMOS4072(IVBBApp solutionInfo)
            : base(solutionInfo, "4072")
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
            I1 = portInterface.getPin(CMOS4072_I1);
            I2 = portInterface.getPin(CMOS4072_I2);
            I3 = portInterface.getPin(CMOS4072_I3);
            I4 = portInterface.getPin(CMOS4072_I4);
            I5 = portInterface.getPin(CMOS4072_I5);
            I6 = portInterface.getPin(CMOS4072_I6);
            I7 = portInterface.getPin(CMOS4072_I7);
            I8 = portInterface.getPin(CMOS4072_I8);
            O1 = portInterface.getPin(CMOS4072_O1);
            O2 = portInterface.getPin(CMOS4072_O2);
            registerInputs(new IOpenBELNONORVoltage[] { I1, I2, I3, I4, I5, I6, I7, I8 });
            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2 }, 0);
            // Each flag covers the gate's output as well as its four inputs, so sweepPins needs no
            // further null tests, and a null pin disables only its own gate.
            my1isWired = !AnyNull(new IOpenBELNONORVoltage[] { O1, I1, I2, I3, I4 });
            my2isWired = !AnyNull(new IOpenBELNONORVoltage[] { O2, I5, I6, I7, I8 });
        }
        public override void sweepPins(double elapsedTime)
        {
            // The || chain stops at the first true input; for example, I1 false and I2 true give
            // O1 true without reading I3 or I4, and only all four false give false.
            if (my1isWired)
                O1.BooleanVoltage = (
                       I1.BooleanVoltage ||
                       I2.BooleanVoltage ||
                       I3.BooleanVoltage ||
                       I4.BooleanVoltage
                    );
            if (my2isWired)
                O2.BooleanVoltage = (
                       I5.BooleanVoltage ||
                       I6.BooleanVoltage ||
                       I7.BooleanVoltage ||
                       I8.BooleanVoltage
                    );
        }
    }
}
