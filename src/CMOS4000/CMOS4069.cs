/*
 * Models six independent inverters: on every sweep, each output pin is set to the negation of its
 * paired input. DoWirePins resolves the pins by number and registers the six inputs and six
 * outputs. No wired flags are kept, so sweepPins tests each input and output for null on every
 * call. A pin that did not resolve disables only its own inverter, and the other five keep
 * working.
 */
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4069 : CMOS4K
    {
        /// <summary>
        /// Each output sits on a pin next to its input: 1 to 2, 3 to 4, 5 to 6, 9 to 8, 11 to 10
        /// and 13 to 12, so Ik always pairs with Ok.
        /// </summary>
        private const int CMOS4069_I1 = 1;
        private const int CMOS4069_I2 = 3;
        private const int CMOS4069_I3 = 5;
        private const int CMOS4069_I4 = 9;
        private const int CMOS4069_I5 = 11;
        private const int CMOS4069_I6 = 13;
        private const int CMOS4069_O1 = 2;
        private const int CMOS4069_O2 = 4;
        private const int CMOS4069_O3 = 6;
        private const int CMOS4069_O4 = 8;
        private const int CMOS4069_O5 = 10;
        private const int CMOS4069_O6 = 12;
        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O4;
        internal IOpenBELNONORVoltage O5;
        internal IOpenBELNONORVoltage O6;
        public CMOS4069(IVBBApp solutionInfo)
            : base(solutionInfo, "4069")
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
            I1 = portInterface.getPin(CMOS4069_I1);
            I2 = portInterface.getPin(CMOS4069_I2);
            I3 = portInterface.getPin(CMOS4069_I3);
            I4 = portInterface.getPin(CMOS4069_I4);
            I5 = portInterface.getPin(CMOS4069_I5);
            I6 = portInterface.getPin(CMOS4069_I6);
            O1 = portInterface.getPin(CMOS4069_O1);
            O2 = portInterface.getPin(CMOS4069_O2);
            O3 = portInterface.getPin(CMOS4069_O3);
            O4 = portInterface.getPin(CMOS4069_O4);
            O5 = portInterface.getPin(CMOS4069_O5);
            O6 = portInterface.getPin(CMOS4069_O6);
            registerInputs(new IOpenBELNONORVoltage[] { I1, I2, I3, I4, I5, I6 });
            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3, O4, O5, O6 }, 0);
        }
        public override void sweepPins(double elapsedTime)
        {
            // Each pair is checked on its own; for example, with I2 null only O2 is left unwritten
            // this sweep, while O1 and O3 to O6 still update.
            if (I1 != null)
                if (O1 != null)
                    O1.BooleanVoltage = !I1.BooleanVoltage;
            if (I2 != null)
                if (O2 != null)
                    O2.BooleanVoltage = !I2.BooleanVoltage;
            if (I3 != null)
                if (O3 != null)
                    O3.BooleanVoltage = !I3.BooleanVoltage;
            if (I4 != null)
                if (O4 != null)
                    O4.BooleanVoltage = !I4.BooleanVoltage;
            if (I5 != null)
                if (O5 != null)
                    O5.BooleanVoltage = !I5.BooleanVoltage;
            if (I6 != null)
                if (O6 != null)
                    O6.BooleanVoltage = !I6.BooleanVoltage;
        }
    }
}
