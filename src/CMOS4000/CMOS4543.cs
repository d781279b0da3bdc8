/*
 * Simulates a BCD latch that drives seven output lines. While LD is high, readBCD loads a 0 to 15
 * value from DA to DD into latch, and while LD is low the last value is held. sweepPins looks the
 * latched value up in lookup and writes bits 0 to 6 of the result to OA through OG. BI high forces
 * all outputs low, and PH high inverts every bit. DoWirePins fetches the pins, registers seven
 * inputs and seven outputs at 0.0, and sets isWired from the inputs only, so each output is
 * null-checked before it is written.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4543 : CMOS4K
    {
        /// <summary>
        /// Pin numbers handed to portInterface.getPin. The outputs do not run in pin order: OF is
        /// on 15 and OG on 14.
        /// </summary>
        private const int CMOS4543_LD = 1;
        private const int CMOS4543_BI = 7;
        private const int CMOS4543_PH = 6;
        private const int CMOS4543_DA = 5;
        private const int CMOS4543_DB = 3;
        private const int CMOS4543_DC = 2;
        private const int CMOS4543_DD = 4;
        private const int CMOS4543_OA = 9;
        private const int CMOS4543_OB = 10;
        private const int CMOS4543_OC = 11;
        private const int CMOS4543_OD = 12;
        private const int CMOS4543_OE = 13;
        private const int CMOS4543_OF = 15;
        private const int CMOS4543_OG = 14;

        #region Input
        internal IOpenBELNONORVoltage LD;     // 1
        internal IOpenBELNONORVoltage BI;     // 7
        internal IOpenBELNONORVoltage PH;     // 6
        internal IOpenBELNONORVoltage DA;     // 5
        internal IOpenBELNONORVoltage DB;     // 3
        internal IOpenBELNONORVoltage DC;     // 2
        internal IOpenBELNONORVoltage DD;     // 4
        internal IOpenBELNONORVoltage OA;     // 9
        internal IOpenBELNONORVoltage OB;     // 10
        internal IOpenBELNONORVoltage OC;     // 11
        internal IOpenBELNONORVoltage OD;     // 12
        internal IOpenBELNONORVoltage OE;     // 13
        internal IOpenBELNONORVoltage OF;     // 15
        internal IOpenBELNONORVoltage OG;     // 14
        #endregion
        /// <summary>
        /// True when all seven inputs were found; otherwise sweepPins does nothing and the outputs
        /// keep their last values.
        /// </summary>
        internal bool isWired;

        public CMOS4543(IVBBApp solutionInfo) : base(solutionInfo, "CMOS4543")
        {
        }

        public override int PinCount
        {
            get { return 16; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            LD = portInterface.getPin(CMOS4543_LD);
            BI = portInterface.getPin(CMOS4543_BI);
            PH = portInterface.getPin(CMOS4543_PH);
            DA = portInterface.getPin(CMOS4543_DA);
            DB = portInterface.getPin(CMOS4543_DB);
            DC = portInterface.getPin(CMOS4543_DC);
            DD = portInterface.getPin(CMOS4543_DD);
            OA = portInterface.getPin(CMOS4543_OA);
            OB = portInterface.getPin(CMOS4543_OB);
            OC = portInterface.getPin(CMOS4543_OC);
            OD = portInterface.getPin(CMOS4543_OD);
            OE = portInterface.getPin(CMOS4543_OE);
            OF = portInterface.getPin(CMOS4543_OF);
            OG = portInterface.getPin(CMOS4543_OG);
            registerInputs(new IOpenBELNONORVoltage[]
                               {
                                   LD,
                                   BI,
                                   PH,
                                   DA,
                                   DB,
                                   DC,
                                   DD
                               });
            // The outputs start at 0.0 and stay there until the first sweep.
            registerOutputs(new IOpenBELNONORVoltage[]
                                {
                                    OA,
                                    OB,
                                    OC,
                                    OD,
                                    OE,
                                    OF,
                                    OG
                                }, 0.0);
            isWired = !AnyNull(new IOpenBELNONORVoltage[]
                                   {
                                       LD,
                                       BI,
                                       PH,
                                       DA,
                                       DB,
                                       DC,
                                       DD
                                   });


        }

        /// <summary>
        /// Indexed by latch, so only entries 0 to 15 are reached. Bit 0 of an entry drives OA, and
        /// so on up to bit 6 for OG. Entries from index 10 on are 0, so latched values 10 to 15
        /// give all outputs low, or all high when PH inverts them.
        /// </summary>
        private static int[] lookup = new int[]
                                          {
                                              63,
                                              6,
                                              91,
                                              79,
                                              102,
                                              109,
                                              125,
                                              7,
                                              127,
                                              111,
                                              0,
                                              0,
                                              0,
                                              0,
                                              0,
                                              0,
                                              0,
                                          };

        public override void sweepPins(double elapsedTime)
        {
            if (isWired)
            {
                int output = 0;
                // LD high makes the latch transparent, so latch follows DA to DD on every sweep.
                // LD low freezes it, and data changes are ignored until LD rises again.
                if (LD.isHigh())
                {
                    latch = readBCD();
                }
                output = latch;
                // BI is checked first, so it wins over PH: with BI high the outputs are all low
                // even when PH is high.
                if ( BI.isHigh())
                {
                    output = 0;
                }
                else if ( !PH.isHigh())
                {
                    // Example: latch 1 gives lookup[1] = 6, binary 110, so OB and OC go high and
                    // the other five outputs go low.
                    output = lookup[latch];
                }
                else
                {
                    // The bitwise complement flips all 32 bits, but only bits 0 to 6 are read
                    // below. With latch 1 the result is OA and OD to OG high, and OB and OC low.
                    output = ~lookup[latch];
                }
                // Each output is written only if getPin found it, since isWired does not cover the
                // outputs.
                if ( OA != null ) OA.BooleanVoltage = ((output & 1) != 0);
                if ( OB != null ) OB.BooleanVoltage = ((output & 2) != 0);
                if ( OC != null ) OC.BooleanVoltage = ((output & 4) != 0);
                if ( OD != null ) OD.BooleanVoltage = ((output & 8) != 0);
                if ( OE != null ) OE.BooleanVoltage = ((output & 16) != 0);
                if ( OF != null ) OF.BooleanVoltage = ((output & 32) != 0);
                if ( OG != null ) OG.BooleanVoltage = ((output & 64) != 0);
            }
        }

        /// <summary>
        /// Weights are DA 1, DB 2, DC 4 and DD 8, giving 0 to 15. Example: DA and DC high give 5.
        /// </summary>
        private int readBCD()
        {
            int result = 0;
            if ( DA.isHigh()) result += 1;
            if ( DB.isHigh()) result += 2;
            if ( DC.isHigh()) result += 4;
            if ( DD.isHigh()) result += 8;
            return result;
        }

        /// <summary>
        /// Last value loaded by readBCD. It starts at 0 as a field default and DoWirePins does not
        /// reset it, so it keeps its value across a rewire.
        /// </summary>
        private int latch;
	}
}
