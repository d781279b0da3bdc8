/*
 * Emulates the device's watchdog timer as an AVRDevice. The constructor registers bit read and
 * write handlers for WDTCSR (register 96, 0x60) and for the WDRF bit of register 0x54, and it
 * gives the WDT interrupt vector a clearer and an ender. Enabling the timer subscribes Tick to the
 * clkWDT clock. Each tick counts WDValue down, sets WDIF when the period runs out, and then either
 * makes the WDT interrupt pending or resets the device through the DeviceManager. Reset then
 * restores the register state and keeps the timer running only after a reset the watchdog caused.
 */
namespace ATMega
{
	class WDT : AVRDevice
	{
		private const int WDRF = 3;
		private bool MCUSR_WDRF = false;

		private int WDValue = 0;
		/// <summary>
		/// Ticks left during which WDCE stays set after it is written; once this reaches 0, Tick
		/// clears WDCE.
		/// </summary>
		private int WDCEstart = 0;

		private const int WDP0 = 0;
		private const int WDP1 = 1;
		private const int WDP2 = 2;
		private const int WDE = 3;
		private const int WDCE = 4;
		private const int WDP3 = 5;
		private const int WDIE = 6;
		private const int WDIF = 7;

		private bool WDTCSR_WDP0;
		private bool WDTCSR_WDP1;
		private bool WDTCSR_WDP2;
		private bool WDTCSR_WDE;
		private bool WDTCSR_WDCE;
		private bool WDTCSR_WDP3;
		private bool WDTCSR_WDIE;
		private bool WDTCSR_WDIF;

		private bool bWatchdogReset = false;

		private InterruptController controller;
		private DataMemory memory;
		private ClockSource clockSource;

		/// <summary>
		/// Exposes only WDRF, as bit 3 (value 8); all other bits read as 0 and are ignored on
		/// write.
		/// </summary>
		private byte MCUSR
		{
			get
			{
				if (MCUSR_WDRF)
					return 8;

				return 0;
			}
			set
			{
				MCUSR_WDRF = ((value & 8) == 8);
			}
		}

		/// <summary>
		/// Packs the eight flags into the register byte and unpacks them again, from bit 0 (WDP0)
		/// to bit 7 (WDIF); assigning 0 clears every flag.
		/// </summary>
		private byte WDTCSR
		{
			get
			{
				byte regVal = 0;

				if (WDTCSR_WDP0)
					regVal |= 1;

				if (WDTCSR_WDP1)
					regVal |= 2;

				if (WDTCSR_WDP2)
					regVal |= 4;

				if (WDTCSR_WDE)
					regVal |= 8;

				if (WDTCSR_WDCE)
					regVal |= 16;

				if (WDTCSR_WDP3)
					regVal |= 32;

				if (WDTCSR_WDIE)
					regVal |= 64;

				if (WDTCSR_WDIF)
					regVal |= 128;

				return regVal;
			}
			set
			{
				WDTCSR_WDP0 = ((value & 1) == 1);
				WDTCSR_WDP1 = ((value & 2) == 2);
				WDTCSR_WDP2 = ((value & 4) == 4);
				WDTCSR_WDE = ((value & 8) == 8);
				WDTCSR_WDCE = ((value & 16) == 16);
				WDTCSR_WDP3 = ((value & 32) == 32);
				WDTCSR_WDIE = ((value & 64) == 64);
				WDTCSR_WDIF = ((value & 128) == 128);
			}
		}

		/// <summary>
		/// Maps the prescaler bits to a period in ticks: 2048 shifted left by the 3-bit value for 0
		/// to 7, then 524288 and 1048576 when WDP3 is set with 0 and 1. For example, WDP2 with WDP0
		/// gives 5 and 65536 ticks, and the values 34 to 39 fall to the default.
		/// </summary>
		private int GetOscilations()
		{
			int IValue = WDTCSR & 39; // bits 5 (WDP3), 2 (WDP2), 1 (WDP1) and 0 (WDP0)

			switch (IValue)
			{
				case 0:
					return 2048;
				case 1:
					return 4096;
				case 2:
					return 8192;
				case 3:
					return 16384;
				case 4:
					return 32768;
				case 5:
					return 65536;
				case 6:
					return 131072;
				case 7:
					return 262144;
				case 32:
					return 524288;
				case 33:
					return 1048576;
				default:
					return 1048576;
			}
		}

		public WDT(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource)
		{
			this.deviceManager = deviceManager;
			this.clockSource = clockSource;

			controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
			controller.setIntVecClearer(InterruptController.InterruptVectors.WDT, new InterruptController.Clearer(this.WDIFClearer));
			controller.setIntVecEnder(InterruptController.InterruptVectors.WDT, new InterruptController.Ender(this.FinishPendingReset));

			memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];

			file.getRegister(96).registerBitReadHandler(WDIF, () => { return WDTCSR_WDIF; });
			// Writing 1 to WDIF clears it; writing 0 has no effect.
			file.getRegister(96).registerBitWriteHandler(WDIF, (value) => { if (value) WDTCSR_WDIF = false; });
			file.getRegister(96).registerBitReadHandler(WDIE, () => { return WDTCSR_WDIE; });
			file.getRegister(96).registerBitWriteHandler(WDIE, (value) => { if (value) WDTCSR_WDIE = value; });
			file.getRegister(96).registerBitReadHandler(WDCE, () => { return WDTCSR_WDCE; });
			// Each write to WDCE opens a window of 4 ticks; removing the delegate before adding it
			// keeps Tick subscribed only once, because delegate removal matches on target and
			// method.
			file.getRegister(96).registerBitWriteHandler(WDCE, (value) => { WDTCSR_WDCE = value; WDCEstart = 4; ((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent -= new AbstractClock.Tick(Tick); ((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent += new AbstractClock.Tick(Tick); });
			file.getRegister(96).registerBitReadHandler(WDE, () => { return WDTCSR_WDE; });
			file.getRegister(96).registerBitWriteHandler(WDE, (value) =>
				{
					if (value)
					{
						WDTCSR_WDE = true;
						((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent -= new AbstractClock.Tick(Tick);
						((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent += new AbstractClock.Tick(Tick);
					}
					else
					{
						// Clearing WDE takes effect only while WDCE is set and WDRF is clear, and
						// it also stops the tick subscription.
						if (WDTCSR_WDCE && (!MCUSR_WDRF))
						{
							WDTCSR_WDE = false;
							((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent -= new AbstractClock.Tick(Tick);
						}
					}
				});
			file.getRegister(96).registerBitReadHandler(WDP0, () => { return WDTCSR_WDP0; });
			// Prescaler bits change only while WDCE is set, and each change restarts the count
			// with the new period.
			file.getRegister(96).registerBitWriteHandler(WDP0, (value) => { if (WDTCSR_WDCE) { WDTCSR_WDP0 = value; WDValue = GetOscilations() + 1; } });
			file.getRegister(96).registerBitReadHandler(WDP1, () => { return WDTCSR_WDP1; });
			file.getRegister(96).registerBitWriteHandler(WDP1, (value) => { if (WDTCSR_WDCE) { WDTCSR_WDP1 = value; WDValue = GetOscilations() + 1; } });
			file.getRegister(96).registerBitReadHandler(WDP2, () => { return WDTCSR_WDP2; });
			file.getRegister(96).registerBitWriteHandler(WDP2, (value) => { if (WDTCSR_WDCE) { WDTCSR_WDP2 = value; WDValue = GetOscilations() + 1; } });
			file.getRegister(96).registerBitReadHandler(WDP3, () => { return WDTCSR_WDP3; });
			file.getRegister(96).registerBitWriteHandler(WDP3, (value) => { if (WDTCSR_WDCE) { WDTCSR_WDP3 = value; WDValue = GetOscilations() + 1; } });
			file.SetRegisterBitReadHandler(0x54, WDRF, (bit) => { return MCUSR_WDRF; });
			file.SetRegisterBitWriteHandler(0x54, WDRF, (bit, value) =>
				{
					// Writing 0 just drops the flag, while writing 1 forces WDE on and starts the
					// ticks.
					if (!value)
					{ 
						//GARVALIN clears this not through the MCUSR register, but only while checking if it was a Watchdog reset
						//however, as the register is readable, this should be the same, and not affect anything
						MCUSR_WDRF = value; 
					}
					if (value)
					{
						WDTCSR_WDE = true;
						((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent -= new AbstractClock.Tick(Tick);
						((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent += new AbstractClock.Tick(Tick);
					}
				});
		}

		/// <summary>
		/// Given to the interrupt controller as the WDT clearer; it drops both WDIF and WDIE.
		/// </summary>
		private void WDIFClearer()
		{
			WDTCSR_WDIF = false;
			WDTCSR_WDIE = false;
		}

		/// <summary>
		/// Restarts the count at one full period plus one.
		/// </summary>
		public void WDR()
		{
			WDValue = GetOscilations() + 1;
		}

		private void Tick()
		{
			if (WDCEstart > 0)
				WDCEstart--; // 4 cycles for bootlock (change WDE et.al. within this time freame)
			else
				if (WDTCSR_WDCE)
				{
					WDTCSR_WDCE = false;
					memory.IndicateRegisterChange(0x60);
				}

			if (WDValue > 0)
				WDValue--;

			// The reload value is the period plus one and the count drops before this check, so
			// with a 2048-tick period WDIF is set on the 2048th tick after a reload.
			if (WDTCSR_WDE || WDTCSR_WDIE) // if either WDE (reset) or WDIE (interrupt) is enabled
				if (GetOscilations() > 0) // If the value is 0, it doesn't count
					if (WDValue == 1) // Last count, this must be next clk tick
					{
						WDTCSR_WDIF = true;
						memory.IndicateRegisterChange(0x60); 
					}

			if (WDTCSR_WDIF)
				if (WDTCSR_WDIE) // if interrupts are enabled AND were not inhibited, we call the interrupt 
				{
					// While WDTON is unprogrammed the interrupt is made pending and the count
					// reloads; while it is programmed, a raised WDIF goes straight to
					// FinishPendingReset.
					if (!FuseBits.IsFuseProgrammed(FuseBits.Bits.WDTON)) //if inhibited, just reset wdt
					{
						controller.SetPending(InterruptController.InterruptVectors.WDT);
						WDValue = GetOscilations() + 1; // we're one cycle late
					}
					else
					{
						FinishPendingReset();
					}
				}
				else
					FinishPendingReset();

		}

		/// <summary>
		/// Also given to the interrupt controller as the WDT ender; it resets the device only if
		/// WDE is set, and it first sets bWatchdogReset so Reset can tell the cause.
		/// </summary>
		public void FinishPendingReset()
		{
			if (WDTCSR_WDE)
			{
				garvalin.Logger.Add("Watchdog reset");
				bWatchdogReset = true;
				deviceManager.Reset();
			}
		}

		public override void Reset()
		{
			// Computed before WDTCSR is cleared, so a watchdog-caused reset reloads with the
			// prescaler in effect when it fired; after an ordinary reset the count is 0 and Tick
			// stays unsubscribed.
			WDValue = (bWatchdogReset ? GetOscilations() + 1 : 0);

			WDTCSR = 0;

			((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent -= new AbstractClock.Tick(this.Tick);

			// A watchdog-caused reset leaves WDRF and WDE set, signals changes at 0x55 and 0x60,
			// and subscribes Tick again so the timer keeps running.
			if (bWatchdogReset)
			{
				MCUSR_WDRF = true;
				WDTCSR_WDE = true;
				memory.IndicateRegisterChange(0x55);
				memory.IndicateRegisterChange(0x60);

				((WDTClock)clockSource.getClock(ClockSource.Clocks.clkWDT)).tickEvent += new AbstractClock.Tick(this.Tick);
			}

			// Cleared last, so the next reset counts as ordinary unless FinishPendingReset marks
			// it again.
			bWatchdogReset = false;
		}

	}
}
