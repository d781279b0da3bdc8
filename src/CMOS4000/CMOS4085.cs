/*
 * Models two identical gate groups. Each output is low when the group's lone fourth input is high
 * or when either of its two input pairs is fully high, and high otherwise. DoWirePins fetches and
 * registers the pins and sets one flag per group, which requires all six of that group's pins.
 * sweepPins recomputes each flagged group.
 */
using System;
using com.solvaria;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4085 : CMOS4K
    {
        /// <summary>
        /// A4 and B4 are the lone inputs, on pins 10 and 11. A0..A3 are on pins 1, 2, 12 and 13 and
        /// feed OA on pin 3. B0..B3 are on pins 5, 6, 8 and 9 and feed OB on pin 4.
        /// </summary>
        const int CMOS4085_A0 = 1,
        CMOS4085_A1 = 2,
        CMOS4085_A2 = 12,
        CMOS4085_A3 = 13,
        CMOS4085_A4 = 10,
        CMOS4085_B0 = 5,
        CMOS4085_B1 = 6,
        CMOS4085_B2 = 8,
        CMOS4085_B3 = 9,
        CMOS4085_B4 = 11,
        CMOS4085_OA = 3,
        CMOS4085_OB = 4;

        internal IOpenBELNONORVoltage A0;
        internal IOpenBELNONORVoltage A1;
        internal IOpenBELNONORVoltage A2;
        internal IOpenBELNONORVoltage A3;
        internal IOpenBELNONORVoltage A4;
        internal IOpenBELNONORVoltage B0;
        internal IOpenBELNONORVoltage B1;
        internal IOpenBELNONORVoltage B2;
        internal IOpenBELNONORVoltage B3;
        internal IOpenBELNONORVoltage B4;
        internal IOpenBELNONORVoltage OA;
        internal IOpenBELNONORVoltage OB;

        internal Boolean my1isWired;
        internal Boolean my2isWired;

        public CMOS4085(IVBBApp solutionInfo) : base(solutionInfo, "4085")
		{
		}

        public override Int32 PinCount { get { return 14; } }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            A0 = portInterface.getPin(CMOS4085_A0);
            A1 = portInterface.getPin(CMOS4085_A1);
            A2 = portInterface.getPin(CMOS4085_A2);
            A3 = portInterface.getPin(CMOS4085_A3);
            A4 = portInterface.getPin(CMOS4085_A4);
            B0 = portInterface.getPin(CMOS4085_B0);
            B1 = portInterface.getPin(CMOS4085_B1);
            B2 = portInterface.getPin(CMOS4085_B2);
            B3 = portInterface.getPin(CMOS4085_B3);
            B4 = portInterface.getPin(CMOS4085_B4);
            OA = portInterface.getPin(CMOS4085_OA);
            OB = portInterface.getPin(CMOS4085_OB);

            registerInputs(new IOpenBELNONORVoltage[] { A0, A1, A2, A3, A4, B0, B1, B2, B3, B4 });
            registerOutputs(new IOpenBELNONORVoltage[] { OA, OB }, 0.0);

            my1isWired = (OA != null && A0 != null && A1 != null && A2 != null && A3 != null && A4 != null);
            my2isWired = (OB != null && B0 != null && B1 != null && B2 != null && B3 != null && B4 != null);
        }

        public override void sweepPins(Double elapsedTime)
        {
            if (my1isWired)
            {
                // Worked cases: all inputs low gives high. A4 low with A0 and A1 high gives low.
                // A4 high gives low regardless of the pairs. A0 high with A1 low, plus A2 high
                // with A3 low, gives high, because neither pair is fully high.
                OA.BooleanVoltage = !(
                    A4.BooleanVoltage ||
                    (A0.BooleanVoltage && A1.BooleanVoltage) ||
                    (A2.BooleanVoltage && A3.BooleanVoltage)
                    );
            }

            if (my2isWired)
            {
                OB.BooleanVoltage = !(
                    B4.BooleanVoltage ||
                    (B0.BooleanVoltage && B1.BooleanVoltage) ||
                    (B2.BooleanVoltage && B3.BooleanVoltage)
                    );
            }
        }
    }
}
