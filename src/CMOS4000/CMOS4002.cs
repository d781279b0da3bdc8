/*
 * Simulates a 14-pin package of two four-input NOR gates. DoWirePins treats each gate as a unit of
 * five pins. None wired means the gate is unused, and some wired adds a critical error and clears
 * its flag. All wired fetches the pins, registers the four inputs as sinks and the output as a
 * source with VOLTAGE_LOW, and sets the flag. sweepPins then writes each flagged gate's output as
 * the NOR of its four inputs. It relies on DoWirePins having run, since the pin fields are null
 * before that.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4002 : CMOS4K
    {

        // 14 pin
        #region Gate 1
        private const int CMOS4002_O1 = 1;
        /// <summary>
        /// Gate 1 puts its output on pin 1, ahead of inputs 2 to 5; gate 2 takes inputs 9 to 12 and
        /// outputs on 13.
        /// </summary>
        private const int CMOS4002_I1 = 2;
        private const int CMOS4002_I2 = 3;
        private const int CMOS4002_I3 = 4;
        private const int CMOS4002_I4 = 5;
        #endregion

        #region NOR Gate 2
        private const int CMOS4002_I5 = 9;
        private const int CMOS4002_I6 = 10;
        private const int CMOS4002_I7 = 11;
        private const int CMOS4002_I8 = 12;
        private const int CMOS4002_O2 = 13;
        #endregion

        #region Circuit Interfaces

        // Define IOpenBELNONORVoltage Interfaces
        internal IOpenBELNONORVoltage I1, I2, I3, I4, I5, I6, I7, I8, O1, O2;

        #endregion

        #region NOR Gate Properties
        /// <summary>
        /// Used to verify if circuit is wired
        /// </summary>
        internal bool my1isWired = false;
        internal bool my2isWired = false;
        #endregion


        /// <summary>
        /// Passes solutionInfo and "4002" to the CMOS4K base.
        /// </summary>
        public CMOS4002(IVBBApp solutionInfo)
            : base(solutionInfo, "4002")
        {
        }

        public override int PinCount
        {
            get { return 14; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Any one of the five gate 1 pins being wired is enough to require all five.
            if (portInterface.isAWiredPin(CMOS4002_I1) || portInterface.isAWiredPin(CMOS4002_I2) || portInterface.isAWiredPin(CMOS4002_I3)
                || portInterface.isAWiredPin(CMOS4002_I4) || portInterface.isAWiredPin(CMOS4002_O1))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4002_I1) && (portInterface.isAWiredPin(CMOS4002_I2))
                    && (portInterface.isAWiredPin(CMOS4002_I3)) && (portInterface.isAWiredPin(CMOS4002_I4))
                    && (portInterface.isAWiredPin(CMOS4002_O1)))
                {
                    // O1  & I1, &I2, &I3, & I4 are joined  
                    I1 = portInterface.getPin(CMOS4002_I1);
                    I2 = portInterface.getPin(CMOS4002_I2);
                    I3 = portInterface.getPin(CMOS4002_I3);
                    I4 = portInterface.getPin(CMOS4002_I4);
                    O1 = portInterface.getPin(CMOS4002_O1);

                    I1.RegisterAsVoltageSink(this);
                    I2.RegisterAsVoltageSink(this);
                    I3.RegisterAsVoltageSink(this);
                    I4.RegisterAsVoltageSink(this);
                    O1.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);

                    my1isWired = true;
                }
                else
                {
                    // Gate 2 is still checked after this error.
                    errors.addCriticalError("CMOS 4002 NOR Gate 1 is only partially wired");
                    my1isWired = false;
                }
            }
            if (portInterface.isAWiredPin(CMOS4002_I5) || portInterface.isAWiredPin(CMOS4002_I6) || portInterface.isAWiredPin(CMOS4002_I7) 
                || portInterface.isAWiredPin(CMOS4002_I8) || portInterface.isAWiredPin(CMOS4002_O2))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4002_I5) && (portInterface.isAWiredPin(CMOS4002_I6))
                    && (portInterface.isAWiredPin(CMOS4002_I7) && (portInterface.isAWiredPin(CMOS4002_I8))
                    && (portInterface.isAWiredPin(CMOS4002_O2))))
                {
                    // O2  & I5, &I6, &I7, & I8 are joined  
                    I5 = portInterface.getPin(CMOS4002_I5);
                    I6 = portInterface.getPin(CMOS4002_I6);
                    I7 = portInterface.getPin(CMOS4002_I7);
                    I8 = portInterface.getPin(CMOS4002_I8);
                    O2 = portInterface.getPin(CMOS4002_O2);

                    I5.RegisterAsVoltageSink(this);
                    I6.RegisterAsVoltageSink(this);
                    I7.RegisterAsVoltageSink(this);
                    I8.RegisterAsVoltageSink(this);
                    O2.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);
                    my2isWired = true;
                }
                else
                {
                    errors.addCriticalError("CMOS 4002 NOR Gate 2 is only partially wired");
                    my2isWired = false;
                }
            }
        }

        /// <summary>
        /// Each flag guards its gate, so pin fields that were never assigned are not read.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            if (my1isWired)
            {
                // Worked example: four false inputs give true, and any true input, such as I3,
                // gives false.
                O1.BooleanVoltage = (!I1.BooleanVoltage) && (!I2.BooleanVoltage) && (!I3.BooleanVoltage) && (!I4.BooleanVoltage);
            }
            if (my2isWired)
            {
                O2.BooleanVoltage = (!I5.BooleanVoltage) && (!I6.BooleanVoltage) && (!I7.BooleanVoltage) && (!I8.BooleanVoltage);
            }
        }
    }
}
