/*
 * Models one eight-input gate whose output is low when any input is high, and high only when all
 * eight inputs are low. The wiring step fetches the pins and sets isWired from the inputs alone.
 * The sweep recomputes the output on each call.
 */
using System;
using com.solvaria;
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4078 : CMOS4K
    {
        /// <summary>
        /// The inputs are on pins 2 to 5 and 9 to 12; the single output is pin 13.
        /// </summary>
        const int CMOS4078_I0 = 2,
        CMOS4078_I1 = 3,
        CMOS4078_I2 = 4,
        CMOS4078_I3 = 5,
        CMOS4078_I4 = 9,
        CMOS4078_I5 = 10,
        CMOS4078_I6 = 11,
        CMOS4078_I7 = 12,
        CMOS4078_O = 13;

        internal IOpenBELNONORVoltage I0;
        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage I7;
        internal IOpenBELNONORVoltage O;

        internal Boolean isWired;

        public CMOS4078(IVBBApp solutionInfo) : base(solutionInfo, "4078")
		{
		}

        public override Int32 PinCount { get { return 14; } }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I0 = portInterface.getPin(CMOS4078_I0);
            I1 = portInterface.getPin(CMOS4078_I1);
            I2 = portInterface.getPin(CMOS4078_I2);
            I3 = portInterface.getPin(CMOS4078_I3);
            I4 = portInterface.getPin(CMOS4078_I4);
            I5 = portInterface.getPin(CMOS4078_I5);
            I6 = portInterface.getPin(CMOS4078_I6);
            I7 = portInterface.getPin(CMOS4078_I7);
            O = portInterface.getPin(CMOS4078_O);

            registerInputs(new IOpenBELNONORVoltage[] { I0, I1, I2, I3, I4, I5, I6, I7 });
            registerOutputs(new IOpenBELNONORVoltage[] { O }, 0.0);

            // Only the eight inputs are checked here, which is why sweepPins tests O separately.
            isWired = !AnyNull(new IOpenBELNONORVoltage[] { I0, I1, I2, I3, I4, I5, I6, I7 });
        }

        public override void sweepPins(Double elapsedTime)
        {
            if (isWired)
            {
                if (O != null)
                {
                    // Evaluation stops at the first high input. For example, I3 high gives a low
                    // output whatever the other inputs are.
                    O.BooleanVoltage = !(
                        I0.BooleanVoltage || I1.BooleanVoltage ||
                        I2.BooleanVoltage || I3.BooleanVoltage ||
                        I4.BooleanVoltage || I5.BooleanVoltage ||
                        I6.BooleanVoltage || I7.BooleanVoltage
                        );
                }
            }
        }
    }
}
