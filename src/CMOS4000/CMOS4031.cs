using com.solvaria.interfaces;

namespace CMOS4000
{
    /// <summary>
    /// 64-stage static shift register. On each rising clock edge one bit enters stage 1 and all
    /// stages move on by one; Q and /Q show stage 64, so a bit appears there 64 clocks after it
    /// entered. Mode control low takes the bit from D, high from the recirculation input DB. The
    /// delayed clock output follows the clock, for cascading chips.
    /// </summary>
    public class CMOS4031 : CMOS4K //64 stage shift register
    {
        const int CMOS4031_DB = 1;
        const int CMOS4031_CP = 2;
        const int CMOS4031_QN = 6;
        const int CMOS4031_Q = 7;
        const int CMOS4031_MC = 10;
        const int CMOS4031_CLD = 12;
        const int CMOS4031_D = 15;

        internal IOpenBELNONORVoltage D;
        internal IOpenBELNONORVoltage DB;
        internal IOpenBELNONORVoltage MC;
        internal IOpenBELNONORVoltage CP;
        internal IOpenBELNONORVoltage Q;
        internal IOpenBELNONORVoltage QN;
        internal IOpenBELNONORVoltage CLD;
        internal bool isWired;

        /// <summary>
        /// Stage 1 is bit 0 and stage 64 is bit 63.
        /// </summary>
        internal ulong shiftRegister;

        public CMOS4031(IVBBApp solutionInfo)
            : base(solutionInfo, "4031")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            D = portInterface.getPin(CMOS4031_D);
            DB = portInterface.getPin(CMOS4031_DB);
            MC = portInterface.getPin(CMOS4031_MC);
            CP = portInterface.getPin(CMOS4031_CP);
            Q = portInterface.getPin(CMOS4031_Q);
            QN = portInterface.getPin(CMOS4031_QN);
            CLD = portInterface.getPin(CMOS4031_CLD);

            registerInputs(D, DB, MC, CP);
            registerOutputs(new IOpenBELNONORVoltage[] { Q, CLD }, 0);
            registerOutputs(new IOpenBELNONORVoltage[] { QN }, 1);

            // The clock and mode control are required; an unwired data input shifts in zeros.
            isWired = CP != null && MC != null;
            shiftRegister = 0;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                if (CP.RisingEdge)
                {
                    IOpenBELNONORVoltage data = MC.isHigh() ? DB : D;
                    shiftRegister = shiftRegister << 1;
                    if (data != null && data.isHigh())
                        shiftRegister |= 1;

                    bool stage64 = (shiftRegister & 0x8000000000000000UL) != 0;
                    if (Q != null)
                        Q.BooleanVoltage = stage64;
                    if (QN != null)
                        QN.BooleanVoltage = !stage64;
                }
                if (CLD != null)
                    CLD.BooleanVoltage = CP.BooleanVoltage;
            }
        }
    }
}
