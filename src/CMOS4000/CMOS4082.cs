/*
 * Models two four-input gates, each driving its output high only when all four of its inputs are
 * high. DoWirePins fetches the ten pins in use, registers them, and sets one flag per gate that
 * requires the output and all four inputs. sweepPins recomputes each flagged gate on every call.
 */
using System;
using com.solvaria;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4082 : CMOS4K
    {
        /// <summary>
        /// Gate one reads pins 2 to 5 and drives pin 1; gate two reads pins 9 to 12 and drives pin
        /// 13.
        /// </summary>
        const int CMOS4082_I1 = 2,
        CMOS4082_I2 = 3,
        CMOS4082_I3 = 4,
        CMOS4082_I4 = 5,
        CMOS4082_I5 = 9,
        CMOS4082_I6 = 10,
        CMOS4082_I7 = 11,
        CMOS4082_I8 = 12,
        CMOS4082_O1 = 1,
        CMOS4082_O2 = 13;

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
        /// This is gate one's flag; my2isWired covers gate two. Each flag depends only on its own
        /// gate's five pins.
        /// </summary>
        internal Boolean my1isWired;
        internal Boolean my2isWired;
        internal Boolean my3isWired;
        internal Boolean my4isWired;

        public CMOS4082(IVBBApp solutionInfo) : base(solutionInfo, "4082")
		{
		}

        public override Int32 PinCount { get { return 14; } }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS4082_I1);
            I2 = portInterface.getPin(CMOS4082_I2);
            I3 = portInterface.getPin(CMOS4082_I3);
            I4 = portInterface.getPin(CMOS4082_I4);
            I5 = portInterface.getPin(CMOS4082_I5);
            I6 = portInterface.getPin(CMOS4082_I6);
            I7 = portInterface.getPin(CMOS4082_I7);
            I8 = portInterface.getPin(CMOS4082_I8);
            O1 = portInterface.getPin(CMOS4082_O1);
            O2 = portInterface.getPin(CMOS4082_O2);

            registerInputs(new IOpenBELNONORVoltage[] { I1, I2, I3, I4, I5, I6, I7, I8 });
            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2 }, 0.0);

            my1isWired = (O1 != null && I1 != null && I2 != null && I3 != null && I4 != null);
            my2isWired = (O2 != null && I5 != null && I6 != null && I7 != null && I8 != null);
        }

        public override void sweepPins(Double elapsedTime)
        {
            if (my1isWired)
            {
                // The && chain stops at the first low input, so a single low input among the four
                // is enough to give a low output.
                O1.BooleanVoltage = (
                    I1.BooleanVoltage &&
                    I2.BooleanVoltage &&
                    I3.BooleanVoltage &&
                    I4.BooleanVoltage
                    );
            }

            if (my2isWired)
            {
                O2.BooleanVoltage = (
                    I5.BooleanVoltage &&
                    I6.BooleanVoltage &&
                    I7.BooleanVoltage &&
                    I8.BooleanVoltage
                    );
            }
        }
    }
}
