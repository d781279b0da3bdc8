using com.solvaria.interfaces;

namespace CMOS4000
{
    /// <summary>
    /// 4-stage parallel-in/parallel-out shift register with J-/K serial input and true/complement
    /// outputs. A high reset clears every stage at once. On a rising clock edge P/S high loads
    /// PI1..PI4; P/S low shifts Q1 to Q4 on by one and sets the first stage from J and /K: both low
    /// give 0, both high give 1, J high with /K low toggles it and J low with /K high keeps it.
    /// T/C high shows the stages as they are on Q1..Q4, low shows them inverted.
    /// </summary>
    public class CMOS4035 : CMOS4K //4 stage shift register
    {
        const int CMOS4035_Q4 = 1;
        const int CMOS4035_TC = 2;
        const int CMOS4035_J = 3;
        const int CMOS4035_KN = 4;
        const int CMOS4035_R = 5;
        const int CMOS4035_CP = 6;
        const int CMOS4035_PS = 7;
        const int CMOS4035_PI4 = 9;
        const int CMOS4035_PI3 = 10;
        const int CMOS4035_PI2 = 11;
        const int CMOS4035_PI1 = 12;
        const int CMOS4035_Q1 = 13;
        const int CMOS4035_Q2 = 14;
        const int CMOS4035_Q3 = 15;

        internal IOpenBELNONORVoltage TC;
        internal IOpenBELNONORVoltage J;
        internal IOpenBELNONORVoltage KN;
        internal IOpenBELNONORVoltage R;
        internal IOpenBELNONORVoltage CP;
        internal IOpenBELNONORVoltage PS;
        internal IOpenBELNONORVoltage PI1;
        internal IOpenBELNONORVoltage PI2;
        internal IOpenBELNONORVoltage PI3;
        internal IOpenBELNONORVoltage PI4;
        internal IOpenBELNONORVoltage Q1;
        internal IOpenBELNONORVoltage Q2;
        internal IOpenBELNONORVoltage Q3;
        internal IOpenBELNONORVoltage Q4;
        internal bool isWired;

        /// <summary>
        /// Stage 1 is bit 0 and stage 4 is bit 3.
        /// </summary>
        internal int shiftValue;

        public CMOS4035(IVBBApp solutionInfo)
            : base(solutionInfo, "4035")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            TC = portInterface.getPin(CMOS4035_TC);
            J = portInterface.getPin(CMOS4035_J);
            KN = portInterface.getPin(CMOS4035_KN);
            R = portInterface.getPin(CMOS4035_R);
            CP = portInterface.getPin(CMOS4035_CP);
            PS = portInterface.getPin(CMOS4035_PS);
            PI1 = portInterface.getPin(CMOS4035_PI1);
            PI2 = portInterface.getPin(CMOS4035_PI2);
            PI3 = portInterface.getPin(CMOS4035_PI3);
            PI4 = portInterface.getPin(CMOS4035_PI4);
            Q1 = portInterface.getPin(CMOS4035_Q1);
            Q2 = portInterface.getPin(CMOS4035_Q2);
            Q3 = portInterface.getPin(CMOS4035_Q3);
            Q4 = portInterface.getPin(CMOS4035_Q4);

            registerInputs(TC, J, KN, R, CP, PS, PI1, PI2, PI3, PI4);
            registerOutputs(new IOpenBELNONORVoltage[] { Q1, Q2, Q3, Q4 }, 0);

            // The control inputs are required; an unwired data input reads as low.
            isWired = !AnyNull(TC, J, KN, R, CP, PS);
            shiftValue = 0;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                if (R.isHigh())
                {
                    shiftValue = 0;
                }
                else if (CP.RisingEdge)
                {
                    if (PS.isHigh())
                    {
                        shiftValue = readRegisterBigEndian(new IOpenBELNONORVoltage[] { PI4, PI3, PI2, PI1 });
                    }
                    else
                    {
                        bool first = (shiftValue & BitMasks.MASK_BIT_0) != 0;
                        if (J.isHigh())
                            first = KN.isHigh() ? true : !first;
                        else
                            first = KN.isHigh() ? first : false;
                        shiftValue = ((shiftValue << 1) & 0x0F) | (first ? 1 : 0);
                    }
                }

                // T/C low complements every output.
                bool complement = TC.isLow();
                if (Q1 != null)
                    Q1.BooleanVoltage = ((shiftValue & BitMasks.MASK_BIT_0) != 0) != complement;
                if (Q2 != null)
                    Q2.BooleanVoltage = ((shiftValue & BitMasks.MASK_BIT_1) != 0) != complement;
                if (Q3 != null)
                    Q3.BooleanVoltage = ((shiftValue & BitMasks.MASK_BIT_2) != 0) != complement;
                if (Q4 != null)
                    Q4.BooleanVoltage = ((shiftValue & BitMasks.MASK_BIT_3) != 0) != complement;
            }
        }
    }
}
