/*
 * Simulates a 10-bit analog-to-digital converter with four selectable input pins, seen by the CPU
 * as one control register and two result registers. Writing the control register goes through the
 * ADCON0 setter, which picks a channel and keeps the parent registered as a voltage sink on that
 * pin while the converter is enabled. When bit 1 of the written value is set, the setter converts
 * at once: it stores the pin voltage times 1023 and raises the interrupt flag. Reads split the
 * stored sample across two byte registers, left- or right-justified by bit 7. The simulation step
 * does no conversion work.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC12F
{
    internal class ADCModule12 : Peripheral, ISFR 
    {
    private bool myEnabled;
    private InterruptBit myInterrupt;
    private IopenBELNONORInterface myParent;
    private IOpenBELNONORVoltage[] myADCPins;
    private IOpenBELNONORVoltage mySamplingPin;
    private int channel;
    private int sample;
    private bool rightJustified;
    private bool useVREF;

    public ADCModule12(DeviceSim device, IOpenBELNONORVoltage[] ADCPins, InterruptBit interrupt)
      : base(device)
    {
      this.myADCPins = ADCPins;
      this.myInterrupt = interrupt;
      // Starts below any real channel, so the first control write counts as a channel change, and
      // the getter reports no channel bits until then.
      this.channel = -1;
    }

    public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
    {
      return 0.0;
    }

    public override double getNextChange(double elapsedTime)
    {
        return 0.1;
    }

    public int[] getRegisterAddresses()
    {
      return new int[4] { 31, 159, 30, 158 };
    }

    public int read(int address)
    {
      int value = 0;
      // Example with sample 1023: right-justified, address 30 gives 3 and address 158 gives 255;
      // left-justified, address 30 gives 255 and address 158 gives 192, with the low two bits at
      // the top of that byte.
      switch (address)
      {
        case 30:
          if (this.rightJustified)
          {
            value = this.sample >> 8 & (int) byte.MaxValue;
            break;
          }
          value = this.sample >> 2 & (int) byte.MaxValue;
          break;
        case 31:
          value = this.ADCON0;
          break;
        case 158:
          if (this.rightJustified)
          {
            value = this.sample & (int) byte.MaxValue;
            break;
          }
          value = this.sample << 6 & (int) byte.MaxValue;
          break;
      }
      return value;
    }

    public void write(int address, int value)
    {
      switch (address)
      {
        case 30:
          break;
        case 31:
          this.ADCON0 = value;
          break;
      }
    }

    private int ADCON0
    {
      get
      {
        int value = this.channel < 0 ? 0 : this.channel << 2;
        if (this.myEnabled)
          ++value;
        if (this.rightJustified)
          value += (int) sbyte.MaxValue + 1;
        if (this.useVREF)
          value += 64;
        return value;
      }
      set
      {
        this.rightJustified = (value & 128) != 0;
        this.useVREF = (value & 64) != 0;
        // Bits 2 and 3 give channels 0 to 3, so myADCPins needs four entries; a null entry leaves
        // the channel with no pin and converts to 0.
        int newChannel = value >> 2 & 3;
        // The old pin is released only when the channel actually changes, so the parent does not
        // stay registered on a pin that is no longer sampled.
        if (newChannel != this.channel && this.mySamplingPin != null)
          this.mySamplingPin.UnRegisterAsVoltageSink(this.parent);
        this.channel = newChannel;
        this.mySamplingPin = this.myADCPins[newChannel];
        this.myEnabled = (value & 1) != 0;
        if (this.mySamplingPin != null)
        {
          if (this.myEnabled)
          {
            if (!this.mySamplingPin.isARegisteredVoltageSink(this.parent))
              this.mySamplingPin.RegisterAsVoltageSink(this.parent);
          }
          else if (this.mySamplingPin.isARegisteredVoltageSink(this.parent))
            this.mySamplingPin.UnRegisterAsVoltageSink(this.parent);
        }
        // Bit 1 starts a conversion that finishes within this same write and is not stored, so the
        // getter always reports that bit clear.
        if ((value & 2) == 0)
          return;
        // Example: 0.5 on the pin gives 511.5, which Math.Round takes to the even value 512.
        this.sample = this.mySamplingPin == null ? 0 : (int) Math.Round(this.mySamplingPin.Voltage * 1023.0);
        this.myInterrupt.InterruptFlag = true;
      }
    }
  }
}
