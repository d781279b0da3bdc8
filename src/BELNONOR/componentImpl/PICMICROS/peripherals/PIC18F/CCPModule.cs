/*
 * Emulates a capture/compare/PWM unit driven by one pin. Writing the control register runs the
 * CCPCON setter, which takes a mode from the low four bits. In capture modes the pin is registered
 * as a voltage sink, and sweep watches its edges and copies the low 16 bits of the CPU clock count
 * into the CCPR byte pair. In compare mode 0xB the module hooks itself onto a timer as a
 * comparator. In PWM modes the pin becomes a voltage source that stepPeripheral toggles, using a
 * period and duty worked out from the PWM timer's period register and prescale.
 * AssignPWMCaptureTimers must run before mode 0xB is written, or no timer hookup happens.
 */
using belnonor.componentImpl.PICMICROS.interruptControl;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;


namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    class CCPModule : Peripheral, belnonor.componentImpl.PICMICROS.ISFR
    {
        /// <summary>
        /// These indexes match the order in which the constructor builds regs: control, high byte,
        /// low byte.
        /// </summary>
        public const int PIC18F_CCPCON_INDEX = 0;
        public const int PIC18F_CCPRH_INDEX = 1;
        public const int PIC18F_CCPRL_INDEX = 2;
        private int PIC18F_CCPCON,
            PIC18F_CCPRH,
            PIC18F_CCPRL,
            PIC18F_CCPTMRS;
        private int CCPCON_Reg, CCPRH_Reg, CCPRL_Reg, CCPRTMRS_Reg;

        private int captureMode;
        /// <summary>
        /// Rising edges still to see before the next capture in modes 6 and 7; the setter resets it
        /// to 4 or 16, and so does each capture.
        /// </summary>
        private int captureCount;
        private int register;
        private double myPWMPeriod;
        private double myPWMDuty;
        /// <summary>
        /// Time left in the current PWM phase; stepPeripheral counts it down and returns it.
        /// </summary>
        private double myTimeUntilPWMChange;
        /// <summary>
        /// When true, the next expiry of the phase time drives the pin low and starts the off time.
        /// </summary>
        private bool dutyPhase;
        private bool PWMMode;
        private bool myCompareMode;
        private bool myEnabled;
        private IOpenBELNONORVoltage CCPPin;
        private int moduleId;
        private TimerModule CaptureTimer;
        private TimerModule PWMTimeBase;
        private InterruptBit CCPInterrupt;

        private int[] regs;

        public CCPModule(DeviceSim device, InterruptBit CCPInterrupt, IOpenBELNONORVoltage CCPPin, TimerModule CaptureTimer, TimerModule PWMTimer, int moduleId) : base(device)
        {
            this.moduleId = moduleId;
            this.CCPPin = CCPPin;
            this.CCPInterrupt = CCPInterrupt;
            this.CaptureTimer = CaptureTimer;
            this.PWMTimeBase = PWMTimer;
            // Only ids 1 and 2 look up register addresses by name through the device indexer.
            switch (moduleId)
            {
                case 1:
                    PIC18F_CCPCON = device["CCP1CON"];
                    PIC18F_CCPRH = device["CCPR1H"];
                    PIC18F_CCPRL = device["CCPR1L"];
                    break;
                case 2:
                    PIC18F_CCPCON = device["CCP2CON"];
                    PIC18F_CCPRH = device["CCPR2H"];
                    PIC18F_CCPRL = device["CCPR2L"];
                    break;
                case 3:
                    break;
                case 4:
                    break;
                case 5:
                    break;
            }
            regs = new int[] { PIC18F_CCPCON, PIC18F_CCPRH, PIC18F_CCPRL };
            PWMMode = false;
        }

        TimerModule specialTriggerCaptureTimer;
        TimerModule specialTriggerPWMTimer;
        /// <summary>
        /// Both arguments are cast to TimerModule, so any other ISFR throws InvalidCastException;
        /// the capture timer becomes the comparator target when mode 0xB is written.
        /// </summary>
        public void AssignPWMCaptureTimers(ISFR pwmTimer, ISFR captureTimer)
        {
            specialTriggerPWMTimer = (TimerModule)pwmTimer;
            specialTriggerCaptureTimer = (TimerModule)captureTimer;
        }

        #region Peripheral Members

        public int[] getRegisterAddresses()
        {
            return regs;
        }

        private void capture()
        {
            CCPInterrupt.InterruptFlag = true;
            // The stamp comes from the CPU clock count, not from a timer: a count of 0x12345 keeps
            // 0x2345, which gives CCPRH 0x23 and CCPRL 0x45.
            register = (int)(cpu.getClockCount() & 0xFFFF);
            CCPRH_Reg =  (register >> 8) & 0xFF; 
            CCPRL_Reg = (register) & 0xFF;
        }

        public override void sweep(double elapsedTime)
        {
            // Edges are seen only after the setter has registered the pin as a sink and the
            // peripheral for sweeping; all other modes do nothing here.
            switch (captureMode)
            {
                case 4:
                    if (CCPPin.FallingEdge)
                    {
                        capture();
                    }
                    break;
                case 5:
                    if (CCPPin.RisingEdge)
                    {
                        capture();
                    }
                    break;
                case 6:
                    if (CCPPin.RisingEdge)
                    {
                        // The count starts at 4, so captures land on the 4th, 8th and 12th rising
                        // edge and so on.
                        captureCount--;
                        if (captureCount == 0)
                        {
                            capture();
                            captureCount = 4;
                        }
                    }
                    break;
                case 7:
                    if (CCPPin.RisingEdge)
                    {
                        captureCount--;
                        if (captureCount == 0)
                        {
                            capture();
                            captureCount = 16;
                        }
                    }
                    break;
            }
        }

        double calcDuty()
        {
            // The 10-bit duty count takes CCPRL as its upper 8 bits and CCPCON bits 5:4 as its
            // lower 2. With CCPRL 0x40, those bits 0, prescale 1 and PR 255, the duty is 256 ×
            // clockPeriod/4 = 64 clock periods out of a 256-period cycle, or 25%.
            int low2 = (CCPCON_Reg >> 4) & 3;
            double duty = (((CCPRL_Reg << 2) + low2)) * (clockPeriod / 4) * PWMTimeBase.PrescaleValue;
            // The clamp keeps the off phase, period minus duty, from ever going negative.
            if (duty > myPWMPeriod)
                duty = myPWMPeriod;
            return duty;
        }

        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            if (PWMMode)
            {
                // The elapsed step is consumed; when the phase time runs out, the pin flips and
                // the next phase length is loaded.
                myTimeUntilPWMChange -= stepTime;

                if (myTimeUntilPWMChange <= 0)
                {
                    if (dutyPhase)
                    {
                        CCPPin.setLow();
                        myTimeUntilPWMChange = myPWMPeriod - myPWMDuty;
                    }
                    else
                    {
                        CCPPin.setHigh();
                        // The duty is re-read at the start of each high phase, so a new CCPRL
                        // value takes effect from the next cycle; the period stays as set when
                        // CCPCON was last written.
                        myPWMDuty = calcDuty();
                        myTimeUntilPWMChange = myPWMDuty;
                    }
                    dutyPhase = !dutyPhase;
                }

                // The remaining phase time is returned as the step until the next pin change.
                return myTimeUntilPWMChange;
            }
            else
            {
                return .1;
            }
        }

        public override double getNextChange(double elapsedTime)
        {
            return .1;
        }

        #endregion

        #region SFR Members

        public int read(int address)
        {
            if (address == PIC18F_CCPRH)
            {
                return CCPRH_Reg;
            }
            else if (address == PIC18F_CCPRL)
            {
                return CCPRL_Reg;
            }
            else if (address == PIC18F_CCPCON)
            {
                return CCPCON;
            }
            return 0;
        }



        public void write(int address, int value)
        {
            if (address == PIC18F_CCPCON)
            {
                CCPCON = value;
            }
            else if (address == PIC18F_CCPRH)
            {
                // Direct writes go into the same fields that a capture overwrites; mode 0xB reads
                // them only when CCPCON is written, so they must be set first.
                CCPRH_Reg = value;

            }
            else if (address == PIC18F_CCPRL)
            {
                CCPRL_Reg = value;
            }
        }

        /// <summary>
        /// Called by a timer whose count reaches the registered compare value; only mode 0xB turns
        /// the call into an interrupt flag.
        /// </summary>
        public void SpecialEventTrigger()
        {
            switch (captureMode)
            {
                case 11:
                    CCPInterrupt.InterruptFlag = true;
                    break;
            }
        }

        #endregion

        private int CCPCON
        {
            set
            {
                // The raw value is stored before the null-pin return, so reads give it back even
                // when no pin is attached.
                CCPCON_Reg = value;

                if (CCPPin == null)
                    return;

                bool needToRegisterSink = false;
                // Cleared first, so leaving a PWM mode stops stepPeripheral from toggling the pin.
                PWMMode = false;

                captureMode = value & 15;
                switch (captureMode)
                {
                    case 0x0: // off
                        // Off mode releases the pin as both sink and source and stops the
                        // peripheral from being stepped.
                        CCPPin.UnRegisterAsVoltageSink(parent);
                        CCPPin.UnRegisterAsVoltageSource(parent);
                        unRegisterPeripheral();
                        break;
                    case 0x4: // capture on falling edge
                        needToRegisterSink = true;
                        registerPeripheral();
                        break;
                    case 0x5: // capture on rising edge
                        needToRegisterSink = true;
                        registerPeripheral();
                        break;
                    // Modes 6 and 7 call registerPeripheral here, so sweep runs for them
                    // as well.
                    case 0x6: // every 4th rising edge
                        captureCount = 4;
                        needToRegisterSink = true;
                        registerPeripheral();
                        break;
                    case 0x7: // every 16th rising edge
                        captureCount = 16;
                        needToRegisterSink = true;
                        registerPeripheral();
                        break;
                    case 0x8:
                        break;
                    case 0x9:
                        break;
                    case 0xA:
                        break;
                    case 0xB: // compare: special trigger
                        // The 16-bit compare value comes from the CCPR bytes as they stand at this
                        // moment; with no capture timer assigned, nothing is registered.
                        myCompareMode = true;
                        if (specialTriggerCaptureTimer != null)
                            specialTriggerCaptureTimer.RegisterComparator((CCPRH_Reg << 8) + CCPRL_Reg, this);
                        break;
                    case 0xC: // PWM
                    case 0xD: // PWM
                    case 0xE: // PWM
                    case 0xF: // PWM
                        PWMMode = true;
                        // The period is (PR + 1) × prescale × clockPeriod and stays fixed until
                        // CCPCON is written again; PR 255 with prescale 4 gives 1024 clock
                        // periods.
                        myPWMPeriod = ((PWMTimeBase.PeriodRegister + 1) * PWMTimeBase.PrescaleValue) * clockPeriod;
                        myPWMDuty = calcDuty();

                        registerPeripheral();
                        CCPPin.RegisterAsVoltageSource(parent, 0);
                        // The first phase counts as a duty phase, so the first expiry, after
                        // myPWMDuty, drives the pin low.
                        dutyPhase = true;
                        myTimeUntilPWMChange = myPWMDuty;
                        break;

                }

                // Sink registration is shared by the capture modes and is skipped when the pin
                // already has it, so repeated writes don't register twice.
                if (needToRegisterSink &
                    !CCPPin.isARegisteredVoltageSink(parent))
                    CCPPin.RegisterAsVoltageSink(parent);
            }

            get
            {
                return CCPCON_Reg;
            }
        }
    }
}
