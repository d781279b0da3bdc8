/*
 * Models three independent three-input AND gates, each output true only when all three of its
 * inputs are true. DoWirePins resolves the pins by number, registers nine inputs and three
 * outputs, and sets one wired flag per gate from its inputs and output. sweepPins evaluates only
 * gates whose flag is set, so a gate missing any pin is left unwritten.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4073 : CMOS4K
    {
        /// <summary>
        /// Gate grouping: I1 to I3 on pins 3 to 5 drive O1 on pin 6; I4, I5 and I6 on pins 1, 2 and
        /// 8 drive O2 on pin 9; I7 to I9 on pins 11 to 13 drive O3 on pin 10.
        /// </summary>
        private const int CMOS4073_I1 = 3;
        private const int CMOS4073_I2 = 4;
        private const int CMOS4073_I3 = 5;
        private const int CMOS4073_I4 = 1;
        private const int CMOS4073_I5 = 2;
        private const int CMOS4073_I6 = 8;
        private const int CMOS4073_I7 = 11;
        private const int CMOS4073_I8 = 12;
        private const int CMOS4073_I9 = 13;
        private const int CMOS4073_O1 = 6;
        private const int CMOS4073_O2 = 9;
        private const int CMOS4073_O3 = 10;
        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage I7;
        internal IOpenBELNONORVoltage I8;
        internal IOpenBELNONORVoltage I9;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal bool is1Wired;
        internal bool is2Wired;
        internal bool is3Wired;
        public CMOS4073(IVBBApp solutionInfo)
            : base(solutionInfo, "4073")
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
            I1 = portInterface.getPin(CMOS4073_I1);
            I2 = portInterface.getPin(CMOS4073_I2);
            I3 = portInterface.getPin(CMOS4073_I3);
            I4 = portInterface.getPin(CMOS4073_I4);
            I5 = portInterface.getPin(CMOS4073_I5);
            I6 = portInterface.getPin(CMOS4073_I6);
            I7 = portInterface.getPin(CMOS4073_I7);
            I8 = portInterface.getPin(CMOS4073_I8);
            I9 = portInterface.getPin(CMOS4073_I9);
            O1 = portInterface.getPin(CMOS4073_O1);
            O2 = portInterface.getPin(CMOS4073_O2);
            O3 = portInterface.getPin(CMOS4073_O3);
            registerInputs(new IOpenBELNONORVoltage[] { I1, I2, I3, I4, I5, I6, I7, I8, I9 });
            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3 }, 0);
            // Because the output is checked along with the inputs, sweepPins can use all four of a
            // gate's pins without further null tests.
            is1Wired = I1 != null && I2 != null && I3 != null && O1 != null;
            is2Wired = I4 != null && I5 != null && I6 != null && O2 != null;
            is3Wired = I7 != null && I8 != null && I9 != null && O3 != null;
        }
        public override void sweepPins(double elapsedTime)
        {
            // The comparisons and the conditional just yield the AND of the three inputs; for
            // example, true, true, false gives false, and only true, true, true sets O1 true.
            if (is1Wired)
                O1.BooleanVoltage = I1.BooleanVoltage == true && I2.BooleanVoltage == true && I3.BooleanVoltage == true ? true : false;
            if (is2Wired)
                O2.BooleanVoltage = I4.BooleanVoltage == true && I5.BooleanVoltage == true && I6.BooleanVoltage == true ? true : false;
            if (is3Wired)
                O3.BooleanVoltage = I7.BooleanVoltage == true && I8.BooleanVoltage == true && I9.BooleanVoltage == true ? true : false;
        }
    }
}
