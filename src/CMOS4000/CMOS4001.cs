/*
 * Simulates a 14-pin package of four independent two-input NOR gates. DoWirePins checks each gate
 * in turn. A gate with no wired pins is left alone. Some but not all wired adds a critical error
 * and clears its flag. All three wired fetches the pins, registers both inputs as voltage sinks
 * and the output as a source with VOLTAGE_LOW, and sets the flag. sweepPins then drives each
 * flagged output to the NOR of its two inputs, so one badly wired gate never stops the others.
 * DoWirePins must run before sweepPins, since the pin fields are null until then.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4001 : CMOS4K
    {
        // 14 pin
        #region NOR Gate 1
        private const int CMOS4001_I1 = 1;
        /// <summary>
        /// Gate 1 uses inputs 1 and 2 with output 3. Gates 2 and 4 put their output on the
        /// lower-numbered pin (4 and 11), while gate 3 outputs on 10 after inputs 8 and 9.
        /// </summary>
        private const int CMOS4001_I2 = 2;
        private const int CMOS4001_O1 = 3;

        #endregion

        #region NOR Gate 2

        private const int CMOS4001_I3 = 5;
        private const int CMOS4001_I4 = 6;
        private const int CMOS4001_O2 = 4;
        #endregion

        #region NOR Gate 3

        private const int CMOS4001_I5 = 8;
        private const int CMOS4001_I6 = 9;
        private const int CMOS4001_O3 = 10;
        #endregion

        #region NOR Gate 4

        private const int CMOS4001_I7 = 12;
        private const int CMOS4001_I8 = 13;
        private const int CMOS4001_O4 = 11;
        #endregion


        #region Circuit Interfaces

        // Define IOpenBELNONORVoltage Interfaces
        internal IOpenBELNONORVoltage I1, I2, I3, I4, I5, I6, I7, I8, O1, O2, O3, O4;

        #endregion

        #region NOR Gate Properties
        /// <summary>
        /// Used to verify if circuit is wired
        /// </summary>
        internal bool my1isWired = false;
        /// <summary>
        /// Flags for gates 2, 3 and 4. DoWirePins sets them like my1isWired, and sweepPins reads
        /// them before it touches that gate's pins.
        /// </summary>
        internal bool my2isWired = false;
        internal bool my3isWired = false;
        internal bool my4isWired = false;
        #endregion


        /// <summary>
        /// Hands solutionInfo and "4001" to the CMOS4K base constructor.
        /// </summary>
        public CMOS4001(IVBBApp solutionInfo)
            : base(solutionInfo, "4001")
        {
        }

        public override int PinCount
        {
            get { return 14; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // If any pin of gate 1 is wired, the gate counts as in use, so the full check below
            // must then pass.
            if (portInterface.isAWiredPin(CMOS4001_I1) || portInterface.isAWiredPin(CMOS4001_I2) || portInterface.isAWiredPin(CMOS4001_O1))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4001_I1) && (portInterface.isAWiredPin(CMOS4001_I2)) && (portInterface.isAWiredPin(CMOS4001_O1)))
                {
                    // O1  & I1, &I2 are joined  
                    I1 = portInterface.getPin(CMOS4001_I1);
                    I2 = portInterface.getPin(CMOS4001_I2);
                    O1 = portInterface.getPin(CMOS4001_O1);

                    I1.RegisterAsVoltageSink(this);
                    I2.RegisterAsVoltageSink(this);
                    O1.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);

                    my1isWired = true;
                }
                else
                {
                    // Partial wiring is reported but does not stop the checks for gates 2 to 4.
                    // The flag is cleared so that sweepPins skips this gate.
                    errors.addCriticalError("CMOS 4001 NOR Gate 1 is only partially wired");
                    my1isWired = false;
                }
            }
            // Gate 2 repeats the pattern on inputs 5 and 6 with output 4.
            if (portInterface.isAWiredPin(CMOS4001_I3) || portInterface.isAWiredPin(CMOS4001_I4) || portInterface.isAWiredPin(CMOS4001_O2))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4001_I3) && (portInterface.isAWiredPin(CMOS4001_I4)) && (portInterface.isAWiredPin(CMOS4001_O2)))
                {
                    // O2  & I3, &I4 are joined  
                    I3 = portInterface.getPin(CMOS4001_I3);
                    I4 = portInterface.getPin(CMOS4001_I4);
                    O2 = portInterface.getPin(CMOS4001_O2);

                    I3.RegisterAsVoltageSink(this);
                    I4.RegisterAsVoltageSink(this);
                    O2.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);
                    my2isWired = true;
                }
                else
                {
                    errors.addCriticalError("CMOS 4001 NOR Gate 2 is only partially wired");
                    my2isWired = false;
                }
            }
            if (portInterface.isAWiredPin(CMOS4001_I5) || portInterface.isAWiredPin(CMOS4001_I6) || portInterface.isAWiredPin(CMOS4001_O3))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4001_I5) && (portInterface.isAWiredPin(CMOS4001_I6)) && (portInterface.isAWiredPin(CMOS4001_O3)))
                {
                    // O3  & I5, &I6 are joined  
                    I5 = portInterface.getPin(CMOS4001_I5);
                    I6 = portInterface.getPin(CMOS4001_I6);
                    O3 = portInterface.getPin(CMOS4001_O3);

                    I5.RegisterAsVoltageSink(this);
                    I6.RegisterAsVoltageSink(this);
                    O3.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);
                    my3isWired = true;
                }
                else
                {
                    errors.addCriticalError("CMOS 4001 NOR Gate 3 is only partially wired");
                    my3isWired = false;
                }
            }
            if (portInterface.isAWiredPin(CMOS4001_I7) || portInterface.isAWiredPin(CMOS4001_I8) || portInterface.isAWiredPin(CMOS4001_O4))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4001_I7) && (portInterface.isAWiredPin(CMOS4001_I8)) && (portInterface.isAWiredPin(CMOS4001_O4)))
                {
                    // O4  & I7, &I8 are joined  
                    I7 = portInterface.getPin(CMOS4001_I7);
                    I8 = portInterface.getPin(CMOS4001_I8);
                    O4 = portInterface.getPin(CMOS4001_O4);

                    I7.RegisterAsVoltageSink(this);
                    I8.RegisterAsVoltageSink(this);
                    O4.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);
                    my4isWired = true;
                }
                else
                {
                    errors.addCriticalError("CMOS 4001 NOR Gate 4 is only partially wired");
                    my4isWired = false;
                }
            }
        }


        /// <summary>
        /// Recomputes each wired gate from its current input voltages; a gate whose flag is false
        /// is not written.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            // outputs O1, O2, O3 and O4 are NOR with inputs I1-I8
            if (my1isWired)
            {
                // Worked example: I1 false and I2 false give true, while I1 true with any I2 gives
                // false.
                O1.BooleanVoltage = (!I1.BooleanVoltage) && (!I2.BooleanVoltage);
            }
            if (my2isWired)
            {
                O2.BooleanVoltage = (!I3.BooleanVoltage) && (!I4.BooleanVoltage);
            }
            if (my3isWired)
            {
                O3.BooleanVoltage = (!I5.BooleanVoltage) && (!I6.BooleanVoltage);
            }
            if (my4isWired)
            {
                O4.BooleanVoltage = (!I7.BooleanVoltage) && (!I8.BooleanVoltage);
            }
        }
    }
}
