/*
 * Models a four-bit register. On each sweep, a high MR clears the stored value. Otherwise a rising
 * CP edge loads D3..D0, but only when ED0 and ED1 are both low. The value drives O0..O3 only while
 * EO0 and EO1 are both low; if either is high, the output pins are unregistered. The registered
 * field records which state the outputs are in, so the register and unregister calls happen once
 * per change rather than on every sweep. DoWirePins must run before sweepPins, because it fetches
 * the pins and sets isWired.
 */
using System;
using com.solvaria;
using com.solvaria.interfaces;
namespace CMOS4000
{
    public class CMOS4076 : CMOS4K
    {
        const int CMOS4076_EO1 = 2,
        CMOS4076_EO0 = 1,
        CMOS4076_MR = 15,
        CMOS4076_ED1 = 10,
        CMOS4076_ED0 = 9,
        CMOS4076_D3 = 11,
        CMOS4076_D2 = 12,
        CMOS4076_D1 = 13,
        CMOS4076_D0 = 14,
        CMOS4076_CP = 7,
        CMOS4076_O0 = 3,
        CMOS4076_O1 = 4,
        CMOS4076_O2 = 5,
        CMOS4076_O3 = 6;

        internal IOpenBELNONORVoltage EO1;
        internal IOpenBELNONORVoltage EO0;
        internal IOpenBELNONORVoltage MR;
        internal IOpenBELNONORVoltage ED1;
        internal IOpenBELNONORVoltage ED0;
        internal IOpenBELNONORVoltage D3;
        internal IOpenBELNONORVoltage D2;
        internal IOpenBELNONORVoltage D1;
        internal IOpenBELNONORVoltage D0;
        internal IOpenBELNONORVoltage CP;

        internal IOpenBELNONORVoltage O0;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;

        /// <summary>
        /// Set once in DoWirePins. It covers only the ten input pins, which is why each output is
        /// null-checked before it is written.
        /// </summary>
        internal Boolean isWired;
        /// <summary>
        /// The stored register value, from 0 to 15. It is kept while the outputs are disabled, and
        /// clocked loads still update it then.
        /// </summary>
        internal Int32 state;
        /// <summary>
        /// Whether O0..O3 are currently registered as outputs. It starts false, so the first sweep
        /// with both output enables low registers them.
        /// </summary>
        internal Boolean registered;

        public CMOS4076(IVBBApp solutionInfo): base(solutionInfo, "4076")
		{
		}

        public override Int32 PinCount => 16;

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            EO1 = portInterface.getPin(CMOS4076_EO1);
            EO0 = portInterface.getPin(CMOS4076_EO0);
            MR = portInterface.getPin(CMOS4076_MR);
            ED1 = portInterface.getPin(CMOS4076_ED1);
            ED0 = portInterface.getPin(CMOS4076_ED0);
            D3 = portInterface.getPin(CMOS4076_D3);
            D2 = portInterface.getPin(CMOS4076_D2);
            D1 = portInterface.getPin(CMOS4076_D1);
            D0 = portInterface.getPin(CMOS4076_D0);
            CP = portInterface.getPin(CMOS4076_CP);
            O0 = portInterface.getPin(CMOS4076_O0);
            O1 = portInterface.getPin(CMOS4076_O1);
            O2 = portInterface.getPin(CMOS4076_O2);
            O3 = portInterface.getPin(CMOS4076_O3);

            registerInputs(new IOpenBELNONORVoltage[] {
                EO1, EO0, MR, ED1, ED0,
                D3, D2, D1, D0,
                CP
            });

            isWired = !AnyNull(new IOpenBELNONORVoltage[] {
                EO1, EO0, MR, ED1, ED0,
                D3, D2, D1, D0,
                CP
            });
        }

        public override void sweepPins(Double elapsedTime)
        {
            if (isWired)
            {
                // Reset is tested before the clock, so MR high clears the value even when CP has a
                // rising edge on the same sweep.
                if (MR.isHigh())
                {
                    state = 0;
                }
                else if (CP.RisingEdge)
                {
                    if (ED0.isLow() && ED1.isLow())
                    {
                        // D3 is passed first and D0 last. Bit 0 of the result drives O0 below.
                        state = readRegisterBigEndian(new IOpenBELNONORVoltage[] { D3, D2, D1, D0 });
                    }
                }

                if (EO0.isHigh() || EO1.isHigh())
                {
                    if (registered)
                    {
                        unRegisterOutputs(new IOpenBELNONORVoltage[] { O0, O1, O2, O3 });
                        registered = false;
                    }
                }
                else
                {
                    if (!registered)
                    {
                        registerOutputs(new IOpenBELNONORVoltage[] { O0, O1, O2, O3 }, 0.0);
                        registered = true;
                    }

                    // Bit n of state drives On. For state 5 (binary 0101), O0 and O2 go high and
                    // O1 and O3 go low.
                    if (O0 != null)
                        O0.BooleanVoltage = ((state & 0x01) != 0);

                    if (O1 != null)
                        O1.BooleanVoltage = ((state & 0x02) != 0);

                    if (O2 != null)
                        O2.BooleanVoltage = ((state & 0x04) != 0);

                    if (O3 != null)
                        O3.BooleanVoltage = ((state & 0x08) != 0);
                }
            }
        }
    }
}
