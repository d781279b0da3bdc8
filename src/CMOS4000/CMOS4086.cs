/*
 * Models one ten-input gate. The output is high only when I9 is high, I8 is low, and none of the
 * four pairs I0/I1, I2/I3, I4/I5 and I6/I7 has both members high. DoWirePins fetches all eleven
 * pins, registers them, and sets isWired only when none is missing. sweepPins then recomputes the
 * output on each call.
 */
using System;
using com.solvaria;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4086 : CMOS4K
    {
        /// <summary>
        /// I8 and I9 are on pins 10 and 11, between the pair inputs, and the output is pin 3.
        /// </summary>
        const int CMOS4086_I0 = 1,
        CMOS4086_I1 = 2,
        CMOS4086_I2 = 5,
        CMOS4086_I3 = 6,
        CMOS4086_I4 = 8,
        CMOS4086_I5 = 9,
        CMOS4086_I6 = 12,
        CMOS4086_I7 = 13,
        CMOS4086_I8 = 10,
        CMOS4086_I9 = 11,
        CMOS4086_O = 3;

        internal IOpenBELNONORVoltage I0;
        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage I7;
        internal IOpenBELNONORVoltage I8;
        internal IOpenBELNONORVoltage I9;
        internal IOpenBELNONORVoltage O;

        internal Boolean isWired;

        public CMOS4086(IVBBApp solutionInfo) : base(solutionInfo, "4086")
		{
		}

        public override Int32 PinCount { get { return 14; } }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I0 = portInterface.getPin(CMOS4086_I0);
            I1 = portInterface.getPin(CMOS4086_I1);
            I2 = portInterface.getPin(CMOS4086_I2);
            I3 = portInterface.getPin(CMOS4086_I3);
            I4 = portInterface.getPin(CMOS4086_I4);
            I5 = portInterface.getPin(CMOS4086_I5);
            I6 = portInterface.getPin(CMOS4086_I6);
            I7 = portInterface.getPin(CMOS4086_I7);
            I8 = portInterface.getPin(CMOS4086_I8);
            I9 = portInterface.getPin(CMOS4086_I9);
            O = portInterface.getPin(CMOS4086_O);

            registerInputs(new IOpenBELNONORVoltage[] { I0, I1, I2, I3, I4, I5, I6, I7, I8, I9 });
            registerOutputs(new IOpenBELNONORVoltage[] { O }, 0.0);

            isWired = !AnyNull(new IOpenBELNONORVoltage[] { O, I0, I1, I2, I3, I4, I5, I6, I7, I8, I9 });
        }

        public override void sweepPins(Double elapsedTime)
        {
            if (isWired)
            {
                if (O != null)
                {
                    // Example: I9 high, I8 low, I0 high with I1 low, and all other pairs low gives
                    // high. Raising I1 as well makes the first pair fully high and pulls the
                    // output low, as does I9 going low.
                    O.BooleanVoltage = (
                        !(I0.BooleanVoltage && I1.BooleanVoltage) &&
                        !(I2.BooleanVoltage && I3.BooleanVoltage) &&
                        !(I4.BooleanVoltage && I5.BooleanVoltage) &&
                        !(I6.BooleanVoltage && I7.BooleanVoltage) &&
                        !I8.BooleanVoltage &&
                        I9.BooleanVoltage
                        );
                }
            }
        }
    }
}
