/*
 * Emulates the sleep controller. Register 0x53 is a whole-byte read/write register backed by SMCR,
 * and bits 5 and 6 of register 0x55 drive a BODS write sequence over MCUCR. sleep decodes SMCR,
 * halts the clocks that mode stops, records the mode and subscribes Tick to the sleep clock. On
 * each sleep tick, Tick checks the pending interrupts able to end that mode and calls wakeup,
 * which resumes clocks, sets mode back to ACTIVE and unsubscribes Tick.
 */
using garvalin;

namespace ATMega {
	/// <summary>
	/// An instance of this class represents the sleep mode manager of the ATMega MCUs.
	/// </summary>
	internal class SleepMode : ClockedAVRDevice {
		/// <summary>
		/// An enum defining the sleep modes.
		/// </summary>
		public enum Mode {
			/// <summary>
			/// Each value is a whole SMCR byte with enable bit 0 set and the mode selection in bits
			/// 1 to 3, so POWER_DOWN 0x5 is SM1 (bit 2) plus SE, and ACTIVE is a cleared register.
			/// </summary>
			ACTIVE = 0x0,
			IDLE = 0x01, // disable the clock to the cpu, flash, evertyything else works
			ADC_NOISE_REDUCTION = 0x3, // halts the I/O, CPU and Flash clocks
			POWER_DOWN = 0x5, // external oscillator stopped and all functions disabled
			POWER_SAVE = 0x7, // timer2 continues to operate
			STANDBY = 0xD, // lowest power etc
			EXTENDED_STANDBY = 0xF // external oscillator kept enabled
		}
		private const int SMCR_SM2 = 3;
		private const int SMCR_SM1 = 2;
		private const int SMCR_SM0 = 1;
		private const int SMCR_SE = 0;
		/// <summary>
		/// Backing store for register 0x53, read and written whole with the default mask 0xFF.
		/// </summary>
		private byte SMCR;
		private const int MCUCR_BODS = 6;
		private const int MCUCR_BODSE = 5;

		/// <summary>
		/// AWAITING_ON_ON waits for BODS and BODSE both written 1, AWAITING_ON_OFF for BODSE
		/// cleared, and AWAITING_OFF_OFF is reached once BODS has been set.
		/// </summary>
		private enum BODSSequence {
			AWAITING_ON_ON = 0,
			AWAITING_ON_OFF = 1,
			AWAITING_OFF_OFF = 2
		}
		private byte MCUCR;
		/// <summary>
		/// Records that BODS was written 1 while the sequence waits, letting the BODSE handler
		/// advance it.
		/// </summary>
		private bool tempBODS;
		private BODSSequence seq;
		/// <summary>
		/// Set by sleep and read by Tick; wakeup returns it to ACTIVE.
		/// </summary>
		private Mode mode;
		private int tickCount;
		private ClockSource clockSource;

		public SleepMode(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource) {
			this.clockSource = clockSource;
			this.deviceManager = deviceManager;
			file.getRegister(0x53).makeReadWriteRegister(RegisterReadSMCR, RegisterWriteSMCR);
			// A byte write calls bit handlers from bit 0 upward, so the BODSE handler (bit 5) runs
			// before the BODS handler (bit 6) within one write.
			file.getRegister(0x55).registerBitReadHandler(MCUCR_BODS, RegisterReadBODS);
			file.getRegister(0x55).registerBitWriteHandler(MCUCR_BODS, RegisterWriteBODS);
			file.getRegister(0x55).registerBitReadHandler(MCUCR_BODSE, RegisterReadBODSE);
			file.getRegister(0x55).registerBitWriteHandler(MCUCR_BODSE, RegisterWriteBODSE);
		}

		/// <summary>
		/// Example: EICRA 0x04 lets a pending INT0 wake the part but not INT1, since bits 2–3 are
		/// not both 0.
		/// </summary>
		private bool checkINT0_INT1(InterruptController controller, DataMemory memory) {
			// check first of they are asserted
			// incase of INTn_LEVEL then DataMemory[0x69] portions corresponding to these
			// interrupts has to be 0 (DataMemory[0x69] == 0xC) else it cannot be claimed
			// as RAISED or ASSERTED
			byte EICRA = memory[0x69];
			if (controller.HasPending(InterruptController.InterruptVectors.INT0) && (EICRA & 0x3) == 0x0) {
				return true;
			}
			if (controller.HasPending(InterruptController.InterruptVectors.INT1) && (EICRA & 0xC) == 0x0) {
				return true;
			}
			return false;
		}

		private bool checkPCINT(InterruptController controller) {
			if (controller.HasPending(InterruptController.InterruptVectors.PCINT0) || controller.HasPending(InterruptController.InterruptVectors.PCINT1) ||
				controller.HasPending(InterruptController.InterruptVectors.PCINT2))
				return true;
			return false;
		}

		private bool checkTWIAddressMatch(InterruptController controller) {
			return false;
		}

		private bool checkTimer2(InterruptController controller) {
			if (controller.HasPending(InterruptController.InterruptVectors.TIMER2_COMPA) || controller.HasPending(InterruptController.InterruptVectors.TIMER2_COMPB)
				|| controller.HasPending(InterruptController.InterruptVectors.TIMER2_OVF))
				return true;
			return false;
		}

		/// <summary>
		/// Unlike checkTimer2, a pending Timer2 interrupt counts only when bit 5 of data memory
		/// 0xB6 is set.
		/// </summary>
		private bool checkTimer2Asynchronous(InterruptController controller, DataMemory memory) {
			if (controller.HasPending(InterruptController.InterruptVectors.TIMER2_COMPA) || controller.HasPending(InterruptController.InterruptVectors.TIMER2_COMPB)
				|| controller.HasPending(InterruptController.InterruptVectors.TIMER2_OVF))
				return BitField.Get(memory[0xB6], 5);
			return false;
		}
		private bool checkSPMReady(InterruptController controller) {
			return controller.HasPending(InterruptController.InterruptVectors.SPM_READY);
		}

		private bool checkADC(InterruptController controller) {
			return controller.HasPending(InterruptController.InterruptVectors.ADC);
		}

		private bool checkWDT(InterruptController controller) {
			return controller.HasPending(InterruptController.InterruptVectors.WDT);
		}

		/// <summary>
		/// Runs on the sleep clock while asleep: a pending interrupt that can wake the part from the
		/// current mode ends the sleep, and the CPU then serves it.
		/// </summary>
		public override void Tick() {
			InterruptController controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
			DataMemory memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];
			bool wake = false;
			// ACTIVE has no case, so a Tick after wakeup leaves wake false.
			switch (mode) {
				case Mode.IDLE:
					// In IDLE any pending interrupt ends sleep; the other modes accept only the
					// sources checked in their case.
					wake = controller.GetFirstPending() != InterruptController.InterruptVectors.NONE;
					break;
				case Mode.ADC_NOISE_REDUCTION:
					wake = checkINT0_INT1(controller, memory) || checkPCINT(controller) || checkTWIAddressMatch(controller)
						|| checkTimer2(controller) || checkSPMReady(controller) || checkADC(controller) || checkWDT(controller);
					break;
				case Mode.POWER_DOWN:
				case Mode.STANDBY:
					wake = checkINT0_INT1(controller, memory) || checkPCINT(controller) || checkTWIAddressMatch(controller) || checkWDT(controller);
					break;
				case Mode.POWER_SAVE:
				case Mode.EXTENDED_STANDBY:
					wake = checkINT0_INT1(controller, memory) || checkPCINT(controller) || checkTWIAddressMatch(controller)
						|| checkTimer2Asynchronous(controller, memory) || checkWDT(controller);
					break;
			}
			if (wake)
				wakeup();
		}

		/// <summary>
		/// Enters the microcontroller into sleep mode determined by SMCR.
		/// </summary>
		public void sleep() {
			// Clocks are halted only when SMCR equals a Mode constant, which needs SE set and bits
			// 4–7 clear; e.g. 0x05 gives POWER_DOWN, while 0x04 does nothing.
			if (BitField.Get(SMCR, SMCR_SE)) {
				switch ((Mode)SMCR) {
					case Mode.IDLE:
						Logger.Add("sleep: IDLE mode");
						clockSource.getClock(ClockSource.Clocks.clkCPU).halt();
						clockSource.getClock(ClockSource.Clocks.clkFLASH).halt();
						(clockSource.getClock(ClockSource.Clocks.clkSLEEP) as SleepTimerClock).tickEvent += Tick;
						break;
					case Mode.ADC_NOISE_REDUCTION:
						Logger.Add("sleep: ADC noise reduction");
						clockSource.getClock(ClockSource.Clocks.clkCPU).halt();
						clockSource.getClock(ClockSource.Clocks.clkFLASH).halt();
						clockSource.getClock(ClockSource.Clocks.clkIO).halt();
						(clockSource.getClock(ClockSource.Clocks.clkSLEEP) as SleepTimerClock).tickEvent += Tick;
						break;
					case Mode.POWER_DOWN:
						Logger.Add("sleep: power down");
						clockSource.getClock(ClockSource.Clocks.clkCPU).halt();
						clockSource.getClock(ClockSource.Clocks.clkFLASH).halt();
						clockSource.getClock(ClockSource.Clocks.clkIO).halt();
						clockSource.getClock(ClockSource.Clocks.clkASY).halt();
						clockSource.getClock(ClockSource.Clocks.clkADC).halt();
						(clockSource.getClock(ClockSource.Clocks.clkSLEEP) as SleepTimerClock).tickEvent += Tick;
						break;
					case Mode.POWER_SAVE:
						Logger.Add("sleep: power save");
						clockSource.getClock(ClockSource.Clocks.clkCPU).halt();
						clockSource.getClock(ClockSource.Clocks.clkFLASH).halt();
						clockSource.getClock(ClockSource.Clocks.clkIO).halt();
						// timer2 continues to operate
						clockSource.getClock(ClockSource.Clocks.clkADC).halt();
						(clockSource.getClock(ClockSource.Clocks.clkSLEEP) as SleepTimerClock).tickEvent += Tick;
						break;
					case Mode.STANDBY:
						Logger.Add("sleep: standby");
						clockSource.getClock(ClockSource.Clocks.clkCPU).halt();
						clockSource.getClock(ClockSource.Clocks.clkFLASH).halt();
						clockSource.getClock(ClockSource.Clocks.clkIO).halt();
						clockSource.getClock(ClockSource.Clocks.clkASY).halt();
						clockSource.getClock(ClockSource.Clocks.clkADC).halt();
						(clockSource.getClock(ClockSource.Clocks.clkSLEEP) as SleepTimerClock).tickEvent += Tick;
						break;
					case Mode.EXTENDED_STANDBY:
						Logger.Add("sleep: external standby");
						clockSource.getClock(ClockSource.Clocks.clkCPU).halt();
						clockSource.getClock(ClockSource.Clocks.clkFLASH).halt();
						clockSource.getClock(ClockSource.Clocks.clkIO).halt();
						clockSource.getClock(ClockSource.Clocks.clkADC).halt();
						(clockSource.getClock(ClockSource.Clocks.clkSLEEP) as SleepTimerClock).tickEvent += Tick;
						break;
				}
				// Tick switches on this field, so it must be set here; a value with no matching
				// case is still stored.
				mode = (Mode)SMCR;
			}
		}

		/// <summary>
		/// Wakes the microcontroller from a sleep mode. The actions performed depend on the SMCR
		/// sleep mode register.
		/// </summary>
		public void wakeup() {
			// Picks the clocks to resume from SMCR as it is at wake time, not from mode.
			switch ((Mode)SMCR) {
				case Mode.ACTIVE:
					break;
				case Mode.IDLE:
					clockSource.getClock(ClockSource.Clocks.clkCPU).resume();
					clockSource.getClock(ClockSource.Clocks.clkFLASH).resume();
					break;
				case Mode.ADC_NOISE_REDUCTION:
					clockSource.getClock(ClockSource.Clocks.clkCPU).resume();
					clockSource.getClock(ClockSource.Clocks.clkFLASH).resume();
					clockSource.getClock(ClockSource.Clocks.clkIO).resume();
					break;
				case Mode.POWER_DOWN:
					clockSource.getClock(ClockSource.Clocks.clkCPU).resume();
					clockSource.getClock(ClockSource.Clocks.clkFLASH).resume();
					clockSource.getClock(ClockSource.Clocks.clkIO).resume();
					clockSource.getClock(ClockSource.Clocks.clkASY).resume();
					clockSource.getClock(ClockSource.Clocks.clkADC).resume();
					break;
				case Mode.POWER_SAVE:
					clockSource.getClock(ClockSource.Clocks.clkCPU).resume();
					clockSource.getClock(ClockSource.Clocks.clkFLASH).resume();
					clockSource.getClock(ClockSource.Clocks.clkIO).resume();
					clockSource.getClock(ClockSource.Clocks.clkADC).resume();
					break;
				case Mode.STANDBY:
					clockSource.getClock(ClockSource.Clocks.clkCPU).resume();
					clockSource.getClock(ClockSource.Clocks.clkFLASH).resume();
					clockSource.getClock(ClockSource.Clocks.clkIO).resume();
					clockSource.getClock(ClockSource.Clocks.clkASY).resume();
					clockSource.getClock(ClockSource.Clocks.clkADC).resume();
					break;
				case Mode.EXTENDED_STANDBY:
					clockSource.getClock(ClockSource.Clocks.clkCPU).resume();
					clockSource.getClock(ClockSource.Clocks.clkFLASH).resume();
					clockSource.getClock(ClockSource.Clocks.clkIO).resume();
					clockSource.getClock(ClockSource.Clocks.clkADC).resume();
					break;
			}
			mode = Mode.ACTIVE;
			Logger.Add("woke up from sleep");
			(clockSource.getClock(ClockSource.Clocks.clkSLEEP) as SleepTimerClock).tickEvent -= Tick;
		}

		/// <summary>
		/// Resumes every clock except clkSLEEP; mode, the BODS sequence state and the Tick
		/// subscription are left as they are.
		/// </summary>
		public override void Reset() {
			SMCR = 0;
			MCUCR = 0;
			clockSource.getClock(ClockSource.Clocks.clkCPU).resume();
			clockSource.getClock(ClockSource.Clocks.clkFLASH).resume();
			clockSource.getClock(ClockSource.Clocks.clkIO).resume();
			clockSource.getClock(ClockSource.Clocks.clkASY).resume();
			clockSource.getClock(ClockSource.Clocks.clkADC).resume();
		}

		private byte RegisterReadSMCR() {
			return SMCR;
		}

		private void RegisterWriteSMCR(byte content) {
			SMCR = content;
		}

		/// <summary>
		/// The Register passes the bit index, so this and RegisterReadBODSE return bits 6 and 5 of
		/// MCUCR by the same lookup.
		/// </summary>
		private bool RegisterReadBODS(int bit) {
			return BitField.Get(MCUCR, bit);
		}

		/// <summary>
		/// Trace from AWAITING_ON_ON with tempBODS false: writing 0x60 first runs the BODSE
		/// handler, which sets bit 5. BODS 1 then sees BODSE set, moves to AWAITING_ON_OFF with
		/// tickCount 4, and the second check, still seeing BODSE set, sets tempBODS. Writing 0x40
		/// next lets the BODSE handler set BODS, set tickCount 3, enter AWAITING_OFF_OFF and clear
		/// BODSE.
		/// </summary>
		private void RegisterWriteBODS(bool value) {
			if (value) {
				if (seq == BODSSequence.AWAITING_ON_ON) {
					if (BitField.Get(MCUCR, MCUCR_BODSE)) {
						tickCount = 4;
						seq = BODSSequence.AWAITING_ON_OFF;
						tempBODS = false;
					} else
						tempBODS = true;
				}
				// Not an else: after the first block moves to AWAITING_ON_OFF, this block runs in
				// the same call.
				if (seq == BODSSequence.AWAITING_ON_OFF) {
					if (!BitField.Get(MCUCR, MCUCR_BODSE)) {
						BitField.Set(ref MCUCR, MCUCR_BODS);
						seq = BODSSequence.AWAITING_OFF_OFF;
						tickCount = 3;
					} else
						tempBODS = true;
				}
			}
			// nothing todo for BODS 0
		}

		private bool RegisterReadBODSE(int bit) {
			return BitField.Get(MCUCR, bit);
		}

		/// <summary>
		/// BODSE 1 takes effect only in AWAITING_ON_ON and BODSE 0 only in AWAITING_ON_OFF; other
		/// writes leave MCUCR unchanged. If BODS came first (tempBODS true), BODSE 1 advances
		/// straight to AWAITING_ON_OFF.
		/// </summary>
		private void RegisterWriteBODSE(bool value) {
			if (value) {
				if (seq == BODSSequence.AWAITING_ON_ON) {
					if (tempBODS) {
						tickCount = 4;
						seq = BODSSequence.AWAITING_ON_OFF;
					}
					BitField.Set(ref MCUCR, MCUCR_BODSE);
				}
			} else {
				if (seq == BODSSequence.AWAITING_ON_OFF) {
					if (tempBODS) {
						BitField.Set(ref MCUCR, MCUCR_BODS);
						tickCount = 3;
						seq = BODSSequence.AWAITING_OFF_OFF;
					}
					BitField.Clear(ref MCUCR, MCUCR_BODSE);
				}
			}
		}
	}
}
