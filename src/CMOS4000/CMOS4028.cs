using com.solvaria.interfaces;

namespace CMOS4000
{
    /// <summary>
    /// BCD to decimal decoder: the output numbered by the BCD value on D C B A is high and the
    /// others are low. The codes 10 to 15 leave every output low, so with D as an inhibit the chip
    /// also serves as a 1-of-8 decoder on Q0..Q7.
    /// </summary>
    public class CMOS4028 : CMOS4K //BCD to decimal decoder
    {
        const int CMOS4028_A = 10;
        const int CMOS4028_B = 13;
        const int CMOS4028_C = 12;
        const int CMOS4028_D = 11;
        const int CMOS4028_Q0 = 3;
        const int CMOS4028_Q1 = 14;
        const int CMOS4028_Q2 = 2;
        const int CMOS4028_Q3 = 15;
        const int CMOS4028_Q4 = 1;
        const int CMOS4028_Q5 = 6;
        const int CMOS4028_Q6 = 7;
        const int CMOS4028_Q7 = 4;
        const int CMOS4028_Q8 = 9;
        const int CMOS4028_Q9 = 5;

        internal IOpenBELNONORVoltage A;
        internal IOpenBELNONORVoltage B;
        internal IOpenBELNONORVoltage C;
        internal IOpenBELNONORVoltage D;
        internal IOpenBELNONORVoltage[] Q = new IOpenBELNONORVoltage[10];
        internal bool isWired;

        public CMOS4028(IVBBApp solutionInfo)
            : base(solutionInfo, "4028")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            A = portInterface.getPin(CMOS4028_A);
            B = portInterface.getPin(CMOS4028_B);
            C = portInterface.getPin(CMOS4028_C);
            D = portInterface.getPin(CMOS4028_D);
            Q[0] = portInterface.getPin(CMOS4028_Q0);
            Q[1] = portInterface.getPin(CMOS4028_Q1);
            Q[2] = portInterface.getPin(CMOS4028_Q2);
            Q[3] = portInterface.getPin(CMOS4028_Q3);
            Q[4] = portInterface.getPin(CMOS4028_Q4);
            Q[5] = portInterface.getPin(CMOS4028_Q5);
            Q[6] = portInterface.getPin(CMOS4028_Q6);
            Q[7] = portInterface.getPin(CMOS4028_Q7);
            Q[8] = portInterface.getPin(CMOS4028_Q8);
            Q[9] = portInterface.getPin(CMOS4028_Q9);

            registerInputs(A, B, C, D);
            registerOutputs(Q, 0);

            // Every address input must be wired; outputs are optional and null-checked.
            isWired = !AnyNull(A, B, C, D);
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                // D is the most significant bit: D C B A = 0,1,1,1 selects Q7.
                int value = readRegisterBigEndian(new IOpenBELNONORVoltage[] { D, C, B, A });
                for (int i = 0; i < Q.Length; i++)
                {
                    if (Q[i] != null)
                        Q[i].BooleanVoltage = (i == value);
                }
            }
        }
    }
}
