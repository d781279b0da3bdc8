using System;
using belnonor.componentImpl.PICMICROS.interruptControl;
using com.solvaria.openBELNONOR;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F {
    /// <summary>
    /// Timer0
    /// </summary>
    class Timer0Module : TimerModule, ISFR {
        /// <summary>
        /// Timer0 keeps its count in raw instruction clocks. The prescaler is applied only when the
        /// count is read, as a right shift.
        /// </summary>
        private const int Timer0ModuleControl = 0xFD5;
        private const int Timer0ModuleCounterLow = 0xFD6;
        private const int Timer0ModuleCounterHigh = 0xFD7;

        private bool myTimerMode;
        private long myCounter;
        private IopenBELNONORInterface myParent;
        private int T0CON_Reg;
        private bool counterMode;
        private bool countOnRising;
        private IOpenBELNONORVoltage T0CLK;
        private long myPreviousClocks;
        private double myPreviousTime;
        private int myPreScalorShifter;
        private int myOverflowValue;
        private byte HighBuffer;

        /*
         *  7 TMR0ON: Timer0 On/Off Control bit
                    1 = Enables Timer0
                    0 = Stops Timer0
            6 T08BIT: Timer0 8-Bit/16-Bit Control bit
                    1 = Timer0 is configured as an 8-bit timer/counter
                    0 = Timer0 is configured as a 16-bit timer/counter
            5 T0CS: Timer0 Clock Source Select bit
                    1 = Transition on T0CKI pin
                    0 = Internal clock (CLKO)
            4 T0SE: Timer0 Source Edge Select bit
                    1 = Increment on high-to-low transition on T0CKI pin
                    0 = Increment on low-to-high transition on T0CKI pin
            3 PSA: Timer0 Prescaler Assignment bit
                    1 = Timer0 prescaler is NOT assigned. Timer0 Prescaler bypassed
                    0 = Timer0 prescaler is assigned; Timer0 clock input comes from prescaler output.
            2-0 T0PS2:T0PS0: Timer0 Prescaler Select bits
                    111 = 1:256 Prescale value
                    110 = 1:128 Prescale value
                    101 = 1:64 Prescale value
                    100 = 1:32 Prescale value
                    011 = 1:16 Prescale value
                    010 = 1:8 Prescale value
                    001 = 1:4 Prescale value
                    000 = 1:2 Prescale value
         *
         */

        private bool is16BitMode;
        private bool myUseprescalor;
        public Timer0Module(DeviceSim device, IOpenBELNONORVoltage T0CLK, InterruptBit interrupt)
            : base(device, interrupt) {
            this.T0CLK = T0CLK;
        }

        /// <summary>
        /// When debugging, gets a string representation of INTCON
        /// </summary>
        /// <param name="Enabled">if Timer0 is Enabled</param>
        /// <param name="is8bitCounter">is it an 8 bit counter</param>
        /// <param name="CounterMode">is CounterMode true ?</param>
        /// <param name="risingEdge">Is it RisingEdge ?</param>
        /// <param name="prescalor">The prescalor value ( or 0 if not used)</param>
        /// <returns></returns>
        public static string GetINTCON(bool Enabled, bool is8bitCounter, bool CounterMode, bool risingEdge, int prescalor) {
            int val = 0;
            string disp;
            if (Enabled) {
                val += 0x80;
                disp = "; Timer0 Enabled ; ";
            } else {
                disp = "; Timer0 Disabled ; ";
            }
            if (is8bitCounter) {
                val += 0x40;
                disp += " 8 Bit Counter ; ";
            } else {
                disp += " 16 Bit Counter ; ";
            }
            if (CounterMode) {
                val += 0x20;
                disp += " T0CKI Clock  ; ";
            } else {
                disp += " Internal Clk ; ";
            }
            if (risingEdge) {
                if (CounterMode) {
                    disp += " On Rising T0CKI Clock  ; ";
                }
            } else {
                if (CounterMode) {
                    disp += " On Falling T0CKI Clock ; ";
                }
                {
                    val += 0x10;
                }
            }
            if (prescalor == 0) {
                val += 0x08;
                disp += " No Prescalor ( assigned to WDT ) ";
            } else {
                // The prescaler is encoded as log2(prescaler) - 1. For example, 8 gives 3 - 1 = 2,
                // which is 010, and 256 gives 7 (111).
                val += (int)(Math.Round(Math.Log10(prescalor) / Math.Log10(2)) - 1);
                disp += " Prescalor = " + Convert.ToString(prescalor);
            }

            return "." + Convert.ToString(val) + "\t" + disp;
        }

        /// <summary>
        /// This timer module can operate in two modes
        /// 1) with an external clock source
        /// 2) with an internal clock source.
        /// Either way, the module uses a "lazy" counter
        /// as it adds either (1) based upon how many
        /// times the external pin was toggled OR (2)
        /// based upon the time since we last asked how
        /// many cycles there were.  
        /// Using this approach it is as accurate as the
        /// clock listener and BELNONOR.  This approach assumes
        /// that we don't lazily forget a clock edge.
        /// </summary>
        public override void sweep(double elapsedTime) {
            // Only counter mode with a T0CKI pin is handled here. The internal clock is counted
            // lazily in doCount instead.
            if (T0CLK != null) {
                if (counterMode) {
                    if (countOnRising) {
                        // Each sweep counts at most one edge. The count is in edges, while
                        // myOverflowValue is scaled by the prescaler shift.
                        if (T0CLK.RisingEdge) {
                            myCounter++;
                            if (myCounter == myOverflowValue) {
                                Interrupt.InterruptFlag = true;
                                myCounter = 0;
                            }
                        }
                    } else {
                        if (T0CLK.FallingEdge) {
                            myCounter++;
                            if (myCounter == myOverflowValue) {
                                Interrupt.InterruptFlag = true;
                                myCounter = 0;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Is overridden of the timers declared in the 
        /// module
        /// </summary>
        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo) {
            if (counterMode) {
                // In counter mode, edges come from sweep, so the timer only asks to be stepped
                // periodically.
                return 0.1; //need to call stepPeripheral about every tenth of a second to make sure the count doesn't overflow
            } else {
                doCount();
                // The remaining raw clocks until overflow, multiplied by clockPeriod, give the
                // time until the next interrupt. This lets the simulator step exactly to the
                // overflow.
                long val = myOverflowValue - myCounter;
                return val * clockPeriod;
            }
        }

        /// <summary>
        /// Returns the time until the timer is next checked
        /// </summary>
        public override double getNextChange(double elapsedTime) {
            return 0.1;
        }

        /// <summary>
        /// Returns the addresses of the Timer0 registers
        /// </summary>
        public int[] getRegisterAddresses() {
            return new int[] { Timer0ModuleCounterLow, Timer0ModuleCounterHigh, Timer0ModuleControl };
        }

        ///<summary>
        ///Reads the T0CON, TMR0L, and TMR0H registers
        ///</summary>
        public int read(int address) {
            // In internal-clock mode the count is brought up to date before any register is read.
            if (!counterMode && myEnabled) {  // update the control values
                doCount();
            }
            switch (address) {
                case Timer0ModuleControl: //T0CON Register 0xfd5 (50 of 80)
                    return T0CON_Reg;

                case Timer0ModuleCounterLow: //TMR0L Register 0xfd6 (54 of 80)
                    // Reading TMR0L latches the high byte of the prescaled count into HighBuffer,
                    // so a later TMR0H read matches this low byte.
                    HighBuffer = (byte)((myCounter >> myPreScalorShifter) >> 8 & 0xff);
                    return (int)(myCounter >> myPreScalorShifter & 0xff);

                case Timer0ModuleCounterHigh: //TMR0H (53 of 80)
                    // This returns the byte latched by the last TMR0L read, not the live count.
                    return HighBuffer;
            }
            return 0;
        }

        ///<summary>
        ///Write one of the 3 timer registers
        ///</summary>
        public void write(int address, int value) {
            switch (address) {
                case Timer0ModuleControl:    /* T0CON 0xfd5 */
                    setTimer0Control(ref value);
                    break;
                case Timer0ModuleCounterLow:   /*TMR0L 0xfd6 (54 of 80) initilize to 0 */
                    //the same variable is used for the high and low
                    //values so we need to set the low bits in it
                    myCounter = (long)((HighBuffer << 8) + value) << myPreScalorShifter;
                    myPreviousClocks = cpu.getClockCount();
                    break;
                case Timer0ModuleCounterHigh:   /*TMR0H (53 of 80) initilize to 0 and buffers the high value to go in the timer*/
                    HighBuffer = (byte)value;
                    break;
            }
        }

        /// <summary>
        /// Performs the timer counter
        /// </summary>
        private void doCount() {
            //update the current counter
            long newClocks = cpu.getClockCount();
            // Clocks since the last update are added as raw counts, with one count per instruction
            // clock.
            long clockSinceLastUpdate = newClocks - myPreviousClocks;
            myPreviousClocks = newClocks;
            myCounter = myCounter + clockSinceLastUpdate;
            // A late update can pass overflow. Clamping means only one interrupt is raised and any
            // excess clocks are dropped, so the counter restarts at 0.
            if (myCounter > myOverflowValue) {  // sometimes this value can exceed the max size due to lag
                myCounter = myOverflowValue;
            }
            if (myCounter == myOverflowValue) {
                Interrupt.InterruptFlag = true;
                myCounter = 0;
            }
        }

        public void setTimer0Control(ref int regVal) {
            T0CON_Reg = regVal;
            // Enabling the timer resets the clock baseline so that clocks which passed while it
            // was stopped are not counted.
            if (picNumeric.testBit(regVal, 7)) {
                registerPeripheral();
                changelistener.notifyVoltageChanged(null);
                myPreviousClocks = cpu.getClockCount();
                myEnabled = true;
            } else {
                unRegisterPeripheral();
                myEnabled = false;
            }
            is16BitMode = ((regVal & 0x40) == 0);
            counterMode = picNumeric.testBit(regVal, 5);
            if (T0CLK != null) {
                if (counterMode) {
                    // In counter mode the module registers as a voltage sink on the T0CKI pin so
                    // that its edges are seen. In internal mode it unregisters.
                    if (!T0CLK.isARegisteredVoltageSink(parent)) {
                        T0CLK.RegisterAsVoltageSink(parent);
                    }
                } else {
                    if (T0CLK.isARegisteredVoltageSink(parent)) {
                        T0CLK.UnRegisterAsVoltageSink(parent);
                    }
                }
            }
            countOnRising = !(picNumeric.testBit(regVal, 4));
            // PSA is active low, so a clear bit 3 means the prescaler is used.
            myUseprescalor = !(picNumeric.testBit(regVal, 3));
            if (myUseprescalor) {
                // A prescaler of 1:2^(PS+1) becomes a shift of PS+1. For example, PS=010 gives a
                // shift of 3, which is 1:8.
                myPreScalorShifter = (regVal & 0x07) + 1;
            } else {
                myPreScalorShifter = 0;
            }
            if (is16BitMode) {
                // The overflow is expressed in raw clocks. For example, 16-bit mode with a shift
                // of 3 gives 0x10000 << 3 = 0x80000 clocks.
                myOverflowValue = 0x10000 << myPreScalorShifter;
            } else {
                myOverflowValue = 0x100 << myPreScalorShifter;
            }
        }
    }
}
