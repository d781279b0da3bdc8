/*
 * Simulates a set of CMOS logic chips (shift registers, NAND gates, D flip-flops and an
 * enable-gated buffer) as components derived from CMOS4K. Each class maps package pin numbers to
 * pin objects in DoWirePins, registers those pins as inputs and outputs, and then recomputes its
 * outputs in sweepPins from the current input levels and clock edges. DoWirePins must run first,
 * because the pin fields stay null until it does and the sweep code relies on the wired flags or
 * null checks based on them. Clocked parts keep their state in integer fields that persist between
 * sweeps, while the gates keep none. The buffer also overrides step to register the outputs of any
 * group whose enable is low.
 */
using System;
using com.solvaria.interfaces;

namespace CMOS4000
{
    // 14 Pin Packages
    #region 14 Pin packages
    public class CMOS4006 : CMOS4K //18stage Shift register
    {
        /// <summary>
        /// Package pin numbers for each signal, passed to getPin in DoWirePins, so changing one
        /// rewires the simulated chip. There are four data inputs DA to DD, one clock, and output
        /// taps named after the stage they read.
        /// </summary>
        const int CMOS4006_DA = 1;
        const int CMOS4006_DB = 5;
        const int CMOS4006_DC = 4;
        const int CMOS4006_DD = 6;
        const int CMOS4006_CP = 3;
        const int CMOS4006_O3A = 13;
        const int CMOS4006_O3B = 10;
        const int CMOS4006_O4C = 12;
        const int CMOS4006_O3C = 11;
        const int CMOS4006_O4D = 9;
        const int CMOS4006_O3D = 8;

        /// <summary>
        /// Pin objects returned by getPin. Any of them may be null when that pin is not connected,
        /// so every use below is guarded.
        /// </summary>
        internal IOpenBELNONORVoltage DA;
        internal IOpenBELNONORVoltage DB;
        internal IOpenBELNONORVoltage DC;
        internal IOpenBELNONORVoltage DD;
        internal IOpenBELNONORVoltage O3A;
        internal IOpenBELNONORVoltage O3B;
        internal IOpenBELNONORVoltage O4C;
        internal IOpenBELNONORVoltage O3C;
        internal IOpenBELNONORVoltage O4D;
        internal IOpenBELNONORVoltage O3D;
        internal IOpenBELNONORVoltage CP;
        /// <summary>
        /// Set only when the clock pin exists. sweepPins tests it before reading CP, so a chip with
        /// no clock never shifts and never touches a null CP.
        /// </summary>
        internal bool isWired;
        /// <summary>
        /// One shift history per data line. Bit 0 holds the most recent sample, and each clock
        /// moves older samples up one bit. They start at zero, so all taps read low until a high
        /// input has been shifted far enough.
        /// </summary>
        internal int AShifter;
        internal int BShifter;
        internal int CShifter;
        internal int DShifter;
        public CMOS4006(IVBBApp solutionInfo)
            : base(solutionInfo, "4006") 
        {  
        }

        public override int PinCount
        {
            get { return 14; }
        }
        
        /// <summary>
        /// Looks up every pin, but registers the data inputs and clock as sinks and the six taps as
        /// sources only when the clock is connected. Without a clock, none of the pins are
        /// registered at all.
        /// </summary>
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            DA = portInterface.getPin(CMOS4006_DA);
            DB = portInterface.getPin(CMOS4006_DB);
            DC = portInterface.getPin(CMOS4006_DC);
            DD = portInterface.getPin(CMOS4006_DD);
            O3A = portInterface.getPin(CMOS4006_O3A);
            O3B = portInterface.getPin(CMOS4006_O3B);
            O4C = portInterface.getPin(CMOS4006_O4C);
            O3C = portInterface.getPin(CMOS4006_O3C);
            O4D = portInterface.getPin(CMOS4006_O4D);
            O3D = portInterface.getPin(CMOS4006_O3D);
            CP = portInterface.getPin(CMOS4006_CP);
            if (CP != null)
            {
                isWired = true;
                CP.RegisterAsVoltageSink(this);
                if (DA != null)
                    DA.RegisterAsVoltageSink(this);
                if (DB != null)
                    DB.RegisterAsVoltageSink(this);
                if (DC != null)
                    DC.RegisterAsVoltageSink(this);
                if (DD != null)
                    DD.RegisterAsVoltageSink(this);
                if (O3A != null)
                    O3A.RegisterAsVoltageSource(this, 0);
                if (O3B != null)
                    O3B.RegisterAsVoltageSource(this, 0);
                if (O4C != null)
                    O4C.RegisterAsVoltageSource(this, 0);
                if (O3C != null)
                    O3C.RegisterAsVoltageSource(this, 0);
                if (O4D != null)
                    O4D.RegisterAsVoltageSource(this, 0);
                if (O3D != null)
                    O3D.RegisterAsVoltageSource(this, 0);
            }
        }

        /// <summary>
        /// Shifts the history left by one and puts the current level of the data pin into bit 0; a
        /// missing pin shifts in a zero. Bits pushed past the top of the int are dropped by the
        /// shift, which does not matter here because only bits 3 and 4 are ever read.
        /// </summary>
        private int shift( int val, IOpenBELNONORVoltage pin)
        {
            val = val << 1;
            if( pin != null && pin.isHigh() )
                return val +1;
            return val;
        }
        public override void sweepPins(double elapsedTime)
        {
            // All four histories advance together once per falling clock edge, and each is sampled
            // before any output is updated.
            if (isWired && CP.FallingEdge) //old style rising edge for clock is falling
            {
                AShifter = shift(AShifter, DA);
                BShifter = shift(BShifter, DB);
                CShifter = shift(CShifter, DC);
                DShifter = shift(DShifter, DD);
                // Bit 3 (0x8) holds the sample taken three edges earlier and bit 4 (0x10) the one
                // taken four edges earlier. Example: DA high on one falling edge and low
                // afterwards makes AShifter 1, 2, 4, 8, so O3A goes high on the fourth edge
                // counting the sampling one. It drops again on the fifth, when the value becomes
                // 16.
                if (O3A != null)
                     O3A.BooleanVoltage = ( AShifter & 0x8) != 0;
                if (O3B != null)
                    O3B.BooleanVoltage = (BShifter & 0x8) != 0;
                if (O4C != null)
                    O4C.BooleanVoltage =( CShifter & 0x10) != 0;
                if (O3C != null)
                    O3C.BooleanVoltage = (CShifter & 0x8) != 0;
                if (O4D != null)
                    O4D.BooleanVoltage = (DShifter & 0x10) != 0;
                if (O3D != null)
                   O3D.BooleanVoltage = (DShifter & 0x8) != 0;
            }
        } 
    }

 
    #region 4k stubs

    /// <summary>
    /// Six buffer channels in two enable groups: E2 gates I1 to I4 onto O1 to O4, and E4 gates I5
    /// and I6 onto O5 and O6. The inverted flag, false here, is passed along with every channel so
    /// a subclass can reuse the same logic as an inverter.
    /// </summary>
    public class CMOS40097 : CMOS4K
    {
        const int CMOS40097_E2 = 15;
        const int CMOS40097_E4 = 1;
        const int CMOS40097_I1 = 2;
        const int CMOS40097_I2 = 4;
        const int CMOS40097_I3 = 6;
        const int CMOS40097_I4 = 10;
        const int CMOS40097_I5 = 14;
        const int CMOS40097_I6 = 12;
        const int CMOS40097_O1 = 3;
        const int CMOS40097_O2 = 5;
        const int CMOS40097_O3 = 7;
        const int CMOS40097_O4 = 9;
        const int CMOS40097_O5 = 13;
        const int CMOS40097_O6 = 11;
        internal IOpenBELNONORVoltage I1;
        internal IOpenBELNONORVoltage I2;
        internal IOpenBELNONORVoltage I3;
        internal IOpenBELNONORVoltage I4;
        internal IOpenBELNONORVoltage I5;
        internal IOpenBELNONORVoltage I6;
        internal IOpenBELNONORVoltage E2;
        internal IOpenBELNONORVoltage E4;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage O2;
        internal IOpenBELNONORVoltage O3;
        internal IOpenBELNONORVoltage O4;
        internal IOpenBELNONORVoltage O5;
        internal IOpenBELNONORVoltage O6;
        internal bool isWired;
        /// <summary>
        /// Passed to every registerOutputs and bufferPins call, so this one flag switches all six
        /// channels at once; CMOS40098 sets it in its constructor.
        /// </summary>
        protected internal bool inverted;
        protected internal String libName = "40097";
        public CMOS40097(IVBBApp solutionInfo) : base(solutionInfo, "40097") { }

        public override int PinCount
        {
            get { return 16; }
        }

        /// <summary>
        /// Only the inputs and enables are registered here. Outputs are registered later, when an
        /// enable is seen falling in sweepPins or low in step.
        /// </summary>
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS40097_I1);
            I2 = portInterface.getPin(CMOS40097_I2);
            I3 = portInterface.getPin(CMOS40097_I3);
            I4 = portInterface.getPin(CMOS40097_I4);
            I5 = portInterface.getPin(CMOS40097_I5);
            I6 = portInterface.getPin(CMOS40097_I6);
            E2 = portInterface.getPin(CMOS40097_E2);
            E4 = portInterface.getPin(CMOS40097_E4);
            O1 = portInterface.getPin(CMOS40097_O1);
            O2 = portInterface.getPin(CMOS40097_O2);
            O3 = portInterface.getPin(CMOS40097_O3);
            O4 = portInterface.getPin(CMOS40097_O4);
            O5 = portInterface.getPin(CMOS40097_O5);
            O6 = portInterface.getPin(CMOS40097_O6);

            registerInputs(I1, I2, I3, I4, I5, I6, E2, E4);

        }

        /// <summary>
        /// Each group is handled on its own, and a missing enable pin means that group's outputs
        /// are never touched. A falling enable edge registers the group's outputs against its
        /// inputs, a rising edge unregisters them, and on any other sweep bufferPins is called with
        /// the same pins.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            //buffer/invert the pins
            if (E2 != null)
            {
                if (E2.FallingEdge)
                {
                    // registerOutputs takes the output array first and the input array second,
                    // while bufferPins below takes inputs first. Swapping the arrays when editing
                    // one of these calls would bind the wrong pins.
                    registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3, O4 },
                                    new IOpenBELNONORVoltage[] { I1, I2, I3, I4 }, inverted);
                }
                else if (E2.RisingEdge)
                {
                    unRegisterOutputs(O1, O2, O3, O4);
                }
                else
                {
                    //always buffer..
                    bufferPins(new IOpenBELNONORVoltage[] { I1, I2, I3, I4 },
                              new IOpenBELNONORVoltage[] { O1, O2, O3, O4 }, inverted);
                }
            }

            if (E4!=null)
            {
                if (E4.FallingEdge)
                {
                    registerOutputs(new IOpenBELNONORVoltage[] { O5, O6 },
                                    new IOpenBELNONORVoltage[] { I5, I6 }, inverted);
                }
                else if (E4.RisingEdge)
                {
                    unRegisterOutputs(O5, O6);
                }
                else
                {
                    //always buffer..
                    bufferPins(new IOpenBELNONORVoltage[] { I5, I6 },
                              new IOpenBELNONORVoltage[] { O5, O6 }, inverted);
                }
            }
        }

        /// <summary>
        /// Registers outputs again for every group whose enable is currently low, so a group
        /// enabled from the start gets its outputs registered even if no falling edge is ever seen.
        /// It then calls info.notifyNeverChanges and returns 0 whatever the pin states are.
        /// </summary>
        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            //buffer/invert the pins
            if (E2 != null && E2.isLow())
            {
                registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3, O4 },
                                new IOpenBELNONORVoltage[] { I1, I2, I3, I4 }, inverted);
            }

            if (E4 != null && E4.isLow())
            {
                registerOutputs(new IOpenBELNONORVoltage[] { O5, O6 },
                                new IOpenBELNONORVoltage[] { I5, I6 }, inverted);
            }

            info.notifyNeverChanges();
            return 0;
        }

    }
    /// <summary>
    /// Identical logic with inverted set to true, so every channel takes the inverting path of
    /// registerOutputs and bufferPins.
    /// </summary>
    public class CMOS40098 : CMOS40097
    {
        public CMOS40098(IVBBApp solutionInfo)
            : base(solutionInfo)
        {
            // These assignments run after the base constructor, which received "40097". They
            // replace that name with "40098", and ClassName is set here for the same reason.
            libName = "40098";
            inverted = true;
            this.ClassName = "40098";
        }
    }
    #endregion


    /// <summary>
    /// Four independent two-input NAND gates: pins 1 and 2 drive pin 3, 5 and 6 drive 4, 8 and 9
    /// drive 10, and 12 and 13 drive 11.
    /// </summary>
    public class CMOS4011 : CMOS4K //Quad NAND Gate
    {
        private const int CMOS4011_I1 = 1;
        private const int CMOS4011_I2 = 2;
        private const int CMOS4011_I3 = 5;
        private const int CMOS4011_I4 = 6;
        private const int CMOS4011_I5 = 8;
        private const int CMOS4011_I6 = 9;
        private const int CMOS4011_I7 = 12;
        private const int CMOS4011_I8 = 13;
        const int CMOS4011_O1 = 3;
        const int CMOS4011_O2 = 4;
        const int CMOS4011_O3 = 10;
        const int CMOS4011_O4 = 11;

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
        /// One flag per gate, true only when its output and both of its inputs are connected.
        /// sweepPins checks the flag, so a partly wired gate is skipped instead of dereferencing a
        /// null pin.
        /// </summary>
        internal bool my1isWired;
        internal bool my2isWired;
        internal bool my3isWired;
        internal bool my4isWired;


        public CMOS4011(IVBBApp solutionInfo)
            : base(solutionInfo, "4011") 
        {  
        }

        public override int PinCount
        {
            get { return 14; }
        }
        
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS4011_I1);
            I2 = portInterface.getPin(CMOS4011_I2);
            I3 = portInterface.getPin(CMOS4011_I3);
            I4 = portInterface.getPin(CMOS4011_I4);
            I5 = portInterface.getPin(CMOS4011_I5);
            I6 = portInterface.getPin(CMOS4011_I6);
            I7 = portInterface.getPin(CMOS4011_I7);
            I8 = portInterface.getPin(CMOS4011_I8);
            O1 = portInterface.getPin(CMOS4011_O1);
            O2 = portInterface.getPin(CMOS4011_O2);
            O3 = portInterface.getPin(CMOS4011_O3);
            O4 = portInterface.getPin(CMOS4011_O4);

            // All pins are handed over for registration without null checks; whether a gate is
            // evaluated is decided separately by the flags set just below.
            registerInputs(I1, I2, I3, I4, I5, I6, I7, I8);

            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2, O3, O4 }, 0);

             my1isWired = O1 != null && I1 != null && I2 != null;
             my2isWired = O2 != null && I3 != null && I4 != null;
             my3isWired = O3 != null && I5 != null && I6 != null;     
             my4isWired = O4 != null && I7 != null && I8 != null;
        }

        /// <summary>
        /// Purely combinational, so every fully wired gate is recomputed from the current input
        /// levels on each sweep. Example: I1 high and I2 low give O1 high; only both inputs high
        /// give O1 low.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            if (my1isWired)
                O1.BooleanVoltage = !(I1.BooleanVoltage && I2.BooleanVoltage);

            if (my2isWired)
                O2.BooleanVoltage = !(I3.BooleanVoltage && I4.BooleanVoltage);

            if (my3isWired)
                O3.BooleanVoltage = !(I5.BooleanVoltage && I6.BooleanVoltage);

            if (my4isWired)
                O4.BooleanVoltage = !(I7.BooleanVoltage && I8.BooleanVoltage);
        }
    }

    /// <summary>
    /// Two four-input NAND gates: pins 2 to 5 drive pin 1, and pins 9 to 12 drive pin 13.
    /// </summary>
    public class CMOS4012 : CMOS4K //4 I/P NAND Gate
    {
        private const int CMOS4012_I1 = 2;
        private const int CMOS4012_I2 = 3;
        private const int CMOS4012_I3 = 4;
        private const int CMOS4012_I4 = 5;
        private const int CMOS4012_I5 = 9;
        private const int CMOS4012_I6 = 10;
        private const int CMOS4012_I7 = 11;
        private const int CMOS4012_I8 = 12;
        const int CMOS4012_O1 = 1;
        const int CMOS4012_O2 = 13;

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
        internal bool my1isWired;
        internal bool my2isWired;
        internal bool my3isWired;
        internal bool my4isWired;


        public CMOS4012(IVBBApp solutionInfo)
            : base(solutionInfo, "4012")
        {
        }

        public override int PinCount
        {
            get { return 14; }
        }

        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            I1 = portInterface.getPin(CMOS4012_I1);
            I2 = portInterface.getPin(CMOS4012_I2);
            I3 = portInterface.getPin(CMOS4012_I3);
            I4 = portInterface.getPin(CMOS4012_I4);
            I5 = portInterface.getPin(CMOS4012_I5);
            I6 = portInterface.getPin(CMOS4012_I6);
            I7 = portInterface.getPin(CMOS4012_I7);
            I8 = portInterface.getPin(CMOS4012_I8);

            O1 = portInterface.getPin(CMOS4012_O1);
            O2 = portInterface.getPin(CMOS4012_O2);

            registerInputs(I1, I2, I3, I4, I5, I6, I7, I8);

            registerOutputs(new IOpenBELNONORVoltage[] { O1, O2 }, 0);

            // A gate is evaluated only when its output and all four inputs are connected, so a
            // single floating input disables the whole gate.
            my1isWired = O1 != null && I1 != null && I2 != null && I3 != null && I4 != null;
            my2isWired = O2 != null && I5 != null && I6 != null && I7 != null && I8 != null;
        }

        /// <summary>
        /// Example: I1 to I4 all high drive O1 low, and any one of them low drives it high.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            if (my1isWired)
                O1.BooleanVoltage = !(I1.BooleanVoltage && I2.BooleanVoltage && I3.BooleanVoltage && I4.BooleanVoltage);

            if (my2isWired)
                O2.BooleanVoltage = !(I5.BooleanVoltage && I6.BooleanVoltage && I7.BooleanVoltage && I8.BooleanVoltage);
        }
    }
    /// <summary>
    /// Two independent D flip-flops, each with a set input (SD), a clear input (CD), a clock and D
    /// input, and a true and a complemented output.
    /// </summary>
    public class CMOS4013 : CMOS4K //Dual D Flip/Flop
    {
        const int CMOS4013_SD1 = 6;
        const int CMOS4013_D1 = 5;
        const int CMOS4013_CP1 = 3;
        const int CMOS4013_CD1 = 4;
        const int CMOS4013_O1N = 2;
        const int CMOS4013_O1 = 1;
        const int CMOS4013_SD2 = 8;
        const int CMOS4013_D2 = 9;
        const int CMOS4013_CP2 = 11;
        const int CMOS4013_CD2 = 10;
        const int CMOS4013_O2N = 12;
        const int CMOS4013_O2 = 13;

        internal IOpenBELNONORVoltage SD1;
        internal IOpenBELNONORVoltage D1;
        internal IOpenBELNONORVoltage CP1;
        internal IOpenBELNONORVoltage CD1;
        internal IOpenBELNONORVoltage O1N;
        internal IOpenBELNONORVoltage O1;
        internal IOpenBELNONORVoltage SD2;
        internal IOpenBELNONORVoltage D2;
        internal IOpenBELNONORVoltage CP2;
        internal IOpenBELNONORVoltage CD2;
        internal IOpenBELNONORVoltage O2N;
        internal IOpenBELNONORVoltage O2;

        internal bool my1isWired;
        internal bool my2isWired;

        public CMOS4013(IVBBApp solutionInfo)
            : base(solutionInfo, "4013") 
        {  
        }

        public override int PinCount
        {
            get { return 14; }
        }
        
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            SD1 = portInterface.getPin(CMOS4013_SD1);
            D1 = portInterface.getPin(CMOS4013_D1);
            CP1 = portInterface.getPin(CMOS4013_CP1);
            CD1 = portInterface.getPin(CMOS4013_CD1);
            O1N = portInterface.getPin(CMOS4013_O1N);
            O1 = portInterface.getPin(CMOS4013_O1);
            SD2 = portInterface.getPin(CMOS4013_SD2);
            D2 = portInterface.getPin(CMOS4013_D2);
            CP2 = portInterface.getPin(CMOS4013_CP2);
            CD2 = portInterface.getPin(CMOS4013_CD2);
            O2N = portInterface.getPin(CMOS4013_O2N);
            O2 = portInterface.getPin(CMOS4013_O2);
            registerInputs( SD1,D1, CP1, CD1, SD2,D2, CP2, CD2);
            registerOutputs(new IOpenBELNONORVoltage[] { O1N, O1, O2N, O2 }, 0);
           // Each half is simulated only when all six of its pins are connected, so set and clear
           // must be wired to something for the clock to have any effect.
           my1isWired = SD1!= null && D1 != null && CP1 != null && CD1 != null && O1N != null && O1 != null;
           my2isWired = SD2 != null && D2 != null && CP2 != null && CD2 != null && O2N != null && O2 != null;
        }
        /// <summary>
        /// Set and clear are tested on every sweep before the clock, so they override it: SD high
        /// forces O1 high, CD high forces it low, and both high drive O1 and O1N high together.
        /// Only with SD and CD both low does a rising CP edge copy D to O1 and its inverse to O1N,
        /// and between edges the outputs keep their last values.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            if (my1isWired)
            {
                if (SD1.isHigh())
                {
                    if (CD1.isHigh())
                    {
                        O1.setHigh();
                        O1N.setHigh();
                    }
                    else
                    {
                        O1.setHigh();
                        O1N.setLow();
                    }
                }
                else
                {
                    if (CD1.isHigh())
                    {
                        O1.setLow();
                        O1N.setHigh();
                    }
                    else
                    {
                        if (CP1.RisingEdge)
                        {
                            O1.BooleanVoltage = D1.BooleanVoltage;
                            O1N.BooleanVoltage = !(D1.BooleanVoltage);
                        }
                    }
                }
            }               
            // The second flip-flop repeats the same priority with its own pins, so a change to one
            // half must be mirrored in the other.
            if (my2isWired)
            {
                if (SD2.isHigh())
                {
                    if (CD2.isHigh())
                    {
                        O2.setHigh();
                        O2N.setHigh();
                    }
                    else
                    {
                        O2.setHigh();
                        O2N.setLow();
                    }
                }
                else
                {
                    if (CD2.isHigh())
                    {
                        O2.setLow();
                        O2N.setHigh();
                    }
                    else
                    {
                        if (CP2.RisingEdge)
                        {
                            O2.BooleanVoltage = D2.BooleanVoltage;
                            O2N.BooleanVoltage = !(D2.BooleanVoltage);
                        }
                    }
                }
            }
        }

    }

    #endregion

    #region 16 Pin packages

    /// <summary>
    /// An eight-stage register that, on each rising clock edge, either loads P0 to P7 in parallel
    /// or shifts in DS. Only stages 5, 6 and 7 are brought out to pins.
    /// </summary>
    public class CMOS4014 : CMOS4K //8stage Shift register
    {
        const int CMOS4014_CP = 10;
        const int CMOS4014_DS = 11;
        const int CMOS4014_PE = 9;
        const int CMOS4014_P0 = 7;
        const int CMOS4014_P1 = 6;
        const int CMOS4014_P2 = 5;
        const int CMOS4014_P3 = 4;
        const int CMOS4014_P4 = 13;
        const int CMOS4014_P5 = 14;
        const int CMOS4014_P6 = 15;
        const int CMOS4014_P7 = 1;
        const int CMOS4014_O5 = 2;
        const int CMOS4014_O6 = 12;
        const int CMOS4014_O7 = 3;

        internal IOpenBELNONORVoltage CP;
        internal IOpenBELNONORVoltage DS;
        internal IOpenBELNONORVoltage PE;
        internal IOpenBELNONORVoltage P0;
        internal IOpenBELNONORVoltage P1;
        internal IOpenBELNONORVoltage P2;
        internal IOpenBELNONORVoltage P3;
        internal IOpenBELNONORVoltage P4;
        internal IOpenBELNONORVoltage P5;
        internal IOpenBELNONORVoltage P6;
        internal IOpenBELNONORVoltage P7;
        internal IOpenBELNONORVoltage O5;
        internal IOpenBELNONORVoltage O6;
        internal IOpenBELNONORVoltage O7;
        internal bool isWired;
        /// <summary>
        /// Holds the register contents between sweeps and starts at zero. Shifting also builds up
        /// bits above bit 7, but those are never read.
        /// </summary>
        int shiftValue;
        public CMOS4014(IVBBApp solutionInfo)
            : base(solutionInfo, "4014") 
        {  
        }

        public override int PinCount
        {
            get { return 16; }
        }
        
        public override void DoWirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            CP = portInterface.getPin(CMOS4014_CP);
            DS = portInterface.getPin(CMOS4014_DS);
            PE = portInterface.getPin(CMOS4014_PE);
            P0 = portInterface.getPin(CMOS4014_P0);
            P1 = portInterface.getPin(CMOS4014_P1);
            P2 = portInterface.getPin(CMOS4014_P2);
            P3 = portInterface.getPin(CMOS4014_P3);
            P4 = portInterface.getPin(CMOS4014_P4);
            P5 = portInterface.getPin(CMOS4014_P5);
            P6 = portInterface.getPin(CMOS4014_P6);
            P7 = portInterface.getPin(CMOS4014_P7);
            O5 = portInterface.getPin(CMOS4014_O5);
            O6 = portInterface.getPin(CMOS4014_O6);
            O7 = portInterface.getPin(CMOS4014_O7);

            registerInputs(CP, DS, PE, P0, P1, P2, P3, P4, P5, P6, P7);
            registerOutputs(new IOpenBELNONORVoltage[] { O5, O6, O7 }, 0);
            // Requires the clock, serial input, load enable and all eight parallel inputs. The
            // three outputs are not part of this check and are null-tested one by one when
            // written.
            isWired = CP != null && DS != null && PE != null && P0 != null &&
                P1 != null && P2 != null && P3 != null && P4 != null &&
                P5 != null && P6 != null && P7 != null;
        }

        public override void sweepPins(double elapsedTime)
        {
              // Nothing changes between rising clock edges, so the outputs hold their last values.
              if (isWired && CP.RisingEdge) 
            {
                // PE high replaces the whole value with the parallel inputs, listed from P7 down
                // to P0. PE low shifts left and puts DS into bit 0. Example: DS high for one edge
                // and low afterwards gives 1, 2, 4 and so on, reaching 0x20 on the sixth edge, so
                // O5 goes high then, O6 on the seventh and O7 on the eighth.
                if (PE.isHigh() )
                    shiftValue  = readRegisterBigEndian(new IOpenBELNONORVoltage[] {P7,P6,P5,P4,P3,P2,P1,P0});
                else
                {
                    shiftValue = shiftValue << 1;
                    if (DS.isHigh())
                        shiftValue++;
                }
                // The masks 0x20, 0x40 and 0x80 select bits 5, 6 and 7 of the register for O5, O6
                // and O7.
                if (O5 != null)
                    O5.BooleanVoltage = (shiftValue & 0x20) != 0;
                if (O6 != null)
                    O6.BooleanVoltage = (shiftValue & 0x40) != 0;
                if (O7 != null)
                    O7.BooleanVoltage = (shiftValue & 0x80) != 0;
            }
        } 
    }

    #endregion
}
