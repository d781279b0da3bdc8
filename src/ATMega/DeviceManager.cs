/*
 * Builds each emulated peripheral once and hands it out by Devices value, which is cast straight
 * to an array slot, so the enum order must match the slot numbers. Construction order matters
 * because constructors look up other devices through the same indexer. DataMemory needs slot 0
 * filled, EEPROM needs slots 1 and 3, and the CPU needs slots 1, 2, 3, 9 and 10 already built.
 * Reset logs once and then resets each device in slot order.
 */
using garvalin;


namespace ATMega
{
	public class DeviceManager
	{
		public enum Devices
		{
			REGISTER_FILE,
			DATA_MEMORY,
			PROGRAMMEMORY,
			INTERRUPTCONTROLLER,
			EXTERNAL_INTERRUPTS,
			IO_PORTS,
			EEPROM,
			GENERALPURPOSEREGISTERS,
			SLEEPMODE,
			STACKPOINTER,
			STATUSREGISTER,
			WDT,
			CPU,
			RESETSOURCE,
			ANALOGTODIGITAL,
			ANALOG_COMPARATOR,
			TIMERCOUNTER0,
			TIMERCOUNTER1,
			TIMERCOUNTER2,
			SPI,
			USART0,
			TWI,
			GENERALPURPOSEIO,
			/// <summary>
			/// Count marker, not a device; it equals the 23 slots in the array, so it is not a
			/// valid index.
			/// </summary>
			NUM_DEVICES
		}

		private IAVRDevice[] devices;

		/// <summary>
		/// A lookup of a slot that is not yet filled gives null, which is why the order in the
		/// constructor matters.
		/// </summary>
		public IAVRDevice this[Devices device] => devices[(int)device];

		public DeviceManager(ClockSource clockSource, ATMegaPins pins)
		{
			devices = new IAVRDevice[23];
			devices[0] = new RegisterFile(this, clockSource);
			devices[1] = new DataMemory(this, clockSource);
			devices[2] = new ProgramMemory(this, clockSource);
			// From here on, peripherals also receive the register file directly, cast from slot 0.
			devices[3] = new InterruptController(this, (RegisterFile)devices[0], clockSource);
			devices[4] = new ExternalInterrupt(this, (RegisterFile)devices[0], clockSource, pins);
			devices[5] = new IOPorts(this, (RegisterFile)devices[0], clockSource, pins);
			devices[6] = new EEPROM(this, (RegisterFile)devices[0], clockSource);
			devices[7] = new GeneralPurposeRegisters(this, (RegisterFile)devices[0], clockSource);
			devices[8] = new SleepMode(this, (RegisterFile)devices[0], clockSource);
			devices[9] = new StackPointer(this, (RegisterFile)devices[0], clockSource);
			devices[10] = new StatusRegister(this, (RegisterFile)devices[0], clockSource);
			devices[11] = new WDT(this, (RegisterFile)devices[0], clockSource);
			devices[12] = new CPU(this, clockSource);
			devices[13] = new ResetSource(this, (RegisterFile)devices[0], clockSource);
			devices[14] = new AnalogDigitalConverter(this, (RegisterFile)devices[0], clockSource, pins);
			devices[15] = new AnalogComparator(this, (RegisterFile)devices[0], clockSource, pins);
			devices[16] = new TimerClock0(this, (RegisterFile)devices[0], clockSource, pins);
			devices[17] = new TimerClock1(this, (RegisterFile)devices[0], clockSource, pins);
			devices[18] = new TimerClock2(this, (RegisterFile)devices[0], clockSource, pins);
			devices[19] = new SPI(this, (RegisterFile)devices[0], clockSource);
			devices[20] = new USART0(this, (RegisterFile)devices[0], clockSource);
			devices[21] = new TwoWire(this, (RegisterFile)devices[0], clockSource);
			devices[22] = new GeneralPurposeIO(this, (RegisterFile)devices[0], clockSource);
		}

		public void Reset()
		{
			Logger.Add("Device reset");
			IAVRDevice[] array = devices;
			for (int indx = 0; indx < array.Length; indx++)
			{
				array[indx].Reset();
			}
		}
	}
}
