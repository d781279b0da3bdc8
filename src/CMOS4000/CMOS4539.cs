/*
 * Simulates a dual four-to-one multiplexer. S0 and S1 form a shared select value from 0 to 3, and
 * each half copies the chosen one of its four inputs to its output. Each half has its own enable
 * pin, EA or EB, which holds that half's output low while it is high. DoWirePins fetches the pins,
 * registers the inputs and both outputs at 0.0, and decides separately whether each half is
 * usable. sweepPins then updates only the usable halves, using the one select value for both.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4539 : CMOS4K
    {

        /// <summary>
        /// Pin numbers passed to portInterface.getPin in DoWirePins; the A inputs run downward from
        /// pin 6, the B inputs upward from pin 10.
        /// </summary>
        private const int CMOS4539_I0A = 6;
        private const int CMOS4539_I1A = 5;
        private const int CMOS4539_I2A = 4;
        private const int CMOS4539_I3A = 3;
        private const int CMOS4539_I0B = 10;
        private const int CMOS4539_I1B = 11;
        private const int CMOS4539_I2B = 12;
        private const int CMOS4539_I3B = 13;
        private const int CMOS4539_OA = 7;
        private const int CMOS4539_OB = 9;
        private const int CMOS4539_EA = 1;
        private const int CMOS4539_EB = 15;
        private const int CMOS4539_S0 = 14;
        private const int CMOS4539_S1 = 2;

        #region Pins

        internal IOpenBELNONORVoltage I0A;    // 6
        internal IOpenBELNONORVoltage I1A;    // 5
        internal IOpenBELNONORVoltage I2A;    // 4
        internal IOpenBELNONORVoltage I3A;    // 3
        internal IOpenBELNONORVoltage I0B;    // 10
        internal IOpenBELNONORVoltage I1B;    // 11
        internal IOpenBELNONORVoltage I2B;    // 12
        internal IOpenBELNONORVoltage I3B;    // 13
        internal IOpenBELNONORVoltage OA;     // 7
        internal IOpenBELNONORVoltage OB;     // 9
        internal IOpenBELNONORVoltage EA;     // 1
        internal IOpenBELNONORVoltage EB;     // 15
        internal IOpenBELNONORVoltage S0;     // 14
        internal IOpenBELNONORVoltage S1;     // 2
        #endregion
        /// <summary>
        /// sweepPins dereferences a half's pins only inside that half's check, so these flags
        /// replace per-pin null guards. isWired is true when at least one half is usable.
        /// </summary>
        internal bool isAWired;
        internal bool isBWired;
        internal bool isWired;

        public CMOS4539(IVBBApp solutionInfo) : base(solutionInfo, "CMOS4539")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I0A = portInterface.getPin(CMOS4539_I0A);
            I1A = portInterface.getPin(CMOS4539_I1A);
            I2A = portInterface.getPin(CMOS4539_I2A);
            I3A = portInterface.getPin(CMOS4539_I3A);
            I0B = portInterface.getPin(CMOS4539_I0B);
            I1B = portInterface.getPin(CMOS4539_I1B);
            I2B = portInterface.getPin(CMOS4539_I2B);
            I3B = portInterface.getPin(CMOS4539_I3B);
            OA = portInterface.getPin(CMOS4539_OA);
            OB = portInterface.getPin(CMOS4539_OB);
            EA = portInterface.getPin(CMOS4539_EA);
            EB = portInterface.getPin(CMOS4539_EB);
            S0 = portInterface.getPin(CMOS4539_S0);
            S1 = portInterface.getPin(CMOS4539_S1);
            // S0 and S1 are registered once here, although both halves read them.
            registerInputs(new IOpenBELNONORVoltage[]
                               {
                                   I0A,
                                   I1A,
                                   I2A,
                                   I3A,
                                   I0B,
                                   I1B,
                                   I2B,
                                   I3B,
                                   S0,
                                   S1,
                                   EA,
                                   EB
                               });
            // Both outputs start at 0.0 and stay there until the first sweep reaches their half.
            registerOutputs(new IOpenBELNONORVoltage[]
                               {
                                   OA,
                                   OB
                               }, 0.0);

            // Each half needs its own enable and both selects in its own check, so either half can
            // work alone while the other half's pins are unwired.
            isAWired = !AnyNull(new IOpenBELNONORVoltage[]
                                    {
                                        EA,
                                        S0,
                                        S1,
                                        I0A,
                                        I1A,
                                        I2A,
                                        I3A,
                                        OA
                                    });
            isBWired = !AnyNull(new IOpenBELNONORVoltage[]
                                    {
                                        EB,
                                        S0,
                                        S1,
                                        I0B,
                                        I1B,
                                        I2B,
                                        I3B,
                                        OB
                                    });
            // Because S0 and S1 appear in both checks, they are non-null whenever isWired is true,
            // which lets the select value be read before either half is checked.
            isWired = isAWired || isBWired;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                // S0 weighs 1 and S1 weighs 2. Example: S0 low and S1 high give 2, so OA follows
                // I2A and OB follows I2B. The value is computed once and shared by both halves.
                int pos = 0;
                if (S0.isHigh()) pos += 1;
                if (S1.isHigh()) pos += 2;
                if (isAWired)
                {
                    // The enable is active low: with EA high, OA is held low whatever the inputs
                    // are, and only EA low lets the selected input through.
                    if (EA.isHigh())
                    {
                        OA.setLow();
                    }
                    else
                    {
                        // pos can only be 0 to 3, so one case always matches and OA is rewritten
                        // on every enabled sweep.
                        switch (pos)
                        {
                            case 0:
                                OA.BooleanVoltage = I0A.BooleanVoltage;
                                break;
                            case 1:
                                OA.BooleanVoltage = I1A.BooleanVoltage;
                                break;
                            case 2:
                                OA.BooleanVoltage = I2A.BooleanVoltage;
                                break;
                            case 3:
                                OA.BooleanVoltage = I3A.BooleanVoltage;
                                break;
                        }
                    }
                }
                if (isBWired)
                {
                    // Same rule as the A half, with EB controlling only OB. Only the select value
                    // is shared, so one half can be disabled while the other passes data.
                    if (EB.isHigh())
                    {
                        OB.setLow();
                    }
                    else
                    {
                        switch (pos)
                        {
                            case 0:
                                OB.BooleanVoltage = I0B.BooleanVoltage;
                                break;
                            case 1:
                                OB.BooleanVoltage = I1B.BooleanVoltage;
                                break;
                            case 2:
                                OB.BooleanVoltage = I2B.BooleanVoltage;
                                break;
                            case 3:
                                OB.BooleanVoltage = I3B.BooleanVoltage;
                                break;
                        }
                    }
                }
            }
        }
    }
}
