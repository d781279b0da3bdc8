using com.solvaria.interfaces;

namespace CMOS4000
{
    /// <summary>
    /// Octal D-type flip-flop with 3-state outputs. A rising CP edge stores D0..D7; the active-low
    /// output enable drives the stored byte onto O0..O7 while low and releases the outputs while
    /// high. The flip-flops keep clocking while the outputs are released.
    /// </summary>
    public class CMOS40374 : CMOS4K
    {
        private const int CMOS40374_OE = 1, CMOS40374_CP = 11,
            CMOS40374_D0 = 3, CMOS40374_D1 = 4, CMOS40374_D2 = 7, CMOS40374_D3 = 8,
            CMOS40374_D4 = 13, CMOS40374_D5 = 14, CMOS40374_D6 = 17, CMOS40374_D7 = 18,
            CMOS40374_O0 = 2, CMOS40374_O1 = 5, CMOS40374_O2 = 6, CMOS40374_O3 = 9,
            CMOS40374_O4 = 12, CMOS40374_O5 = 15, CMOS40374_O6 = 16, CMOS40374_O7 = 19;

        internal IOpenBELNONORVoltage OE, CP, D0, D1, D2, D3, D4, D5, D6, D7, O0, O1, O2, O3, O4, O5, O6, O7;

        /// <summary>
        /// Whether the outputs are currently registered, so register and unregister run once per
        /// enable change instead of every sweep.
        /// </summary>
        private bool isRegistered;
        internal bool isWired;
        internal int state;

        public CMOS40374(IVBBApp solutionInfo)
            : base(solutionInfo, "40374")
        {
        }

        public override int PinCount
        {
            get { return 20; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            OE = portInterface.getPin(CMOS40374_OE);
            CP = portInterface.getPin(CMOS40374_CP);
            D0 = portInterface.getPin(CMOS40374_D0);
            D1 = portInterface.getPin(CMOS40374_D1);
            D2 = portInterface.getPin(CMOS40374_D2);
            D3 = portInterface.getPin(CMOS40374_D3);
            D4 = portInterface.getPin(CMOS40374_D4);
            D5 = portInterface.getPin(CMOS40374_D5);
            D6 = portInterface.getPin(CMOS40374_D6);
            D7 = portInterface.getPin(CMOS40374_D7);
            O0 = portInterface.getPin(CMOS40374_O0);
            O1 = portInterface.getPin(CMOS40374_O1);
            O2 = portInterface.getPin(CMOS40374_O2);
            O3 = portInterface.getPin(CMOS40374_O3);
            O4 = portInterface.getPin(CMOS40374_O4);
            O5 = portInterface.getPin(CMOS40374_O5);
            O6 = portInterface.getPin(CMOS40374_O6);
            O7 = portInterface.getPin(CMOS40374_O7);

            // Outputs are registered not here but in the sweep, only while enabled.
            registerInputs(OE, CP, D0, D1, D2, D3, D4, D5, D6, D7);

            isWired = CP != null && OE != null;
            isRegistered = false;
            state = 0;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                if (CP.RisingEdge)
                {
                    // D0 lands in bit 0.
                    state = readRegisterBigEndian(new IOpenBELNONORVoltage[] { D7, D6, D5, D4, D3, D2, D1, D0 });
                }

                if (OE.isHigh())
                {
                    if (isRegistered)
                    {
                        unRegisterOutputs(O0, O1, O2, O3, O4, O5, O6, O7);
                        isRegistered = false;
                    }
                }
                else
                {
                    if (!isRegistered)
                    {
                        registerOutputs(0, O0, O1, O2, O3, O4, O5, O6, O7);
                        isRegistered = true;
                    }

                    IOpenBELNONORVoltage[] outs = { O0, O1, O2, O3, O4, O5, O6, O7 };
                    for (int i = 0; i < outs.Length; i++)
                    {
                        if (outs[i] != null)
                            outs[i].BooleanVoltage = (state & (1 << i)) != 0;
                    }
                }
            }
        }
    }
}
