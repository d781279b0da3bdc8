using com.solvaria.interfaces;

namespace CMOS4000
{
    /// <summary>
    /// Four independent two-input exclusive-OR gates: an output is high when its two inputs
    /// differ. CMOS4070 has the same pinout and derives from this class.
    /// </summary>
    public class CMOS4030 : CMOS4K
    {
        const int CMOS4030_I1 = 1,
        CMOS4030_I2 = 2,
        CMOS4030_I3 = 5,
        CMOS4030_I4 = 6,
        CMOS4030_I5 = 8,
        CMOS4030_I6 = 9,
        CMOS4030_I7 = 12,
        CMOS4030_I8 = 13,
        CMOS4030_O1 = 3,
        CMOS4030_O2 = 4,
        CMOS4030_O3 = 10,
        CMOS4030_O4 = 11;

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
        internal bool my2isWired;
        internal bool my3isWired;
        internal bool my4isWired;

        public CMOS4030(IVBBApp solutionInfo)
            : base(solutionInfo, "4030")
        {
        }

        public override int PinCount
        {
            get { return 14; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS4030_I1);
            I2 = portInterface.getPin(CMOS4030_I2);
            I3 = portInterface.getPin(CMOS4030_I3);
            I4 = portInterface.getPin(CMOS4030_I4);
            I5 = portInterface.getPin(CMOS4030_I5);
            I6 = portInterface.getPin(CMOS4030_I6);
            I7 = portInterface.getPin(CMOS4030_I7);
            I8 = portInterface.getPin(CMOS4030_I8);
            O1 = portInterface.getPin(CMOS4030_O1);
            O2 = portInterface.getPin(CMOS4030_O2);
            O3 = portInterface.getPin(CMOS4030_O3);
            O4 = portInterface.getPin(CMOS4030_O4);

            registerInputs(I1, I2, I3, I4, I5, I6, I7, I8);
            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3, O4 }, 0);

            // A gate with any missing pin is skipped in the sweep.
            my1isWired = O1 != null && I1 != null && I2 != null;
            my2isWired = O2 != null && I3 != null && I4 != null;
            my3isWired = O3 != null && I5 != null && I6 != null;
            my4isWired = O4 != null && I7 != null && I8 != null;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (my1isWired)
                O1.BooleanVoltage = I1.BooleanVoltage != I2.BooleanVoltage;

            if (my2isWired)
                O2.BooleanVoltage = I3.BooleanVoltage != I4.BooleanVoltage;

            if (my3isWired)
                O3.BooleanVoltage = I5.BooleanVoltage != I6.BooleanVoltage;

            if (my4isWired)
                O4.BooleanVoltage = I7.BooleanVoltage != I8.BooleanVoltage;
        }
    }
}
