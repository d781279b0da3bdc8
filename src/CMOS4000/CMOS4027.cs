/*
 * Models a 16-pin part holding two independent clocked flip-flops. Each has J and K inputs, a
 * clock, set and clear inputs, and a true and a complemented output. DoWirePins resolves and
 * registers the pins and flags each half whose pins are all present. On every call, sweepPins
 * checks set and clear first, on every sweep and regardless of the clock. Only when both are low
 * does a rising clock edge apply J and K. The output pins themselves hold the stored state, so
 * there is no separate state field.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4027 : CMOS4K
    {
        /// <summary>
        /// Package pin numbers: half 1 uses pins 9 to 13 as inputs with outputs on 15 and 14, and
        /// half 2 uses pins 3 to 7 as inputs with outputs on 1 and 2.
        /// </summary>
        private const int CMOS4027_SD1 = 9, CMOS4027_J1=10, CMOS4027_CP1=13, CMOS4027_K1=11, CMOS4027_CD1=12, CMOS4027_O1N=14, CMOS4027_O1=15, CMOS4027_SD2=7, CMOS4027_J2=6,
                            CMOS4027_CP2=3, CMOS4027_K2=5, CMOS4027_CD2=4, CMOS4027_O2N=2, CMOS4027_O2=1;


        internal IOpenBELNONORVoltage SD1, J1, CP1, K1, CD1, O1N, O1, SD2, J2, CP2, K2, CD2, O2N, O2;

        /// <summary>
        /// True only when every pin of that half resolved to non-null, which lets sweepPins use
        /// them without checks.
        /// </summary>
        internal bool is1Wired, is2Wired;
        
        public CMOS4027(IVBBApp solutionInfo) : base(solutionInfo, "4027")
        {
            
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            SD1 = portInterface.getPin(CMOS4027_SD1);
            J1 = portInterface.getPin(CMOS4027_J1);
            CP1 = portInterface.getPin(CMOS4027_CP1);
            K1 = portInterface.getPin(CMOS4027_K1);
            CD1 = portInterface.getPin(CMOS4027_CD1);
            O1N = portInterface.getPin(CMOS4027_O1N);
            O1 = portInterface.getPin(CMOS4027_O1);
            SD2 = portInterface.getPin(CMOS4027_SD2);
            J2 = portInterface.getPin(CMOS4027_J2);
            CP2 = portInterface.getPin(CMOS4027_CP2);
            K2 = portInterface.getPin(CMOS4027_K2);
            CD2 = portInterface.getPin(CMOS4027_CD2);
            O2N = portInterface.getPin(CMOS4027_O2N);
            O2 = portInterface.getPin(CMOS4027_O2);

            
            registerInputs(SD1, J1, CP1, K1, CD1, SD2, J2, CP2, K2, CD2);
            // Both the true and the complemented output of each half are registered, since
            // sweepPins writes both.
            registerOutputs(0, O1, O1N, O2, O2N);

            // A half runs only when set, J, clock, K, clear and both outputs are all connected.
            this.is1Wired = SD1 != null && J1 != null && CP1 != null && K1 != null && CD1 != null && O1 != null && O1N != null;
            this.is2Wired = SD2 != null && J2 != null && CP2 != null && K2 != null && CD2 != null && O2 != null && O2N != null;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (this.is1Wired)
            {
                // Set is checked before anything else. With set high, O1 is forced high; if clear
                // is also high, O1N is forced high as well, so in that case the two outputs are
                // not complements.
                if (SD1.isHigh())
                {
                    if (CD1.isHigh())
                    {
                        O1.setHigh();
                        O1N.setHigh();
                    }
                    else
                    {
                        O1.setHigh();
                        O1N.setLow();
                    }
                }
                else
                {
                    // With set low, clear alone forces O1 low and O1N high. The clock is consulted
                    // only when clear is also low.
                    if (CD1.isHigh())
                    {
                        O1.setLow();
                        O1N.setHigh();
                    }
                    else if (CP1.RisingEdge)
                    {
                        // Reached only on a rising clock edge. J high with K high toggles the
                        // outputs, J high alone sets them, and K high alone resets them.
                        if (J1.isHigh())
                        {
                            if (K1.isHigh())
                            {
                                // Each output is inverted from its own current level rather than
                                // computed from the other. For example, after set and clear were
                                // both high, both outputs are high and a toggle makes both low.
                                O1.BooleanVoltage = !O1.BooleanVoltage;
                                O1N.BooleanVoltage = !O1N.BooleanVoltage;
                            }
                            else
                            {
                                O1.setHigh();
                                O1N.setLow();
                            }
                        }
                        else
                        {
                            // When J and K are both low, neither branch writes, so the outputs
                            // keep their previous levels.
                            if (K1.isHigh())
                            {
                                O1.setLow();
                                O1N.setHigh();
                            }
                        }
                    }
                }
            }
            // The second half follows the same rules, using SD2, CD2, CP2, J2 and K2 on O2 and
            // O2N.
            if (this.is2Wired)
            {
                if (SD2.isHigh())
                {
                    if (CD2.isHigh())
                    {
                        O2.setHigh();
                        O2N.setHigh();
                    }
                    else
                    {
                        O2.setHigh();
                        O2N.setLow();
                    }
                }
                else
                {
                    if (CD2.isHigh())
                    {
                        O2.setLow();
                        O2N.setHigh();
                    }
                    else if (CP2.RisingEdge)
                    {
                        if (J2.isHigh())
                        {
                            if (K2.isHigh())
                            {
                                O2.BooleanVoltage = !O2.BooleanVoltage;
                                O2N.BooleanVoltage = !O2N.BooleanVoltage;
                            }
                            else
                            {
                                O2.setHigh();
                                O2N.setLow();
                            }
                        }
                        else
                        {
                            if (K2.isHigh())
                            {
                                O2.setLow();
                                O2N.setHigh();
                            }
                        }
                    }
                }
            }
        }
    }
}
