/*
 * Emulates the same lazily counted timer as Timer1Module, with an added 8-bit mode and a compare
 * hook for a CCP module. doCount adds the CPU clocks since the last snapshot on each step or read.
 * calculateOverflowValue sets the overflow point, using the registered compare value when a CCP
 * listener is set in 16-bit mode. When the count reaches that point with a listener set, the timer
 * calls the listener's SpecialEventTrigger in place of raising its own interrupt flag, then
 * restarts from 0. Writing the control register sets the prescale, width and enable, and
 * recomputes the overflow point.
 */
using System;
using com.solvaria;
using belnonor.componentImpl.PICMICROS.peripherals;
using belnonor.componentImpl.PICMICROS;
using belnonor.componentImpl.PICMICROS.interruptControl;
using com.solvaria.openBELNONOR;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    class Timer1ModuleGated : TimerModule, ISFR
    {
        
        bool myTimerMode;
        long myCounter;
        IopenBELNONORInterface myParent;
        /// <summary>
        /// True unless bit 6 of the control register is set; 8-bit mode overflows at 0x100 raw
        /// counts shifted by the prescale bits.
        /// </summary>
        bool is16BitMode;
        bool counterMode;
        bool countOnRising;

        // external clock config
        IOpenBELNONORVoltage T0CLK;
        /// <summary>
        /// Clock count at the last doCount, TMR1L write or enable; elapsed clocks are measured from
        /// here.
        /// </summary>
        long myPreviousClocks;
        double myPreviousTime;

        // prescalor config
        int myPreScalorShifter;


        // remaining ticks
        int myOverflowValue;

        // 16 bit read buffer
        int HighBuffer;
        int HighBufferWrite;
        bool myUseprescalor;

        int SFR_TMR1L;
        int SFR_TMR1H;
        int SFR_T1CON;

        int SFR_TMR1L_INDEX = 2;
        int SFR_TMR1H_INDEX = 1;
        int SFR_T1CON_INDEX = 0;

        private int[] regs;

        int TCON_Reg;

        #region Class Setup

        public Timer1ModuleGated(DeviceSim device, IOpenBELNONORVoltage T1CLK, InterruptBit interrupt) :
            base(device, interrupt)
        {
            // The *_INDEX fields pick entries by the order of the names passed here.
            regs = device.SFRAddresses(new string[]
                   {"T1CON", "TMR1H", 
                   "TMR1L"});

            SFR_TMR1L = regs[SFR_TMR1L_INDEX];
            SFR_TMR1H = regs[SFR_TMR1H_INDEX];
            SFR_T1CON = regs[SFR_T1CON_INDEX];

            this.T0CLK = T1CLK;
        }

        /// <summary>
        /// Unlike the base class, this stores the compare value as well and recomputes the overflow
        /// point at once, so the compare applies from the next doCount; a CCP module calls it when
        /// its mode 0xB is written.
        /// </summary>
        public override void RegisterComparator(int compareWith, CCPModule listener)
        {
            myComparatorValue = compareWith;
            myComparatorListener = listener;
            calculateOverflowValue();
        }


        /// <summary>
        /// Builds a numeric setting and text from the options alone, touching no timer state. The
        /// weights 128, 64, 32, 16 and 8, or log2(prescalor) − 1 for the prescale, add up, so
        /// disabled, 8-bit, pin clock, falling edge and prescalor 2 give 64 + 32 + 16 + 0 = 112.
        /// </summary>
        public static string GetINTCON(
    bool Enabled, bool is8bitCounter, bool CounterMode,
  bool risingEdge, int prescalor)
        {

            // EQUVALENT  INTCON  SETTING HELP
            int IntCon = 0;
            string s = "";
            if (Enabled)
            {
                IntCon = IntCon + 128;
                s = "; Timer0 Enabled ; ";
            }
            else
            {
                s = "; Timer0 Disabled ; ";
            }

            if (is8bitCounter)
            {
                IntCon = IntCon + 64;
                s = s + " 8 Bit Counter ; ";
            }
            else
            {
                s = s + " 16 Bit Counter ; ";
            }



            if (CounterMode)
            {
                IntCon = IntCon + 32;
                s = s + " T0CKI Clock  ; ";
            }
            else
            {
                s = s + " Internal Clk ; ";
            }

            if (risingEdge)
            {
                if (CounterMode)
                {
                    s = s + " On Rising T0CKI Clock  ; ";
                }
            }
            else
            {
                if (CounterMode)
                {
                    s = s + " On Falling T0CKI Clock ; ";
                }

                IntCon = IntCon + 16;
            }


            if (prescalor == 0)
            {
                IntCon = IntCon + 8;
                s = s + " No Prescalor ( assigned to WDT ) ";
            }
            else
            {
                IntCon = IntCon + (int)Math.Round(Math.Log10(prescalor) / Math.Log10(2)) - 1;
                s = s + " Prescalor = " + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(prescalor);

            }
            return "." + Microsoft.VisualBasic.CompilerServices.Conversions.ToString(IntCon) +"\t"+ s;
        }

        #endregion

        #region PERIPHERAL MEMBERS


        public override void sweep(double elapsedTime)
        {
            if (T0CLK != null)
            {
                if (counterMode)
                {
                    if (countOnRising)
                    {
                        if (T0CLK.RisingEdge)
                        {
                            myCounter++;
                            if (myCounter == myOverflowValue)
                            {
                                Interrupt.InterruptFlag = true;
                                myCounter = 0;
                            }
                        }
                    }
                    else
                    {
                        if (T0CLK.FallingEdge)
                        {
                            myCounter++;
                            if (myCounter == myOverflowValue)
                            {
                                Interrupt.InterruptFlag = true;
                                myCounter = 0;
                            }
                        }
                    }
                }
            }
        }
        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            if (counterMode)
            {
                return .1;
            }
            else
            {
            doCount();
            long remainingTime = myOverflowValue - myCounter;
            // A count still past the compare value comes out negative here; adding the 16-bit span
            // gives the clocks to the wrap plus the clocks on to the compare value: compare 0x100,
            // count 0x200 and shifter 0 give 0x10000 − 0x200 + 0x100 = 0xFF00.
            if (remainingTime < 0)
                remainingTime += 0x10000L << myPreScalorShifter;


            return remainingTime * clockPeriod;
            }
        }

        public override double getNextChange(double elapsedTime)
        {
            return .1;
            
        }

        #endregion

        #region SFR MEMBERS

        public int[] getRegisterAddresses()
        {

            return regs;
        }

        public int read(int address)
        {
            if (!counterMode)
            {
                doCount();
            }

        
            if (address == SFR_TMR1L)
            {
                // Reading TMR1L latches the high byte that the next TMR1H read returns, keeping
                // the two bytes consistent.
                HighBuffer = (byte)(myCounter>>myPreScalorShifter >> 8 & 255);
                return (int)((myCounter>>myPreScalorShifter) & 255);
            }
            else if (address == SFR_TMR1H)
            {
                return HighBuffer;
            }
            else if (address == SFR_T1CON)
            {
                return TCON_Reg;
            }

            return 0;
        }

        public void write(int address, int value)
        {
            if (address == SFR_TMR1L)
            {
                // TMR1H is buffered and only applied when TMR1L is written. The written count is
                // scaled to raw clocks by the prescale, as reads shift it down, and then reduced
                // by 2.
                myCounter = (((long)((HighBufferWrite << 8) + value)) << myPreScalorShifter) - 2;
                // The snapshot is reset so that clocks from before the write aren't added to the
                // new count.
                myPreviousClocks = cpu.getClockCount();
            }
            else if (address == SFR_TMR1H)
            {
                HighBufferWrite = value;
            }
            else if (address == SFR_T1CON)
            {
                T1CON = value;
            }
        }

        #endregion

        #region Timer Calculation

        /// <summary>
        /// Advances the raw clock-based count since the last call. The count is clamped at the
        /// overflow point so that one overflow is reported per call, and then it restarts at 0. A
        /// count already past a compare value first wraps at 16 bits. A zero overflow value never
        /// fires.
        /// </summary>
        private void doCount()
        {
            long currentClocks = cpu.getClockCount();

            long clocksElapsed = currentClocks - myPreviousClocks;
            myPreviousClocks = currentClocks;
            // A count already past the compare value runs on to the 16-bit wrap before it can
            // match, as when the compare value is registered below the running count.
            if (myComparatorListener != null && myCounter > myOverflowValue)
            {
                // The early return keeps the count climbing toward the span. With shifter 0, a
                // count of 0xFFF0 and 0x30 clocks, the count becomes 0x10020, wraps to 0x20 and is
                // then compared as usual.
                myCounter += clocksElapsed;
                if (myCounter < (0x10000L << myPreScalorShifter))
                    return;
                myCounter -= 0x10000L << myPreScalorShifter;
                // Zeroed because these clocks are already in the count.
                clocksElapsed = 0;
            }
            myCounter += clocksElapsed;
            // The clamp means one call reports at most one match or overflow; any clocks past it
            // are dropped when the count restarts.
            if (myCounter > myOverflowValue)
                myCounter = myOverflowValue;

            if (myCounter == myOverflowValue){
                // With a compare listener set, the match goes to the CCP module, and the timer's
                // own interrupt flag isn't raised.
                if (myComparatorListener != null)
                {
                    if (myCounter != 0)
                    {
                        myComparatorListener.SpecialEventTrigger();
                    }
                }
                else
                {
                    if (myCounter != 0)
                    {
                        Interrupt.InterruptFlag = true;
                    }
                }
                myCounter = 0;
            }

        }

        #endregion

        /// <summary>
        /// Sets the overflow point in raw clocks: the compare value shifted by the prescale bits
        /// when a listener is set in 16-bit mode, otherwise the full 16-bit span; 8-bit mode uses
        /// 0x100 shifted either way. A compare value of 0x1000 with shifter 2 gives 0x4000.
        /// </summary>
        private void calculateOverflowValue()
        {
            if (myComparatorListener != null)
            { 
                if (is16BitMode)
            {

                myOverflowValue = myComparatorValue << myPreScalorShifter;
            }
            else
            {
                myOverflowValue = 0x100 << myPreScalorShifter;
            }

        }else{
            if (is16BitMode)
            {

                myOverflowValue = 0x10000 << myPreScalorShifter;
            }
            else
            {
                myOverflowValue = 0x100 << myPreScalorShifter;
            }


        }

       }

        private int T1CON
        {
            get
            {
                return TCON_Reg;
            }
            set
            {
                TCON_Reg = value;
                // prescaler
                myPreScalorShifter = (value >> 4 & 3);
                // Bit 6 set selects 8-bit mode; the overflow point is recomputed only after both
                // the prescale and the width are stored, because it depends on both.
                is16BitMode = ((value & 64) == 0 );
                calculateOverflowValue();

                // Bit 0 enables the timer; the snapshot is retaken so time spent disabled isn't
                // counted, and the count is kept.
                if (picNumeric.testBit(value, 0))
                {
                    registerPeripheral();
                    changelistener.notifyVoltageChanged(null);
                    myPreviousClocks = cpu.getClockCount();
                    myEnabled = true;
                }
                else
                {
                    unRegisterPeripheral();
                    myEnabled = false;
                }
            }
        }


    }




}
