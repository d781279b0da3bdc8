/*
 * Adapts the generic EEPROM peripheral so that EECON1 bit 4 reads and writes the interrupt flag,
 * while bits 0 to 3 pass through to the base register.
 */
using belnonor;
using belnonor.componentImpl.PICMICROS;
using belnonor.componentImpl.PICMICROS.peripherals.generic;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC16F
{
	class EEPROM_16F84 : EEPROMModule
	{
		public EEPROM_16F84(DeviceSim device, DebuggableEEPROM eeprom, InterruptBit interrupt, int[] registerMap) :
			base(device, eeprom, interrupt, registerMap)
		{
		}

		public override int EECON1 
		{
			get
			{
				// Example: a base value of 0x06 with the flag set reads as 0x16.
				int ret = base.EECON1 & 0x0F;

				if(myInterrupt.InterruptFlag) ret += 0x10;

				return ret;
			}
			set
			{
				myInterrupt.InterruptFlag = (value & 0x10) != 0;

				base.EECON1 = value & 0x0F;
			}
		}
	}
}
