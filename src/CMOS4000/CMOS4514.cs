/*
 * Simulates a one-of-sixteen decoder with an address latch. While EL is high, sweepPins rebuilds a
 * 4-bit address from A0 to A3 and drives the output selected by that address high. The field on
 * remembers which output is currently high, so a new address lowers only that pin before raising
 * the new one, and at most one output is high at a time. E high forces the selected output low and
 * forgets it. DoWirePins must run first to fetch the pins and reset state; the first step call
 * then registers the sixteen outputs at 0.0 and runs an initial sweep.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4514 : CMOS4K
    {
        #region Outputs
        /// <summary>
        /// Each Oi is the output chosen in sweepPins when the latched address equals i; the
        /// trailing pin numbers do not run in address order.
        /// </summary>
        internal IOpenBELNONORVoltage O0; // 11
        internal IOpenBELNONORVoltage O1; // 9
        internal IOpenBELNONORVoltage O2; // 10
        internal IOpenBELNONORVoltage O3; // 8
        internal IOpenBELNONORVoltage O4; // 7
        internal IOpenBELNONORVoltage O5; // 6
        internal IOpenBELNONORVoltage O6; // 5
        internal IOpenBELNONORVoltage O7; // 4
        internal IOpenBELNONORVoltage O8; // 18
        internal IOpenBELNONORVoltage O9; // 17
        internal IOpenBELNONORVoltage O10; // 20
        internal IOpenBELNONORVoltage O11; // 19
        internal IOpenBELNONORVoltage O12; // 14
        internal IOpenBELNONORVoltage O13; // 13
        internal IOpenBELNONORVoltage O14; // 16
        internal IOpenBELNONORVoltage O15; // 15

        private const int CMOS4514_O0 = 11;
        private const int CMOS4514_O1 = 9;
        private const int CMOS4514_O2 = 10;
        private const int CMOS4514_O3 = 8;
        private const int CMOS4514_O4 = 7;
        private const int CMOS4514_O5 = 6;
        private const int CMOS4514_O6 = 5;
        private const int CMOS4514_O7 = 4;
        private const int CMOS4514_O8 = 18;
        private const int CMOS4514_O9 = 17;
        private const int CMOS4514_O10 = 20;
        private const int CMOS4514_O11 = 19;
        private const int CMOS4514_O12 = 14;
        private const int CMOS4514_O13 = 13;
        private const int CMOS4514_O14 = 16;
        private const int CMOS4514_O15 = 15;
        #endregion
        #region Input
        /// <summary>
        /// A0 to A3 carry the weights 1, 2, 4 and 8. While E is high it holds the selected output
        /// low. While EL is high the address is allowed to update.
        /// </summary>
        internal IOpenBELNONORVoltage A0; // 2
        internal IOpenBELNONORVoltage A1; // 3
        internal IOpenBELNONORVoltage A2; // 21
        internal IOpenBELNONORVoltage A3; // 22
        internal IOpenBELNONORVoltage E; // 23
        internal IOpenBELNONORVoltage EL; // 1
        private const int CMOS4514_EL = 1;
        private const int CMOS4514_E = 23;
        private const int CMOS4514_A0 = 2;
        private const int CMOS4514_A1 = 3;
        private const int CMOS4514_A2 = 21;
        private const int CMOS4514_A3 = 22;
        #endregion

        /// <summary>
        /// Latched address, 0 to 15 once set. The value -1 after DoWirePins tells step that the
        /// outputs have not been registered yet.
        /// </summary>
        internal int address;
        /// <summary>
        /// Output pin currently driven high, or null when none is. sweepPins lowers it before
        /// choosing another, so two outputs are never left high together.
        /// </summary>
        internal IOpenBELNONORVoltage on;
        /// <summary>
        /// True only when all six inputs were found; otherwise sweepPins does nothing. Output pins
        /// are not part of this check, so the code guards them through on's null checks.
        /// </summary>
        internal bool isWired;

        public CMOS4514(IVBBApp solutionInfo) : base(solutionInfo,"4514")
        {
        }

        public override int PinCount
        {
            get { return 24; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            O0 = portInterface.getPin(CMOS4514_O0);
            O1 = portInterface.getPin(CMOS4514_O1);
            O2 = portInterface.getPin(CMOS4514_O2);
            O3 = portInterface.getPin(CMOS4514_O3);
            O4 = portInterface.getPin(CMOS4514_O4);
            O5 = portInterface.getPin(CMOS4514_O5);
            O6 = portInterface.getPin(CMOS4514_O6);
            O7 = portInterface.getPin(CMOS4514_O7);
            O8 = portInterface.getPin(CMOS4514_O8);
            O9 = portInterface.getPin(CMOS4514_O9);
            O10 = portInterface.getPin(CMOS4514_O10);
            O11 = portInterface.getPin(CMOS4514_O11);
            O12 = portInterface.getPin(CMOS4514_O12);
            O13 = portInterface.getPin(CMOS4514_O13);
            O14 = portInterface.getPin(CMOS4514_O14);
            O15 = portInterface.getPin(CMOS4514_O15);
            
            A0 = portInterface.getPin(CMOS4514_A0);
            A1 = portInterface.getPin(CMOS4514_A1);
            A2 = portInterface.getPin(CMOS4514_A2);
            A3 = portInterface.getPin(CMOS4514_A3);
            E = portInterface.getPin(CMOS4514_E);
            EL = portInterface.getPin(CMOS4514_EL);
            // Only the six inputs are registered here; the outputs are registered in the first
            // step call, with an initial value of 0.0.
            registerInputs(new IOpenBELNONORVoltage[]
                               {
                                   A0,
                                   A1,
                                   A2,
                                   A3,
                                   E,
                                   EL
                               });
            isWired = !AnyNull(new IOpenBELNONORVoltage[]
                                   {
                                       A0,
                                       A1,
                                       A2,
                                       A3,
                                       E,
                                       EL
                                   });
            // Clearing on and setting address to -1 makes the next step call register the outputs
            // and sweep from a clean state, so a rewire does not keep a stale selected pin.
            on = null;
            address = -1;
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                bool change = false;
                // With EL low the address is held, so changes on A0 to A3 have no effect. With EL
                // high the address follows them on every sweep.
                if (EL.isHigh())
                {
                    // Example: A0 and A3 high with A1 and A2 low give 1 + 8 = 9, which selects O9.
                    int newAddress = 0;
                    if (A0.isHigh()) newAddress += 1;
                    if (A1.isHigh()) newAddress += 2;
                    if (A2.isHigh()) newAddress += 4;
                    if (A3.isHigh()) newAddress += 8;
                    // change is set only when the value differs, so an unchanged address leaves
                    // the current output alone and skips a redundant setHigh.
                    if (newAddress != address)
                    {
                        address = newAddress;
                        change = true;
                    }
                }

                // E overrides the address: the selected output goes low, on is cleared, and the
                // method returns before raising anything. The address itself is kept, so when E
                // drops the next sweep sees on == null and raises the output for that same address
                // again.
                if (E.isHigh())
                {
                    if (on != null)
                        on.setLow();
                    on = null;
                    return;
                }

                // Reselect when nothing is high (first sweep, after E, or when the chosen pin was
                // null) or when the address changed.
                if (on == null || change)
                {
                    if (on != null) on.setLow();
                    on = null;
                    // If address is still -1, as in a sweep before the first step call with EL
                    // low, no case matches, on stays null and no output is raised.
                    switch (address)
                    {
                        case 0:
                            on = O0;
                            break;
                        case 1:
                            on = O1;
                            break;
                        case 2:
                            on = O2;
                            break;
                        case 3:
                            on = O3;
                            break;
                        case 4:
                            on = O4;
                            break;
                        case 5:
                            on = O5;
                            break;
                        case 6:
                            on = O6;
                            break;
                        case 7:
                            on = O7;
                            break;
                        case 8:
                            on = O8;
                            break;
                        case 9:
                            on = O9;
                            break;
                        case 10:
                            on = O10;
                            break;
                        case 11:
                            on = O11;
                            break;
                        case 12:
                            on = O12;
                            break;
                        case 13:
                            on = O13;
                            break;
                        case 14:
                            on = O14;
                            break;
                        case 15:
                            on = O15;
                            break;
                    }
                    // The guard covers an output pin that getPin left null; on then stays null and
                    // the reselection is retried on every sweep.
                    if (on != null) on.setHigh();
                }

            }
        }

        /// <summary>
        /// The first call after DoWirePins registers all sixteen outputs at 0.0, sets address to 0
        /// and sweeps once, so with EL low the chip starts with O0 high. Every later call only
        /// calls info.notifyNeverChanges. Both paths return 0.0.
        /// </summary>
        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            if (address == -1)
            {
                registerOutputs(new IOpenBELNONORVoltage[]{O0, O1, O2, O3, O4, O5, O6, O7, O8, O9, O10, O11, O12, O13, O14, O15}, 0.0);
                address = 0;
                sweepPins(0.0);
                return 0.0;
            }
            else
            {
                info.notifyNeverChanges();
                return 0.0;
            }
        }
    }
}
