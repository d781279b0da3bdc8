/*
 * Models four independent two-input gates whose output is high only when both inputs are high.
 * DoWirePins looks up each pin by its package number, registers eight inputs and four outputs, and
 * sets one flag per gate. sweepPins recomputes every gate whose flag is set from the current input
 * levels and leaves any other output as it was.
 */
using System;
using com.solvaria;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4081 : CMOS4K
    {
        /// <summary>
        /// The gate pin triples are: 1 and 2 to 3, 5 and 6 to 4, 8 and 9 to 10, and 12 and 13 to
        /// 11.
        /// </summary>
        const int CMOS4081_I1 = 1,
        CMOS4081_I2 = 2,
        CMOS4081_I3 = 5,
        CMOS4081_I4 = 6,
        CMOS4081_I5 = 8,
        CMOS4081_I6 = 9,
        CMOS4081_I7 = 12,
        CMOS4081_I8 = 13,
        CMOS4081_O1 = 3,
        CMOS4081_O2 = 4,
        CMOS4081_O3 = 10,
        CMOS4081_O4 = 11;

        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage I7;
        internal IOpenBELNONORVoltage I8;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O4;

        /// <summary>
        /// Computed once at wiring time and not changed during sweeps. A missing pin disables only
        /// its own gate.
        /// </summary>
        internal Boolean is1Wired;
        internal Boolean is2Wired;
        internal Boolean is3Wired;
        internal Boolean is4Wired;

        public CMOS4081(IVBBApp solutionInfo) : base(solutionInfo, "4081")
		{
		}

        public override Int32 PinCount { get { return 14; } }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS4081_I1);
            I2 = portInterface.getPin(CMOS4081_I2);
            I3 = portInterface.getPin(CMOS4081_I3);
            I4 = portInterface.getPin(CMOS4081_I4);
            I5 = portInterface.getPin(CMOS4081_I5);
            I6 = portInterface.getPin(CMOS4081_I6);
            I7 = portInterface.getPin(CMOS4081_I7);
            I8 = portInterface.getPin(CMOS4081_I8);
            O1 = portInterface.getPin(CMOS4081_O1);
            O2 = portInterface.getPin(CMOS4081_O2);
            O3 = portInterface.getPin(CMOS4081_O3);
            O4 = portInterface.getPin(CMOS4081_O4);

            registerInputs(new IOpenBELNONORVoltage[] { I1, I2, I3, I4, I5, I6, I7, I8, });
            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3, O4 }, 0.0);

            // Inputs and output are null-checked, so a gate writes to its output only when
            // all three of its pins are present.
            is1Wired = (I1 != null && I2 != null && O1 != null);
            is2Wired = (I3 != null && I4 != null && O2 != null);
            is3Wired = (I5 != null && I6 != null && O3 != null);
            is4Wired = (I7 != null && I8 != null && O4 != null);
        }

        public override void sweepPins(Double elapsedTime)
        {
            if (is1Wired)
            {
                // High only when both inputs are high; any low input pulls the output low.
                O1.BooleanVoltage = (I1.BooleanVoltage && I2.BooleanVoltage);
            }

            if (is2Wired)
            {
                O2.BooleanVoltage = (I3.BooleanVoltage && I4.BooleanVoltage);
            }

            if (is3Wired)
            {
                O3.BooleanVoltage = (I5.BooleanVoltage && I6.BooleanVoltage);
            }

            if (is4Wired)
            {
                O4.BooleanVoltage = (I7.BooleanVoltage && I8.BooleanVoltage);
            }
        }
    }
}
