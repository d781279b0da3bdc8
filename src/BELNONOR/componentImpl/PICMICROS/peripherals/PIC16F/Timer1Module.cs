/*
 * Simulates a 16-bit timer with two capture/compare channels. Writes arrive through write: the low
 * and high count bytes, and a control byte that setTimer1Control decodes into enable, clock source
 * and a prescale factor kept in the static BELNONORDefs.scaleFactor. In timer mode, doCount lazily
 * adds the CPU clocks elapsed since its last call. Otherwise, stepPeripheral counts ticks of a
 * time-based oscillator or falling edges on C0. Each step also samples the CCP pins for capture
 * edges and checks compare matches against the CCPR values and the CCP1CON/CCP2CON modes. It then
 * returns the time left until overflow.
 */
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC16F
{
  internal class Timer1Module : Peripheral, ISFR 
  {
    private const short CCP1_PIN_MASK = 4;
    private const short CCP2_PIN_MASK = 2;
    private const short T1CON = 16;
    private const short PIC16F877_PIR1 = 12;
    private const short TMR1ON = 0;
    private const short TMR1CS = 1;
    private const short T1SYNC = 2;
    private const short T1OSCEN = 3;
    private const short T1CKPS0 = 4;
    private const short T1CKPS1 = 5;
    private const short TMR1IF = 0;
    private int myCCPR1H;
    private int myCCPR1L;
    private int myCCPR2H;
    private int myCCPR2L;
    /// <summary>
    /// Combined 16-bit compare value, recomputed by the CCPR setters as 256 times the high byte
    /// plus the low byte.
    /// </summary>
    private int myCCPR116Bit;
    private int myCCPR216Bit;
    private bool myCCP1CaptureEnabled;
    private bool myCCP2CaptureEnabled;
    /// <summary>
    /// Counts qualifying capture edges until it reaches myCapture1PrescalorFactor.
    /// </summary>
    private int myCapture1Prescalor;
    private int myCapture1PrescalorFactor;
    private int myCapture2Prescalor;
    private int myCapture2PrescalorFactor;
    private bool myCPP1DetectEdgeRising;
    private bool myCPP2DetectEdgeRising;
    private const short COMPARE_SETOUTPUTONMATCH = 0;
    private const short COMPARE_CLEAROUTPUTONMATCH = 1;
    private const short COMPARE_INTERRUPTMATCH = 2;
    private const short COMPARE_SPECIALONMATCH = 3;
    private bool myCCP1CompareEnabled;
    private bool myCCP2CompareEnabled;
    private int myCPP1CompareMode;
    private int myCPP2CompareMode;
    private bool myEnabled;
    private bool myTimerMode;
    /// <summary>
    /// In timer mode this holds leftover clocks below the scale factor; in the other mode it holds
    /// ticks since the last count increment.
    /// </summary>
    private int myPreScalor;
    private int myCounter;
    /// <summary>
    /// True only when the timer is enabled with the external clock; it gates counting on C0 falling
    /// edges.
    /// </summary>
    private bool myWaitForFallingEdge;
    /// <summary>
    /// Time left until the next oscillator tick; it is reloaded by adding myTMR1OscPeriod.
    /// </summary>
    private double myTMR1OscCurrent;
    private double myTMR1OscPeriod;
    private bool myInternalOSCEnabled;
    private bool myC0Previous;
    private bool myCCP1Previous;
    private bool myCCP2Previous;
    private IOpenBELNONORVoltage C0;
    private IOpenBELNONORVoltage CCP1;
    private IOpenBELNONORVoltage CCP2;
    private InterruptBit _Interrupt;
    private InterruptBit _doCCP2Interrupt;
    private InterruptBit _doCCP1Interrupt;
    private IopenBELNONORInterface myParent;
    private int myTRISC;
    private int myLATC;
    /// <summary>
    /// Clocks to discount at the next doCount after a count byte is written.
    /// </summary>
    private int myInhibit;
    private int myPreviousClocks;
    private double myPreviousTime;
    /// <summary>
    /// The count restarts at 0 on reaching this value, so it stays within 0 to 65535.
    /// </summary>
    private int myOverflowValue = 65536;

    /// <summary>
    /// Stores the interrupt bits, pins and parent; the ref parameters are only read. This
    /// constructor leaves myTMR1OscPeriod at 0 until reset_Renamed sets it, and with 0 the
    /// oscillator branch of stepPeripheral ticks on every step that has a positive stepTime.
    /// </summary>
    public Timer1Module(DeviceSim device, InterruptBit interrupt, InterruptBit ccp1Interrupt, InterruptBit ccp2Interrupt, ref IopenBELNONORInterface parent, ref IOpenBELNONORVoltage pinC0, ref IOpenBELNONORVoltage pinCCP1, ref IOpenBELNONORVoltage pinCCP2)
      : base(device)
    {
      this._Interrupt = interrupt;
      this._doCCP1Interrupt = ccp1Interrupt;
      this._doCCP2Interrupt = ccp2Interrupt;
      this.C0 = pinC0;
      this.CCP1 = pinCCP1;
      this.CCP2 = pinCCP2;
      this.myParent = parent;
    }

    public override double getNextChange(double elapsedTime)
    {
      return 0.1;
    }

    public int[] getRegisterAddresses()
    {
        // Address 16 is the control register; read falls to its default case for it and returns 0.
        return new int[] { 16, 15, 14 };
    }

    public int read(int address)
    {
      int value = 0;
      switch (address)
      {
        case 14:
          value = this.myCounter & (int) byte.MaxValue;
          break;
        case 15:
          value = this.myCounter >> 8 & (int) byte.MaxValue;
          break;
        default:
          value = 0;
          break;
      }
      return value;
    }

    public void write(int address, int value)
    {
      // Offsets from 14: 0 is the low byte, 1 the high byte, 2 the control byte.
      switch (address - 14)
      {
        case 0:
                // Keeps the high byte and replaces the low one. The value is added unmasked, so it
                // must be 0 to 255. As with the high byte, the next doCount drops two clocks and
                // the baseline restarts now.
                this.myCounter = (this.myCounter & 65280) + value;
                myInhibit = 2;
                this.myPreviousClocks = (int) cpu.getClockCount();

          break;
        case 1:
                this.myCounter = (this.myCounter & (int) byte.MaxValue) + (value << 8);
                myInhibit = 2;
                this.myPreviousClocks = (int) cpu.getClockCount();

          break;
        case 2:
          this.setTimer1Control(ref value);
          break;
      }
    }

    /// <summary>
    /// The stored TRIS and LAT values are only consulted when CCP1CON or CCP2CON is written.
    /// </summary>
    public void setTrisC(ref int tris)
    {
      this.myTRISC = tris;
    }

    public void setLatC(ref int tris)
    {
      this.myLATC = tris;
    }

    /// <summary>
    /// Each CCPR setter refreshes the 16-bit compare value; example: high 0x12 and low 0x34 give
    /// 4660.
    /// </summary>
    public int CCPR1H
    {
        get
        {
            return this.myCCPR1H;
        }
        set
        {
            this.myCCPR1H = value;
            this.myCCPR116Bit = 256 * this.myCCPR1H + this.myCCPR1L;
        }
    }

    public int CCPR1L
    {
        get
        {
            return this.myCCPR1L;
        }
      set
      {
        this.myCCPR1L = value;
        this.myCCPR116Bit = 256 * this.myCCPR1H + this.myCCPR1L;
      }
    }

    public int CCPR2L
    {
        get
        {
            return this.myCCPR2L;
        }
      set
      {
        this.myCCPR2L = value;
        this.myCCPR216Bit = 256 * this.myCCPR2H + this.myCCPR2L;
      }
    }

    public int CCPR2H
    {
        get
        {
            return this.myCCPR2H;
        }
      set
      {
        this.myCCPR2H = value;
        this.myCCPR216Bit = 256 * this.myCCPR2H + this.myCCPR2L;
      }
    }

    /// <summary>
    /// Low and High split myCounter into bytes, and each setter rebuilds the count from the other
    /// half's current value; example: count 0x1234 with Low set to 0xFF becomes 0x12FF.
    /// </summary>
    public int Low
    {
        get
        {
            return this.myCounter & (int) byte.MaxValue;
        }
      set
      {
        this.myCounter = 256 * this.High + value;
      }
    }

    public int High
    {
        get
        {
            return this.myCounter / 256;
        }
      set
      {
        this.myCounter = 256 * value + this.Low;
      }
    }

    /// <summary>
    /// Decodes the low nibble. 4 to 7 select capture on every falling edge, every rising edge,
    /// every 4th or every 16th rising edge. 8 and 9 select compare that sets or clears the pin, 10
    /// compare with interrupt only, and 11 compare that also clears the count. 0 to 3 turn both
    /// features off. Modes 8 and 9 make the parent a voltage source on the pin at 0.0, because the
    /// latch test is skipped in compare modes; every other mode makes it a sink. With no pin, the
    /// setter returns before changing anything.
    /// </summary>
    public int CCP1CON
    {
      set
      {
        if (this.CCP1 == null)
          return;
        this.myCCP1CompareEnabled = false;
        this.myCCP1CaptureEnabled = false;
        double ccp1Voltage = 0.0;
        bool drivenByCCP1 = true;
        switch (value & 15)
        {
          case 0:
          case 1:
          case 2:
          case 3:
            break;
          case 4:
            this.myCPP1DetectEdgeRising = false;
            this.myCapture1PrescalorFactor = 1;
            this.myCCP1CaptureEnabled = true;
            break;
          case 5:
            this.myCPP1DetectEdgeRising = true;
            this.myCapture1PrescalorFactor = 1;
            this.myCCP1CaptureEnabled = true;
            break;
          case 6:
            this.myCPP1DetectEdgeRising = true;
            this.myCapture1PrescalorFactor = 4;
            this.myCCP1CaptureEnabled = true;
            break;
          case 7:
            this.myCPP1DetectEdgeRising = true;
            this.myCapture1PrescalorFactor = 16;
            this.myCCP1CaptureEnabled = true;
            break;
          case 8:
            this.myCCP1CompareEnabled = true;
            this.myCPP1CompareMode = COMPARE_SETOUTPUTONMATCH;
            drivenByCCP1 = false;
            break;
          case 9:
            this.myCCP1CompareEnabled = true;
            this.myCPP1CompareMode = COMPARE_CLEAROUTPUTONMATCH;
            drivenByCCP1 = false;
            break;
          case 10:
            this.myCCP1CompareEnabled = true;
            this.myCPP1CompareMode = COMPARE_INTERRUPTMATCH;
            break;
          case 11:
            this.myCCP1CompareEnabled = true;
            this.myCPP1CompareMode = COMPARE_SPECIALONMATCH;
            break;
        }
        if (!this.myCCP1CompareEnabled)
        {
          if ((this.myTRISC & 0) != 0)
            drivenByCCP1 = false;
          if ((this.myLATC & -1) != 0)
            ccp1Voltage = 1.0;
        }
        // If the parent already has the wanted role, the setter stops there, so an existing source
        // keeps its earlier voltage.
        if (drivenByCCP1)
        {
          if (this.CCP1.isARegisteredVoltageSource(this.myParent))
            this.CCP1.UnRegisterAsVoltageSource(this.myParent);
          if (this.CCP1.isARegisteredVoltageSink(this.myParent))
            return;
          this.CCP1.RegisterAsVoltageSink(this.myParent);
        }
        else
        {
          if (this.CCP1.isARegisteredVoltageSink(this.myParent))
            this.CCP1.UnRegisterAsVoltageSink(this.myParent);
          if (this.CCP1.isARegisteredVoltageSource(this.myParent))
            return;
          this.CCP1.RegisterAsVoltageSource(this.myParent, ccp1Voltage);
        }
      }
    }

    /// <summary>
    /// Same decoding and pin registration as CCP1CON, applied to CCP2 and its own capture and
    /// compare fields.
    /// </summary>
    public int CCP2CON
    {
      set
      {
        if (this.CCP2 == null)
          return;
        this.myCCP2CaptureEnabled = false;
        this.myCCP2CompareEnabled = false;
        bool drivenByCCP2 = true;
        double ccp2Voltage = 0.0;
        switch (value & 15)
        {
          case 0:
          case 1:
          case 2:
          case 3:
            break;
          case 4:
            this.myCPP2DetectEdgeRising = false;
            this.myCapture2PrescalorFactor = 1;
            this.myCCP2CaptureEnabled = true;
            break;
          case 5:
            this.myCPP2DetectEdgeRising = true;
            this.myCapture2PrescalorFactor = 1;
            this.myCCP2CaptureEnabled = true;
            break;
          case 6:
            this.myCPP2DetectEdgeRising = true;
            this.myCapture2PrescalorFactor = 4;
            this.myCCP2CaptureEnabled = true;
            break;
          case 7:
            this.myCPP2DetectEdgeRising = true;
            this.myCapture2PrescalorFactor = 16;
            this.myCCP2CaptureEnabled = true;
            break;
          case 8:
            this.myCCP2CompareEnabled = true;
            this.myCPP2CompareMode = COMPARE_SETOUTPUTONMATCH;
            drivenByCCP2 = false;
            break;
          case 9:
            this.myCCP2CompareEnabled = true;
            this.myCPP2CompareMode = COMPARE_CLEAROUTPUTONMATCH;
            drivenByCCP2 = false;
            break;
          case 10:
            this.myCCP2CompareEnabled = true;
            this.myCPP2CompareMode = COMPARE_INTERRUPTMATCH;
            break;
          case 11:
            this.myCCP2CompareEnabled = true;
            this.myCPP2CompareMode = COMPARE_SPECIALONMATCH;
            break;
        }
        if (!this.myCCP2CompareEnabled)
        {
          if ((this.myTRISC & 0) != 0)
            drivenByCCP2 = false;
          if ((this.myLATC & -1) != 0)
            ccp2Voltage = 1.0;
        }
        if (drivenByCCP2)
        {
          if (this.CCP2.isARegisteredVoltageSource(this.myParent))
            this.CCP2.UnRegisterAsVoltageSource(this.myParent);
          if (this.CCP2.isARegisteredVoltageSink(this.myParent))
            return;
          this.CCP2.RegisterAsVoltageSink(this.myParent);
        }
        else
        {
          if (this.CCP2.isARegisteredVoltageSink(this.myParent))
            this.CCP2.UnRegisterAsVoltageSink(this.myParent);
          if (this.CCP2.isARegisteredVoltageSource(this.myParent))
            return;
          this.CCP2.RegisterAsVoltageSource(this.myParent, ccp2Voltage);
        }
      }
    }

    public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
    {
      bool ccp1Level = false;
      bool ccp2Level = false;
      if (this.CCP1 != null)
        ccp1Level = this.CCP1.BooleanVoltage;
      if (this.CCP2 != null)
        ccp2Level = this.CCP2.BooleanVoltage;
      // Capture first needs a level change since the previous step, then checks that the new level
      // is the one the selected edge ends on.
      bool ccp1Changed = ccp1Level != this.myCCP1Previous;
      bool ccp2Changed = ccp2Level != this.myCCP2Previous;
      bool tick = false;
      if (this.myEnabled)
      {
        if (this.myTimerMode)
        {
          // Timer mode counts CPU clocks in doCount.
          tick = false;
        }
        else
        {
          if (this.myInternalOSCEnabled)
          {
            // The overshoot below zero is kept because the period is added rather than reloaded,
            // so ticks average one per period even when steps do not divide it evenly.
            this.myTMR1OscCurrent = this.myTMR1OscCurrent - stepTime;
            if (this.myTMR1OscCurrent < 0.0)
            {
              tick = true;
              this.myTMR1OscCurrent = this.myTMR1OscCurrent + this.myTMR1OscPeriod;
            }
          }
          else
            tick = this.myWaitForFallingEdge & this.C0.FallingEdge;
        }
      }

      if (tick)
      {
        this.myPreScalor = this.myPreScalor + 1;
        // The count advances once every scaleFactor ticks; example: with factor 4 it moves on the
        // 4th, 8th and later multiples.
        bool prescalerWrapped = Operators.ConditionalCompareObjectEqual(Operators.ModObject(this.myPreScalor, BELNONORDefs.scaleFactor), 0, false);
        if (prescalerWrapped)
        {
          this.myCounter = this.myCounter + 1;
          this.myPreScalor = 0;
        }
      }
      if (this.myCCP1CaptureEnabled & ccp1Changed)
      {
        // Example: mode 6 with factor 4 captures on the fourth rising edge, copying the current
        // count and setting the CCP1 interrupt flag.
        if (this.myCPP1DetectEdgeRising == ccp1Level)
        {
          this.myCapture1Prescalor = this.myCapture1Prescalor + 1;
          int num = this.myCapture1Prescalor;
          int captureFactor = this.myCapture1PrescalorFactor;
          bool captFlag = num >= captureFactor;
          if (captFlag)
          {
            this.myCapture1Prescalor = 0;
            this._doCCP1Interrupt.InterruptFlag = true;
            myCCPR1H = High;
            myCCPR1L = Low;
          }
        }
      }
      if (this.myCCP2CaptureEnabled & ccp2Changed)
      {
        if (this.myCPP2DetectEdgeRising == ccp2Level)
        {
          this.myCapture2Prescalor = this.myCapture2Prescalor + 1;
          int num = this.myCapture2Prescalor;
          int captureFactor = this.myCapture2PrescalorFactor;
          bool captFlag = num >= captureFactor;
          if (captFlag)
          {
            this.myCapture2Prescalor = 0;
            this._doCCP2Interrupt.InterruptFlag = true;
            myCCPR2H = High;
            myCCPR2L = Low;
          }
        }
      }
      // Compare sees the count as the previous step's doCount left it, because timer-mode clocks
      // are only added at the end of this method; mode 11 sets the count to 0 after raising the
      // flag.
      if (this.myCCP1CompareEnabled && this.myCounter == this.myCCPR116Bit)
      {
        switch (this.myCPP1CompareMode)
        {
          case COMPARE_SETOUTPUTONMATCH:
            this.CCP1.setHigh();
            this._doCCP1Interrupt.InterruptFlag = true;
            break;
          case COMPARE_CLEAROUTPUTONMATCH:
            this.CCP1.setLow();
            this._doCCP1Interrupt.InterruptFlag = true;
            break;
          case COMPARE_INTERRUPTMATCH:
            this._doCCP1Interrupt.InterruptFlag = true;
            break;
          case COMPARE_SPECIALONMATCH:
            this._doCCP1Interrupt.InterruptFlag = true;
            this.myCounter = 0;
            break;
        }
      }
      if (this.myCCP2CompareEnabled && this.myCounter == this.myCCPR216Bit)
      {
        switch (this.myCPP2CompareMode)
        {
          case COMPARE_SETOUTPUTONMATCH:
            this.CCP2.setHigh();
            this._doCCP2Interrupt.InterruptFlag = true;
            break;
          case COMPARE_CLEAROUTPUTONMATCH:
            this.CCP2.setLow();
            this._doCCP2Interrupt.InterruptFlag = true;
            break;
          case COMPARE_INTERRUPTMATCH:
            this._doCCP2Interrupt.InterruptFlag = true;
            break;
          case COMPARE_SPECIALONMATCH:
            this._doCCP2Interrupt.InterruptFlag = true;
            this.myCounter = 0;
            break;
        }
      }
      // Adds the timer-mode clocks; the levels saved next become the reference for the following
      // step's edge test.
      doCount();
      this.myCCP1Previous = ccp1Level;
      this.myCCP2Previous = ccp2Level;
      // Returns the remaining counts times one clock period; example: count 65000 gives 536
      // periods.
      return (this.myOverflowValue - this.myCounter) * this.clockPeriod;

    }

    private void doCount()
    {
      // Example: scaleFactor 8, a leftover of 5 and 20 new clocks give 25, so the count rises by 3
      // and 1 stays as leftover. Outside enabled timer mode the baseline still moves, so those
      // clocks are consumed and dropped.
      int clocks = (int) cpu.getClockCount() - myPreviousClocks;

            if (myInhibit > 0)
            {
                clocks = clocks - myInhibit;
                myInhibit = 0;
            }
      this.myPreviousClocks = (int) cpu.getClockCount();
            if (this.myEnabled && this.myTimerMode)
            {
                this.myPreScalor = this.myPreScalor + clocks;
                clocks = this.myPreScalor / Conversions.ToInteger(BELNONORDefs.scaleFactor);
                this.myPreScalor = this.myPreScalor % Conversions.ToInteger(BELNONORDefs.scaleFactor);
            }
            else
                clocks = 0;
            this.myCounter = this.myCounter + clocks;
            // The count is clamped to 0 to 65536. Reaching 65536 sets the timer interrupt flag and
            // restarts at 0, with no excess clocks carried over.
            if (myCounter < 0)
            {
                myCounter = 0;
            }
            if (myCounter > myOverflowValue)
            {
                myCounter = myOverflowValue;
            }
            if (myCounter == myOverflowValue)
            {
                this._Interrupt.InterruptFlag = true;
                this.myCounter = 0;
            }

    }

    public override void sweep(double elapsedTime)
    {
    }

    public void setTimer1Control(ref int T1CONValue)
    {
      // Brings the count up to date under the old setting, so time spent disabled is not counted.
      this.doCount();
      // Bits 4 and 5 pick a factor of 1, 2, 4 or 8; example: 0x30 gives 2^3 = 8. The factor is
      // written to the static BELNONORDefs.scaleFactor, so every reader of that member sees the
      // new value.
      BELNONORDefs.scaleFactor = Math.Pow(2.0, (double) ((T1CONValue & 48) / 16));
      // Any leftover prescale count is discarded with each control write.
      this.myPreScalor = 0;
      // Bit 3 selects the time-based oscillator, bit 1 clear selects timer mode, and bit 0 enables
      // counting.
      this.myInternalOSCEnabled = picNumeric.testBit(T1CONValue, 3);
            this.myTimerMode = !picNumeric.testBit(T1CONValue, 1);
      this.myEnabled = picNumeric.testBit(T1CONValue, 0);
            // External edges are counted whenever the timer is on and uses the external clock.
            this.myWaitForFallingEdge = this.myEnabled & !this.myTimerMode;
      this.registerPeripheral();
    }

    /// <summary>
    /// Zeroes the count and both capture edge counters. The period assigned last is the fixed
    /// 3.0517578125E-05, which replaces oscPeriod.
    /// </summary>
    public void reset_Renamed(ref picRAM ram, double oscPeriod)
    {
      this.myCounter = 0;
      this.myTMR1OscPeriod = oscPeriod;
      this.myCapture2Prescalor = 0;
      this.myCapture1Prescalor = 0;
      this.myTMR1OscPeriod = 3.0517578125E-05;
    }

    private void Class_Initialize_Renamed()
    {
      this.myTMR1OscPeriod = 3.0517578125E-05;
    }

    /// <summary>
    /// Parameterless construction sets only the oscillator period; the pins, interrupts and parent
    /// keep their null defaults.
    /// </summary>
    public Timer1Module()
    {
        Class_Initialize_Renamed();
    }

  }

}
