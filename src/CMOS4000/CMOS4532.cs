/*
 * Simulates an 8-input priority encoder. Priority scans I7 down to I0 and returns the index of the
 * highest input that is high, and sweepPins writes that index in binary onto O0 to O2. GS goes
 * high when any input is high, EOUT goes high when none is, and a low EIN forces all five outputs
 * low. DoWirePins fetches the pins, registers nine inputs and five outputs at 0.0, and sets
 * isWired, which gates sweepPins.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
	public class CMOS4532 : CMOS4K
	{
        #region Input
        /// <summary>
        /// This region also holds the outputs: EOUT, GS and O0 to O2 are driven, and the rest are
        /// read.
        /// </summary>
        internal IOpenBELNONORVoltage EIN;    // 5
        internal IOpenBELNONORVoltage EOUT;   // 15
        internal IOpenBELNONORVoltage GS;     // 14
        internal IOpenBELNONORVoltage O2;     // 6
        internal IOpenBELNONORVoltage O1;     // 7
        internal IOpenBELNONORVoltage O0;     // 9
        internal IOpenBELNONORVoltage I0;     // 10
        internal IOpenBELNONORVoltage I1;     // 11
        internal IOpenBELNONORVoltage I2;     // 12
        internal IOpenBELNONORVoltage I3;     // 13
        internal IOpenBELNONORVoltage I4;     // 1
        internal IOpenBELNONORVoltage I5;     // 2
        internal IOpenBELNONORVoltage I6;     // 3
        internal IOpenBELNONORVoltage I7;     // 4		
        #endregion

        private const int CMOS4532_EIN = 5;     // 5
        private const int CMOS4532_EOUT = 15;   // 15
        private const int CMOS4532_GS = 14;     // 14
        private const int CMOS4532_O2 = 6;      // 6
        private const int CMOS4532_O1 = 7;      // 7
        private const int CMOS4532_O0 = 9;      // 9
        private const int CMOS4532_I0 = 10;     // 10
        private const int CMOS4532_I1 = 11;     // 11
        private const int CMOS4532_I2 = 12;     // 12
        private const int CMOS4532_I3 = 13;     // 13
        private const int CMOS4532_I4 = 1;     // 1
        private const int CMOS4532_I5 = 2;     // 2
        private const int CMOS4532_I6 = 3;     // 3
        private const int CMOS4532_I7 = 4;     // 4		

        /// <summary>
        /// True when EIN and all eight data inputs were found. Outputs are not checked here, so
        /// sweepPins tests each output for null before writing it.
        /// </summary>
        internal bool isWired;

        public CMOS4532(IVBBApp solutionInfo) : base(solutionInfo, "CMOS4532")
		{
		}

        /// <summary>
        /// Checks the inputs from I7 down, so the highest index wins: with I5 and I2 both high it
        /// returns 5 without reading I2. It returns -1 when all eight are low. It reads pins
        /// without null checks, so it is only called after isWired has been confirmed.
        /// </summary>
        private int Priority
        {
            get
            {
                if (I7.isHigh())
                {
                    return 7;
                }
                if (I6.isHigh())
                {
                    return 6;
                }
                if (I5.isHigh())
                {
                    return 5;
                }
                if (I4.isHigh())
                {
                    return 4;
                }
                if (I3.isHigh())
                {
                    return 3;
                }
                if (I2.isHigh())
                {
                    return 2;
                }
                if (I1.isHigh())
                {
                    return 1;
                }
                if (I0.isHigh())
                {
                    return 0;
                }
                return -1;
			}
		}

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            EIN = portInterface.getPin(CMOS4532_EIN);
            EOUT = portInterface.getPin(CMOS4532_EOUT);
            GS = portInterface.getPin(CMOS4532_GS);
            O2 = portInterface.getPin(CMOS4532_O2);
            O1 = portInterface.getPin(CMOS4532_O1);
            O0 = portInterface.getPin(CMOS4532_O0);
            I0 = portInterface.getPin(CMOS4532_I0);
            I1 = portInterface.getPin(CMOS4532_I1);
            I2 = portInterface.getPin(CMOS4532_I2);
            I3 = portInterface.getPin(CMOS4532_I3);
            I4 = portInterface.getPin(CMOS4532_I4);
            I5 = portInterface.getPin(CMOS4532_I5);
            I6 = portInterface.getPin(CMOS4532_I6);
            I7 = portInterface.getPin(CMOS4532_I7);
            registerInputs(new IOpenBELNONORVoltage[]
                               {
                                   EIN,
                                   I0,
                                   I1,
                                   I2,
                                   I3,
                                   I4,
                                   I5,
                                   I6,
                                   I7
                               });
            // All five outputs start at 0.0 and stay there until the first sweep.
            registerOutputs(new IOpenBELNONORVoltage[]
                                {
                                    EOUT,
                                    GS,
                                    O0,
                                    O1,
                                    O2
                                }, 0.0);
            // Only inputs are checked, because Priority and EIN are read without null guards.
            isWired = !AnyNull(new IOpenBELNONORVoltage[]
                                   {
                                       EIN,
                                       I0,
                                       I1,
                                       I2,
                                       I3,
                                       I4,
                                       I5,
                                       I6,
                                       I7
                                   });
        }

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                // EIN low drives every output low, EOUT included. This state therefore differs
                // from being enabled with no input high, where EOUT is high.
                if (EIN.isLow())
                {
                    if (EOUT != null) EOUT.setLow();
                    if (GS != null) GS.setLow();
                    if (O0 != null) O0.setLow();
                    if (O1 != null) O1.setLow();
                    if (O2 != null) O2.setLow();
                    return;
                }
                // Priority is read once here because each read scans the pins again.
                int priority = Priority;
                if (GS != null) GS.BooleanVoltage = (priority != -1);
                if (EOUT != null) EOUT.BooleanVoltage = (priority == -1);
                // Mapping -1 to 0 makes O0 to O2 all low when no input is high. Without it, -1 has
                // every bit set and all three outputs would go high.
                if (priority == -1) priority = 0;
                // Example: priority 5 is binary 101, so O0 and O2 go high and O1 goes low, while
                // GS is high and EOUT is low.
                if (O0 != null) O0.BooleanVoltage = ((priority & 1) != 0);
                if (O1 != null) O1.BooleanVoltage = ((priority & 2) != 0);
                if (O2 != null) O2.BooleanVoltage = ((priority & 4) != 0);
            }
        }
    }
}
