/*
 * Simulates an 8-bit timer whose count is kept scaled by the prescaler: myCounter runs up to 256
 * shifted left by the prescale shift, and reads shift it back down. In timer mode the count
 * advances lazily: doCount adds the CPU clocks elapsed since the last sample whenever the register
 * is read or the simulator steps. In counter mode, sweep adds one for each selected edge on T0CLK.
 * Reaching the overflow value sets the interrupt flag and restarts the count at 0. Control writes
 * go through setTimer0Control, which re-derives mode, edge and prescaler and also forwards the
 * value to the watchdog.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC16F
{

    internal class Timer0Module : Peripheral, ISFR 
    {
    private bool myEnabled;
    private InterruptLogic myInterrupt;
    private bool myTimerMode;
    private int myCounter;
    private IopenBELNONORInterface myParent;
    private int T0CON_Reg;
    private bool counterMode;
    private bool countOnRising;
    private IOpenBELNONORVoltage T0CLK;
    private int myPreviousClocks;
    private double myPreviousTime;
    /// <summary>
    /// Number of bits the stored count is shifted left relative to the visible 8-bit value; 0 means
    /// no prescaling.
    /// </summary>
    private int myPreScalorShifter = 0;
    private int myOverflowValue = 0;
    private InterruptBit interrupt;
    private bool myUseprescalor;
    /// <summary>
    /// Clocks to discount at the next doCount after a counter write.
    /// </summary>
    private int myInhibit = 0;
    private picWDt _WDT;
    public Timer0Module(DeviceSim device, double clockPeriod, IOpenBELNONORVoltage T0CLK, InterruptBit interrupt, picWDt WDT) 
      : base(device)
    {
      this._WDT = WDT;
      this.T0CLK = T0CLK;
      this.interrupt = interrupt;
      this.myEnabled = true;
      // The shift starts at 0, so the overflow value starts at 256 and the timer begins without
      // prescaling.
      this.myOverflowValue = 256 << this.myPreScalorShifter;
    }
        /// <summary>
        /// Builds a text line for the control value that matches the given settings: a dot, the
        /// decimal value, a tab, a semicolon and a description. Bit 5 marks counter mode, bit 4 a
        /// falling edge, bit 3 a prescaler assigned to the watchdog, and the low bits hold log2 of
        /// the prescaler minus one. Example: counter mode, rising edge and prescalor 8 give 0x20 +
        /// 2 = 34.
        /// </summary>
        static public string GetINTCON(bool CounterMode, bool risingEdge, int prescalor)
        {
            int value = 0;
            string msg;
            if (CounterMode)
            {
                value += 0x20;
                msg = " T0CKI Clock  ; ";
            }
            else
            {
                msg = " Internal Clk ; ";
            }
            if (risingEdge)
            {
                if (CounterMode)
                {
                    msg += " On Rising T0CKI Clock  ; ";
                }
            }
            else
            {
                if (CounterMode)
                {
                    msg += " On Falling T0CKI Clock ; ";
                }
                value += 0x10;
            }
            if (prescalor == 0)
            {
                value += 8;
                msg += " No Prescalor ( assigned to WDT ) ";
            }
            else
            {
                // Prescaler values that are not powers of two are rounded to the nearest exponent;
                // example: 6 gives log2 of about 2.58, which rounds to 3 and adds 2.
                value += (int)Math.Round((System.Math.Log10(prescalor) / Math.Log10(2))) - 1;
                msg += " Prescalor = " + prescalor.ToString();
            }
            return "." + value.ToString() +"\t;" +msg;
        }
    /// <summary>
    /// Counter mode only. Each selected edge adds one to the scaled count, so with a shift of 2 it
    /// takes four edges to move the visible value by one and 1024 edges to overflow.
    /// </summary>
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
                                interrupt.InterruptFlag = true;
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
                                interrupt.InterruptFlag = true;
                                myCounter = 0;
                            }
                        }
                        }
                    
                }
            }
        }

        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            // Timer mode brings the count up to date and returns the time until overflow; example:
            // shift 1 (overflow 512) and count 500 give 12 clock periods. Counter mode depends on
            // edges, so it returns a fixed 0.1.
            if (counterMode)
            {
                return 0.1;
            }
            else
            {
                doCount();
                return (myOverflowValue - myCounter) * clockPeriod;
            }
        }
        public override double getNextChange(double elapsedTime)
        {
            return 0.1;
        }

    public int[] getRegisterAddresses()
    {
      return new int[4] { 1, 257, 129, 385 };
    }

    public int read(int address)
    {
      int value = 0;
      // Timer mode counts lazily, so the elapsed clocks must be added before the value is read.
      if (!counterMode)
        doCount();
      switch (address)
      {
        case 1:
        case 257:
          // Example: shift 3 and a stored count of 1000 read as 125.
          value = (myCounter >> myPreScalorShifter) & 0xff;
          break;
        case 129:
        case 385:
          value = T0CON_Reg;
          break;
      }
      return value;
    }

    public void write(int address, int value)
    {
      switch (address)
      {
        case 1:
        case 257:
            
          // The written value is stored scaled by the prescaler, matching the shift done on reads.
          myCounter = value << myPreScalorShifter;
            // The next doCount subtracts these two clocks, and the clock baseline restarts now, so
            // clocks from before the write are dropped.
            myInhibit = 2;
            myPreviousClocks = (int) cpu.getClockCount();
          break;
        case 129:
        case 385:
          // The same value also sets the watchdog options when a watchdog is attached.
          setTimer0Control(ref value);
          if (_WDT != null)
            _WDT.setOptions(value);
          break;
      }
    }

    private void doCount()
    {
      // The difference from the baseline is the number of CPU clocks since the last sample, taken
      // after casting the clock count to int.
      int clocks = (int) cpu.getClockCount() - myPreviousClocks;

            if (myInhibit>0)
            {
                clocks = clocks - myInhibit;
                myInhibit = 0;
            }

      myPreviousClocks = (int) cpu.getClockCount();
            myCounter = myCounter + clocks;
            // An inhibit larger than the elapsed clocks would make the count negative, so the
            // count is held at 0 instead.
            if (myCounter < 0)
            {
                myCounter = 0;
            }
            // Clocks past the overflow are not carried over. Example: with overflow 256, count 250
            // and 10 clocks, the sum 260 is clamped to 256, the flag is set and the count restarts
            // at 0.
            if (myCounter > myOverflowValue)
            {
                myCounter = myOverflowValue;
            }
            if (myCounter == myOverflowValue)
            {
                interrupt.InterruptFlag = true;
                myCounter = 0;
            }
    }

    public void setTimer0Control(ref int regVal)
    {
      this.T0CON_Reg = regVal;
      this.counterMode = picNumeric.testBit(regVal, 5);
      this.registerPeripheral();
      this.changelistener.notifyVoltageChanged(null);
      this.countOnRising = !picNumeric.testBit(regVal, 4);
      this.myUseprescalor = !picNumeric.testBit(regVal, 3);
            if (this.myUseprescalor)
            {
                // Bit 3 set gives the prescaler away and leaves a shift of 0. Otherwise bits 0 to
                // 2 give a shift of 1 to 8; example: 2 gives a shift of 3, a divide by 8 and an
                // overflow of 2048.
                this.myPreScalorShifter = (regVal & 7) + 1;
            }
            else
            {
                this.myPreScalorShifter = 0;
            }
            this.myOverflowValue = 256 << this.myPreScalorShifter;
    }
  }

}
