/*
 * Simulates a 14-pin logic package holding two three-input NOR gates and one inverter. DoWirePins
 * runs first and checks each gate's pins. If only some of a gate's pins are wired, it reports a
 * critical error. If all are wired, it fetches the pin voltages, registers the inputs as sinks and
 * the output as a source with VOLTAGE_LOW, and sets that gate's flag. sweepPins then recomputes
 * each flagged gate's output from its inputs on every sweep. The flags keep sweepPins away from
 * pin fields that stay null until DoWirePins fills them.
 */
using com.solvaria.interfaces;

namespace CMOS4000
{
    public class CMOS4000 : CMOS4K
    {
        #region NOR Gate 1
        private const int CMOS4000_I1 = 3;
        private const int CMOS4000_I2 = 4;
        private const int CMOS4000_I3 = 5;
        private const int CMOS4000_O1 = 6;

        /// <summary>
        /// Lists gate 1's pins so that one isAnyWiredPins or isAllWiredPins call covers all four;
        /// the other gates test their pins one by one.
        /// </summary>
        static readonly int[] NOR_GATE_1 = { CMOS4000_I1, CMOS4000_I2, CMOS4000_I3, CMOS4000_O1 };
 
        #endregion

        #region NOR Gate 2
        private const int CMOS4000_I4 = 11;
        private const int CMOS4000_I5 = 12;
        private const int CMOS4000_I6 = 13;
        private const int CMOS4000_O2 = 10;
        #endregion

        #region Inverter Gate
        private const int CMOS4000_I7 = 8; // Input
        private const int CMOS4000_O3 = 9; // Output
        #endregion

        #region Circuit Interfaces

        /// <summary>
        /// Pin voltage handles, null until DoWirePins assigns the set for a fully wired gate.
        /// </summary>
        internal IOpenBELNONORVoltage I1, I2, I3, I4, I5, I6, I7, O1, O2, O3;

        #endregion

        #region NOR Gate 1  Properties

        /// <summary>
        /// Set only when gate 1 is fully wired; sweepPins reads it before touching I1, I2, I3 or
        /// O1.
        /// </summary>
        internal bool NOR_GATE_1_Active = false;

        #endregion


        #region NOR Gate 2  Properties

        /// <summary>
        /// Flags for gate 2 and, below, for the inverter. DoWirePins sets each to true on full
        /// wiring and to false on partial wiring.
        /// </summary>
        internal bool my2isWired = false;
        internal bool my3isWired = false;

        #endregion 

        

        public CMOS4000(IVBBApp solutionInfo)
            : base(solutionInfo, "4000")
        {
            
        }

        public override int PinCount
        {
            get { return 14; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Check NOR Gate 1 -- it is wired
            if (portInterface.isAnyWiredPins(NOR_GATE_1))
            {
                // Check for complete wiring
                if (portInterface.isAllWiredPins(NOR_GATE_1))
                {
                    // O1  & I1, &I2, & I3 are joined  
                    I1 = portInterface.getPin(CMOS4000_I1);
                    I2 = portInterface.getPin(CMOS4000_I2);
                    I3 = portInterface.getPin(CMOS4000_I3);
                    O1 = portInterface.getPin(CMOS4000_O1);

                    I1.RegisterAsVoltageSink(this);
                    I2.RegisterAsVoltageSink(this);
                    I3.RegisterAsVoltageSink(this);
                    O1.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);
                    NOR_GATE_1_Active = true;
                }
                else
                {
                    // The gate's pins are not fetched or registered, and the remaining gates are
                    // still checked.
                    errors.addCriticalError("CMOS4000 NOR Gate 1 is only partially wired");
                }
            }
            // Check NOR Gate 2 -- it is wired
            if ((portInterface.isAWiredPin(CMOS4000_I4)) || (portInterface.isAWiredPin(CMOS4000_I5))
                || (portInterface.isAWiredPin(CMOS4000_I6)) || (portInterface.isAWiredPin(CMOS4000_O2)))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4000_I4) && (portInterface.isAWiredPin(CMOS4000_I5))
                && (portInterface.isAWiredPin(CMOS4000_I6)) && (portInterface.isAWiredPin(CMOS4000_O2)))
                {
                    // O2  & I4, &I5, & I6 are joined  
                    I4 = portInterface.getPin(CMOS4000_I4);
                    I5 = portInterface.getPin(CMOS4000_I5);
                    I6 = portInterface.getPin(CMOS4000_I6);
                    O2 = portInterface.getPin(CMOS4000_O2);

                    I4.RegisterAsVoltageSink(this);
                    I5.RegisterAsVoltageSink(this);
                    I6.RegisterAsVoltageSink(this);
                    O2.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);
                    my2isWired = true;
                }
                else
                {
                    errors.addCriticalError("CMOS4000 NOR Gate 2 is only partially wired");
                    my2isWired = false;
                }
            }
            // Check Inverter Gate -- it is wired
            if ((portInterface.isAWiredPin(CMOS4000_I7)) || (portInterface.isAWiredPin(CMOS4000_O3)))
            {
                // Check for complete wiring
                if (portInterface.isAWiredPin(CMOS4000_I7) 
                && (portInterface.isAWiredPin(CMOS4000_O3)))
                {
                    // O3 and I7 are joined  
                    I7 = portInterface.getPin(CMOS4000_I7);
                    O3 = portInterface.getPin(CMOS4000_O3);

                    I7.RegisterAsVoltageSink(this);
                    O3.RegisterAsVoltageSource(this, VBConstants.VOLTAGE_LOW);
                    my3isWired = true;
                }
                else
                {
                    errors.addCriticalError("CMOS4000 Inverter Gate is only partially wired");
                    my3isWired = false;
                }
            }

        }

        public override void sweepPins(double elapsedTime)
        {
            // in and out are NOT
            if (NOR_GATE_1_Active)
            {
                // NOR: the output is high only when every input is low. For example, inputs false,
                // false, true give false, and all false give true.
                O1.BooleanVoltage = (!I1.BooleanVoltage) && (!I2.BooleanVoltage) && (!I3.BooleanVoltage);
            }
            // in and out are NOT
            if (my2isWired)
            {
                O2.BooleanVoltage = (!I4.BooleanVoltage) && (!I5.BooleanVoltage) && (!I6.BooleanVoltage);
            }
            // in and out are NOT
            if (my3isWired)
            {
                O3.BooleanVoltage = (!I7.BooleanVoltage);
            }
        }
    }
}
