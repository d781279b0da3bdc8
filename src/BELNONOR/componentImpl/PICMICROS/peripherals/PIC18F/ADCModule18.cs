/*
 * Simulates a PIC18 analog-to-digital converter as memory-mapped registers. Writing ADCON0 selects
 * one of the given voltage pins and keeps the parent registered as a voltage sink on it while
 * enabled. When bit 2 of the written value is set, the write converts at once, storing a 10-bit
 * sample and raising the interrupt flag. The result is read through 0xFCB (low byte) and 0xFCC
 * (high bits); 0xFC8 and 0xFC9 are claimed but read 0 and ignore writes.
 */
using System;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.interruptControl;
using com.solvaria.openBELNONOR;
using ArrayList = System.Collections.ArrayList;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{

    internal class ADCModule18 : Peripheral, ISFR
    {

        private bool myEnabled;
        private InterruptBit myInterrupt;
        private IopenBELNONORInterface myParent;
        private IOpenBELNONORVoltage[] myADCPins;
        private IOpenBELNONORVoltage mySamplingPin;
        /// <summary>
        /// -1 until the first ADCON0 write; otherwise 0 to 7, reported at ADCON0 bits 3 to 5.
        /// </summary>
        private int channel;
        /// <summary>
        /// Result of the last conversion; 0 to 1023 while Voltage stays between 0 and 1.
        /// </summary>
        private int sample;

        public ADCModule18(DeviceSim device, IOpenBELNONORVoltage[] ADCPins, InterruptBit interrupt) : base(device)
        {
            myADCPins = ADCPins;
            myInterrupt = interrupt;
            channel = -1;
        }

        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            // Conversion happens inside the ADCON0 write, so a step does nothing and returns 0.
            return default;
        }

        public override double getNextChange(double elapsedTime)
        {
            return 0.1;
        }

        public int[] getRegisterAddresses()
        {
            return new[] { 0xFCA, 0xFC9, 0xFC8, 0xFCC, 0xFCB };
        }

        public int read(int address)
        {
            int returnValue = 0;
            switch (address)
            {
                case var case_val when case_val == 0xFC8:
                    {
                        // ADRESL
                        break;
                    }

                case var case_val1 when case_val1 == 0xFC9:
                    {
                        // ADRESH
                        break;
                    }

                case var case_val2 when case_val2 == 0xFCA:
                    {
                        // ADCON0
                        returnValue = ADCON0;
                        break;
                    }

                case var case_val3 when case_val3 == 0xFCB:
                    {
                        // ADRESL
                        returnValue = sample & 0xFF;
                        break;
                    }

                case var case_val4 when case_val4 == 0xFCC:
                    {
                        // ADRESH
                        returnValue = sample >> 8;
                        break;
                    }
            }
            return returnValue;
        }

        public void write(int address, int value)
        {
            switch (address)
            {
                case var case_val when case_val == 0xFC8:
                    {
                        // ADRESL
                        break;
                    }

                case var case_val1 when case_val1 == 0xFC9:
                    {
                        // ADRESH
                        break;
                    }

                case var case_val2 when case_val2 == 0xFCA:
                    {
                        // ADCON0
                        ADCON0 = value;
                        break;
                    }

                case var case_val3 when case_val3 == 0xFCB:
                    {
                        // ADRESL
                        break;
                    }

                case var case_val4 when case_val4 == 0xFCC:
                    {
                        // ADRESH
                        break;
                    }
            }
        }

        private int ADCON0
        {
            get
            {
                int returnValue = 0;
                // Before any write, only the enable bit can appear. Bit 2 is never reported, so
                // polling it shows the conversion as already finished.
                if (channel != -1)
                    returnValue = channel << 3;
                if (myEnabled)
                    returnValue += 1;
                return returnValue;
            }

            set
            {
                // Bits 3 to 5 give channel 0 to 7, so myADCPins needs an entry, possibly null, for
                // each; writing 0x0D selects channel 1, enables, and starts a conversion.
                int newChannel = (value >> 3) & 0x7;
                if (newChannel != channel)
                {
                    // The old pin is released before switching, so the parent stays registered on
                    // the selected pin only.
                    if (mySamplingPin != null)
                        mySamplingPin.UnRegisterAsVoltageSink(parent);
                }

                channel = newChannel;
                mySamplingPin = myADCPins[newChannel];
                myEnabled = (value & 0x1) != 0;
                if (mySamplingPin != null)
                {
                    if (myEnabled)

                    {
                        // Registration is checked first, so rewriting ADCON0 with the same channel
                        // does not register the parent twice.
                        if (!mySamplingPin.isARegisteredVoltageSink(parent))
                            mySamplingPin.RegisterAsVoltageSink(parent);
                    }
                    else
                    {
                        if (mySamplingPin.isARegisteredVoltageSink(parent))
                            mySamplingPin.UnRegisterAsVoltageSink(parent);
                    }
                }

                // recording 10 bits of the voltage.
                if ((value & 0x4) != 0)
                {
                    if (mySamplingPin != null)
                    {
                        // A Voltage of 0.5 gives Math.Round(511.5) = 512, since ties round to
                        // even, so 0xFCC reads 2 and 0xFCB reads 0.
                        sample = (int)Math.Round(mySamplingPin.Voltage * 1023d);
                    }
                    else
                        sample = 0;
                    // The flag is raised even when no pin is selected and the sample is 0.
                    myInterrupt.InterruptFlag = true;
                }
            }
        }

    }
}
