/*
 * Simulates a data EEPROM behind five register addresses, given in the order EECON1, EECON2,
 * EEDATA, EEADRL, EEADRH. Writes to the address registers build a wrapped EEPROM address, and
 * EEDATA holds one byte. An EECON1 write can read at once, or write the byte to the EEPROM at once
 * while WR stays set for a timed period. During that period the peripheral is registered, and
 * stepPeripheral counts the time down, then clears WR, raises the interrupt and unregisters.
 */
using belnonor;
using belnonor.componentImpl.PICMICROS;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS.peripherals.generic
{
	class EEPROMModule : Peripheral, ISFR
	{
		protected const int REG_EECON1 = 0;
		protected const int REG_EECON2 = 1;
		protected const int REG_EEDATA = 2;
		protected const int REG_EEADRL = 3;
		protected const int REG_EEADRH = 4;

		protected InterruptBit myInterrupt;

		private DebuggableEEPROM eeprom;
		private int eepromAddress;
		private byte data;
		/// <summary>
		/// Size minus one, used to wrap addresses; it works as a mask only when the EEPROM size is
		/// a power of two.
		/// </summary>
		private int sizeMask;
		/// <summary>
		/// Remaining write time in the units of stepTime; it is set to 0.002 when a write starts.
		/// </summary>
		private double writeTime;

		private int _EEADRL;
		private int _EEADRH;

		private int[] registers;

		private bool EEPGD;
		private bool CFGS;
		private bool FREE;
		private bool WRERR;
		private bool WREN;
		private bool WR;
		private bool RD;

		public EEPROMModule(DeviceSim device, DebuggableEEPROM eeprom, InterruptBit interrupt, int[] registerMap) : base(device)
		{
			this.eeprom = eeprom;
			sizeMask = eeprom.Size - 1;
			myInterrupt = interrupt;
			registers = registerMap;
		}

		public int getAddressIndex(int address)
		{
			// Only the first five entries are searched. An unknown address gives -1, which matches
			// no case, so it reads 0 and its writes are ignored.
			for(int index = 0; index <= 4; index++)
			{
				if(registers[index] == address)
					return index;
			}

			return -1;
		}

		public int[] getRegisterAddresses()
		{
			return registers;
		}

		public override double stepPeripheral(double stepTime, com.solvaria.openBELNONOR.OpenBELNONORStepInfoImpl stepInfo)
		{
			writeTime -= stepTime;

			if(writeTime <= 0)
			{
				WR = false;
				myInterrupt.InterruptFlag = true;
				unRegisterPeripheral();

				return 0;
			}

			return writeTime;
		}

		public override double getNextChange(double elapsedTime)
		{
			return writeTime;
		}

		public int read(int address)
		{
			int ret = 0;

			switch(getAddressIndex(address))
			{
				case REG_EECON1:
					ret = EECON1;
					break;
				// EECON2 always reads 0, and writes to it are dropped.
				case REG_EECON2:
					break;
				case REG_EEDATA:
					ret = data;
					break;
				case REG_EEADRL:
					ret = _EEADRL;
					break;
				case REG_EEADRH:
					ret = _EEADRH;
					break;
			}

			return ret;
		}

		public void write(int address, int value)
		{
			switch(getAddressIndex(address))
			{
				case REG_EECON1:
					EECON1 = value;
					break;
				case REG_EECON2:
					break;
				case REG_EEDATA:
					// The value is truncated to a byte; for example, 0x1AB stores 0xAB.
					data = (byte)value;
					break;
				case REG_EEADRL:
					_EEADRL = value;
					// Example with a 1024-byte EEPROM (mask 0x3FF): EEADRH 2 then EEADRL 0x34
					// gives (0x200 + 0x34) & 0x3FF = 0x234.
					eepromAddress = ((eepromAddress & 0xF00) + value) & sizeMask;
					break;
				case REG_EEADRH:
					_EEADRH = value;
					eepromAddress = ((eepromAddress & 0xFF) + (value << 8)) & sizeMask;
					break;
			}
		}

		public virtual int EECON1
		{
			get
			{
				int ret = 0;

				if(EEPGD) ret += 0x80;
				if(CFGS) ret += 0x40;
				if(FREE) ret += 0x10;
				if(WRERR) ret += 0x08;
				if(WREN) ret += 0x04;
				if(WR) ret += 0x02;
				if(RD) ret += 0x01;

				return ret;
			}
			set
			{
				EEPGD = (value & 0x80) != 0;
				CFGS = (value & 0x40) != 0;
				FREE = (value & 0x10) != 0;
				WRERR = (value & 0x08) != 0;
				WREN = (value & 0x04) != 0;

				// WR cannot be set again while a write is pending, and writing 0 does not clear
				// it; only stepPeripheral clears it. A WR that starts no write is cleared at once.
				if(!WR)
				{
					WR = (value & 0x02) != 0;

					// A write happens only with WREN set and neither CFGS nor EEPGD selecting
					// another memory. The EEPROM receives the byte at once; only WR clearing waits
					// for the timer.
					if(WR && WREN && !CFGS && !EEPGD)
					{
						eeprom.Write(eepromAddress, data);
						writeTime = 0.002;
						registerPeripheral();
					}
					else
					{
						WR = false;
					}
				}

				// A read completes within this write and loads the data latch, so EEDATA returns
				// the byte on the next read.
				if((value & 0x01) != 0 && !CFGS && !EEPGD)
				{
					data = eeprom.Read(eepromAddress);
				}
			}
		}
	}
}
