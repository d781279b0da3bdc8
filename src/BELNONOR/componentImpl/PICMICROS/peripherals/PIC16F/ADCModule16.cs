/*
 * Simulates a 10-bit analog-to-digital converter behind four register addresses. Writing ADCON0
 * selects one of eight channel pins and registers or unregisters the parent as a voltage sink on
 * that pin. When the GO bit is also set, the same write converts at once and raises the interrupt.
 * ADCON1 only chooses justification, and that choice is applied when a conversion runs, so ADCON1
 * has to be written before the conversion that should use it. ADRESH and ADRESL are sliced from
 * the stored sample on each read.
 */
using System;

using belnonor;
using belnonor.componentImpl.PICMICROS;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS.peripherals.generic;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC16F
{
	class ADCModule16 : Peripheral, ISFR
	{
		private bool myEnabled;
		private InterruptBit myInterrupt;
		private com.solvaria.interfaces.IopenBELNONORInterface myParent;
		private com.solvaria.interfaces.IOpenBELNONORVoltage[] myADCPins;
		private com.solvaria.interfaces.IOpenBELNONORVoltage mySamplingPin;

		/// <summary>
		/// Selected channel code, 0 to 7. It stays -1 until the first ADCON0 write, so ADCON0 reads
		/// carry no channel bits before then.
		/// </summary>
		private int channel;
		/// <summary>
		/// Result of the last conversion, already shifted if left justification was in force;
		/// ADRESH and ADRESL are sliced from it.
		/// </summary>
		private int sample;

		private const byte PIC16F_ADCON0 = 0x1F;
		private const byte PIC16F_ADCON1 = 0x9F;
		private const byte PIC16F_ADRESL = 0x1E;
		private const byte PIC16F_ADRESH = 0x9E;

		private bool leftJustify;
		private int adcon1_;
		public ADCModule16(DeviceSim device, com.solvaria.interfaces.IOpenBELNONORVoltage[] ADCPins, InterruptBit interrupt) : base(device)
		{
			myADCPins = ADCPins;
			myInterrupt = interrupt;

			channel = -1;
		}

		public override double stepPeripheral(double stepTime, com.solvaria.openBELNONOR.OpenBELNONORStepInfoImpl stepInfo)
		{
			return 0;
		}
		public override double getNextChange(double elapsedTime)
		{
			return 0.1;
		}


		public int[] getRegisterAddresses() 
		{
			return new int[] { PIC16F_ADCON0, PIC16F_ADCON1, PIC16F_ADRESH, PIC16F_ADRESL };

		}

		public int read(int address)
		{
			int ret;

			switch(address)
			{
				case PIC16F_ADRESH:
					// Example: a right-justified 1023 reads as ADRESH 3 and ADRESL 0xFF.
					// Left-justified it is stored as 0xFFC0, so it reads as ADRESH 0xFF and ADRESL
					// 0xC0.
					ret = sample >> 8;
					break;
				case PIC16F_ADRESL:
					ret = sample & 0xFF;
					break;
				case PIC16F_ADCON0:
					ret = ADCON0;
					break;
				case PIC16F_ADCON1:
					ret = ADCON1;
					break;
				default:
					ret = 0;
					break;
			}

			return ret;
		}


		public void write(int address, int value)
		{
			switch(address)
			{
				case PIC16F_ADCON0:
					ADCON0 = value;
					break;
				case PIC16F_ADCON1:
					ADCON1 = value;
					break;
			}
		}

		int ADCON1
		{
			get
			{
				return adcon1_;
			}
			set
			{
				// A clear bit 7 selects left justification.
				leftJustify = !picNumeric.testBit(value, 7);

				adcon1_ = value;

			}
		}

		int ADCON0
		{
			get {

				int ret = 0;

				if(channel != -1) ret += channel << 3;
				if(myEnabled) ret += 0x01;


				return ret;
			}
			set {
				// Bits 5..3 pick the channel. The pin array is indexed with this value directly,
				// so it needs an entry at every index from 0 to 7, though entries may be null.
				int channel_ = (value >> 3) & 0x07;

				// On a channel change the old pin loses its sink registration before the new pin
				// is chosen.
				if(channel_ != channel)
				{
					if(mySamplingPin != null)
						mySamplingPin.UnRegisterAsVoltageSink(parent);
				}

				channel = channel_;

				mySamplingPin = myADCPins[channel_];

				myEnabled = (value & 0x01) != 0;

				if(mySamplingPin != null)
				{
					if(myEnabled)
					{
						if(!mySamplingPin.isARegisteredVoltageSink(parent))
							mySamplingPin.RegisterAsVoltageSink(parent);
					}
					else
					{
						if(mySamplingPin.isARegisteredVoltageSink(parent))
							mySamplingPin.UnRegisterAsVoltageSink(parent);
					}
				}

				
				// The conversion completes within this write, so ADCON0 reads never show the GO
				// bit.
				bool GOnDONE = (value & 0x04) != 0;
				
				if(GOnDONE)
				{
					if(mySamplingPin != null)
					{
						// The voltage is scaled by 1023 and rounded; for example, 0.25 gives
						// 255.75, which rounds to 256.
						sample = (int)Math.Round(mySamplingPin.Voltage * 1023);

						if(leftJustify)
							sample = sample << 6;

					}
					else
						sample = 0;

					// The flag is raised even when no pin is wired and the sample is set to 0.
					myInterrupt.InterruptFlag = true;

				}
			}
		}
	}
}
