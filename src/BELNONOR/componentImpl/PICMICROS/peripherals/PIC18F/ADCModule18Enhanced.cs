/*
 * Simulates an analog-to-digital converter with one writable register, at 0xFC2, whose single
 * write picks a channel pin, enables the module and can trigger a conversion. The setter behind
 * that register moves the voltage-sink registration from the old channel pin to the new one. A
 * conversion finishes at once inside the write, storing a 10-bit sample and raising the interrupt
 * flag. Reads of 0xFC3 and 0xFC4 then return that sample's low and high bytes.
 */
using System;
using belnonor.componentImpl.PICMICROS;
using com.solvaria;
using com.solvaria.openBELNONOR;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    class ADCModule18Enhanced : Peripheral, belnonor.componentImpl.PICMICROS.ISFR
    {
        bool myEnabled;
        InterruptBit myInterrupt;
        IopenBELNONORInterface myParent;
        IOpenBELNONORVoltage[] myADCPins;
        IOpenBELNONORVoltage mySamplingPin;
        int channel;
        int sample;

        public ADCModule18Enhanced(DeviceSim device, IOpenBELNONORVoltage[] ADCPins, InterruptBit interrupt)
            : base(device)
        {
            myADCPins = ADCPins;
            myInterrupt = interrupt;
            channel = 0;

        }

        private int ADCON0
        {
            set
            {
                // Bits 5:2 select the channel, so writing 0x0F picks channel 3, enables the module
                // and starts a conversion.
                int newChannel = (value >> 2) & 0xF;
                if (newChannel != channel)
                {
                    // The old pin is unregistered only when the channel changes; a write to the
                    // same channel leaves registration to the enable check below.
                    if (mySamplingPin != null)
                        mySamplingPin.UnRegisterAsVoltageSink(parent);
                }

                channel = newChannel;
                mySamplingPin = myADCPins[newChannel];
                myEnabled = (value & 1) != 0;
                if (mySamplingPin != null)
                {
                    if (myEnabled)
                    {
                        if (!mySamplingPin.isARegisteredVoltageSink(parent))
                            mySamplingPin.RegisterAsVoltageSink(parent);
                    }
                    else if (mySamplingPin.isARegisteredVoltageSink(parent))
                        mySamplingPin.UnRegisterAsVoltageSink(parent);
                }

                // Bit 1 converts now: a voltage of 0.5 gives Math.Round(511.5) = 512, which reads
                // back as low byte 0 and high byte 2.
                if ((value & 2) != 0)
                {
                    if (mySamplingPin != null)
                        sample = (int)Math.Round(mySamplingPin.Voltage * 1023);
                    else
                        sample = 0;

                    myInterrupt.InterruptFlag = true;
                }
            }

            get
            {
                // Bit 1 is not stored, so a read always shows the conversion as finished.
                int value = channel << 2;
                if (myEnabled)
                    value++;
                return value;
            }
        }

        #region Peripheral Members

        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            return 0;
        }

        public override double getNextChange(double elapsedTime)
        {
            return .1;
        }

        public int[] getRegisterAddresses()
        {
            return new int[] { 0xFC2, 0xFC1, 0xFC0, 0xFC4, 0xFC3 };
        }

        #endregion

        #region ISFR Members

        public int read(int address)
        {
            switch (address)
            {
                case 0xFC2:
                    return ADCON0;
                case 0xFC3:
                    return sample & 0xFF;
                case 0xFC4:
                    return sample >> 8;
            }
            return 0;
        }

        public void write(int address, int value)
        {
            switch (address)
            {
                case 0xFC2:
                    ADCON0 = value;
                    break;
            }
        }

        #endregion
    }
}
