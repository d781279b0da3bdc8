/*
 * Models the 8-bit timer/counter 0. It keeps the timer's registers, exposes them to the register
 * file through read and write handlers, and advances the count either from the I/O clock through a
 * prescaler or from edges on PD4. Each counting step hands the registers to a waveform generator
 * chosen by the 3-bit mode, or counts directly in one fixed configuration. It then writes changed
 * levels to PD6 and PD5, sets compare flags, makes enabled interrupts pending and reports changed
 * registers to data memory. Compare writes land in the _DB copies; the active values are loaded
 * while counting.
 */
namespace ATMega
{
	using garvalin;
	//Time Counter0: 8 bit timer.
	// TCCR0A = 0x24 +0x20 = 0x44
	internal class TimerClock0: ClockedAVRDevice
	{
		#region structures
		//CTC: clear timer on compare

		public enum WGMode
		{
			NORMAL = 0, PWM_PHASE_CORRECT = 1, CTC = 2, FAST_PWM = 3, PWM_PHASE_CORRECT_REGISTER = 5, FAST_PWM_REGISTER = 7
		}

		/// <summary>
		/// Indexed by the 3-bit mode from GetWFGMode. Slots 4 and 6 hold null, so the generator
		/// call needs one of the other six modes. The flag passed is true for modes 5 and 7 and
		/// false for modes 1 and 3.
		/// </summary>
		static WaveFormGenerator0 []generators = new WaveFormGenerator0[]
		{
			new NormalFormGenerator0(),
			new PhaseCorrectPWM0(false),
			new CTCFormGenerator0(),
			new FastPWMGenerator0(false),
			null,
			new PhaseCorrectPWM0(true),
			null,
			new FastPWMGenerator0(true)
		};
		#endregion

		/// <summary>
		/// Counts down I/O clock ticks between counting steps. 0xFFFF marks a freshly written clock
		/// select and makes Tick reload the full divider.
		/// </summary>
		private int tickCounter;
		private byte TCCR0A; //Control Register
		public  const int COM0A1 = 7;
		public  const int COM0A0 = 6;
		public  const int COM0B1 = 5;
		public  const int COM0B0 = 4;
		private const int WGM01 = 1;
		private const int WGM00 = 0;
		private byte TCCR0B; //control register
		public  const int FOC0A = 7;
		public  const int FOC0B = 6;
		private const int WGM02 = 3;
		private const int CS02 = 2;
		private const int CS01 = 1;
		private const int CS00 = 0;
		private byte TCNT0;  //Timer count reg
		/// <summary>
		/// The CPU reads and writes these copies. OCR0A/OCR0B are the values actually compared, and
		/// they are loaded from these copies during counting.
		/// </summary>
		private byte OCR0A_DB; //OUTPUT compare register double buffered
		private byte OCR0B_DB; //OUTPUT compare register double buffered
		private byte OCR0A;  //OUTPUT compare register
		private byte OCR0B;  //OUTPUT compare register
		private byte TIMSK0; //Interrupt mask register
		private const int OCIE0B = 2;
		private const int OCIE0A = 1;
		private const int TOIE0 = 0;
		private byte TIFR0;  //Interruptflag register 
		public  const int OCF0B = 2;
		public  const int OCF0A = 1;
		public  const int TOV0  = 0;
		/// <summary>
		/// Only the PRTIM0 bit is stored, through the bit handlers on register 100; while it is
		/// set, TimerTick does nothing.
		/// </summary>
		private byte PRR;          //Hier will ich kein Vector da ich die Eigene PRR haben will
		private const int PRTIM0 = 5; // Power Reduction for Timer 0

		private IOPorts ports;
		private InterruptController controller;
		private DataMemory memory;
		private ATMegaPins pins;

		//Returns the Wave for mode configured by TCCR0A und TCCR0B
		private TimerClock0.WGMode GetWFGMode()
		{
			// Places WGM00 and WGM01 from TCCR0A and WGM02 from bit 3 of TCCR0B into bits 0 to 2.
			// For example, TCCR0A=0x03 and TCCR0B=0x08 give mode 7.
			int reg = 0;
			if(BitField.Get(TCCR0A, TimerClock0.WGM00))
			{
				BitField.Set(ref reg, 0);
			}
			if(BitField.Get(TCCR0A, TimerClock0.WGM01))
			{
				BitField.Set(ref reg, 1);
			}
			if(BitField.Get(TCCR0B, TimerClock0.WGM02))
			{
				BitField.Set(ref reg, 2);
			}
			return (TimerClock0.WGMode)reg;

		}

		public TimerClock0(DeviceManager deviceManager, RegisterFile f, ClockSource clockSource, ATMegaPins pins)
		{
			this.deviceManager = deviceManager;
			this.pins = pins;
			ports = (IOPorts)deviceManager[DeviceManager.Devices.IO_PORTS];
			controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
			memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];

			// The same register numbers are passed to IndicateRegisterChange in TimerTick, so the
			// two lists must stay in step.
			f.getRegister(68).makeReadWriteRegister(new RegisterReadHandler(TCCR0A_read), (byte)0xF3, new RegisterWriteHandler(TCCR0A_write), (byte)0xF3); 
		
			// Force bits always read as 0. Writes to them go through FOC0A_write/FOC0B_write.
			f.getRegister(69).registerBitReadHandler(TimerClock0.FOC0A, new RegisterBitReadHandler(delegate(int bit){ return false;}));
			f.getRegister(69).registerBitWriteHandler(TimerClock0.FOC0A, new RegisterBitWriteHandler(FOC0A_write)); 
			f.getRegister(69).registerBitReadHandler(TimerClock0.FOC0B, new RegisterBitReadHandler(delegate(int bit){ return false;}));
			f.getRegister(69).registerBitWriteHandler(TimerClock0.FOC0B, new RegisterBitWriteHandler(FOC0B_write)); 
			// Bits 0 to 3 are the clock select bits and WGM02, read and written bit by bit.
			for(int i=0; i<4; i++)
			{
				f.getRegister(69).registerBitReadHandler(i, new RegisterBitReadHandler(TCCR0B_bit_read));
				f.getRegister(69).registerBitWriteHandler(i, new RegisterBitWriteHandler(TCCR0B_bit_write));
			}
			
			f.getRegister(70).makeReadWriteRegister(new RegisterReadHandler(TCNT0_read), new RegisterWriteHandler(TCNT0_write)); 

			f.getRegister(71).makeReadWriteRegister(new RegisterReadHandler(OCR0A_read), new RegisterWriteHandler(OCR0A_write)); 

			f.getRegister(72).makeReadWriteRegister(new RegisterReadHandler(OCR0B_read), new RegisterWriteHandler(OCR0B_write)); 

			f.getRegister(110).makeReadWriteRegister(new RegisterReadHandler(TIMSK0_read), (byte)7, new RegisterWriteHandler(TIMSK0_write), (byte)7); 

			f.getRegister(53).makeInterruptFlagRegister(
				new RegisterReadHandler(TIFR0_read), 
				(byte)7, 
				new RegisterWriteHandler(TIFR0_write), 
				(byte)7); 

			f.getRegister(100).registerBitReadHandler(TimerClock0.PRTIM0, new RegisterBitReadHandler1(PRR_read));
			f.getRegister(100).registerBitWriteHandler(TimerClock0.PRTIM0, new RegisterBitWriteHandler1(PRR_write));
			((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent += new AbstractClock.Tick(Tick);
			// PD4 edges drive counting when the clock select is 6 or 7.
			pins.AddHandler(ATMegaPins.Pins.PD4, new ATMegaPins.Change(T0Change));
		}

		public override void Reset()
		{
			// Only the register state is cleared; PRR and tickCounter keep their values.
			TCCR0A = 0;
			TCCR0B = 0;
			TCNT0 = 0;
			OCR0A_DB = 0;
			OCR0B_DB = 0;
			OCR0A = 0;
			OCR0B = 0;
			TIMSK0 = 0;
			TIFR0 = 0; 
		}

		private void TimerTick()
		{
			//Test: Timer off.
			if(BitField.Get(PRR, TimerClock0.PRTIM0))
			{
				return;
			}

			//Calculate output stays the same unless set or cleared so instance vars works

			byte oldTCCR0A = TCCR0A;
			// These snapshots are compared at the end, so that only registers changed by this step
			// are reported.
			byte oldTCCR0B = TCCR0B;
			byte oldTCNT0 = TCNT0;
			byte oldOCR0A = OCR0A;
			byte oldOCR0B = OCR0B;
			byte oldTIMSK0 = TIMSK0;
			byte oldTIFR0 = TIFR0;

			// The current pin levels are the generator's starting point; its changed flags say
			// which levels to write back.
			PowerLevel PD6 = pins[ATMegaPins.Pins.PD6];
			bool PD6_Changed; //ticked by generator.
			PowerLevel PD5 = pins[ATMegaPins.Pins.PD5];
			bool PD5_Changed; //ticked by generator.

			// When TCCR0A and TCCR0B both hold exactly 3 (mode 3, clock select 3, no compare
			// outputs), this branch counts without a generator and drives no pins.
			if(TCCR0A == 3 && TCCR0B == 3)
			{
				// The post-increment compares the old value, so this block runs on the 0xFF to 0
				// step, where byte arithmetic wraps the count.
				if(TCNT0++ == 0xFF)
				{
					//Fast PWM loads the buffered compare values at BOTTOM
					OCR0A = OCR0A_DB;
					OCR0B = OCR0B_DB;
					//Overflow Flag
					TIFR0 |= 1;
					//Interrupt           
					if(BitField.Get(TIMSK0, TimerClock0.TOIE0))
					{
						controller.SetPending(InterruptController.InterruptVectors.TIMER0_OVF);
						controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER0_OVF, 
							delegate()
							{
								BitField.Clear(ref TIFR0, TimerClock0.TOV0);
							});
					}
				}
			}
			else
			{
				//Generator calls
				TimerClock0.WGMode mode = GetWFGMode();

				// PD6 carries channel A and PD5 channel B. A new level reaches a pin only when
				// port D configures that bit as an output; otherwise it is dropped.
				generators[(int)mode].Tick(TCCR0A, ref TCCR0B, ref TCNT0, OCR0A_DB, OCR0B_DB, ref OCR0A, ref OCR0B, ref TIFR0, ref PD6, out PD6_Changed, ref PD5, out PD5_Changed);
				if(PD6_Changed)
				{
					if(ports.GetDirection(IOPorts.Port.D, 6) == IOPorts.Direction.OUTPUT)
					{
						pins[ATMegaPins.Pins.PD6] = PD6;
					}
				}
				if(PD5_Changed)
				{
					if(ports.GetDirection(IOPorts.Port.D, 5) == IOPorts.Direction.OUTPUT)
					{
						pins[ATMegaPins.Pins.PD5] = PD5;
					}
				}
			}
			// The compare flags use the active OCR0A/OCR0B, not the buffered copies, and are
			// checked after counting in both branches.
			if(TCNT0 == OCR0A)
			{
				BitField.Set(ref TIFR0, TimerClock0.OCF0A);
			}
			if(TCNT0 == OCR0B)
			{
				BitField.Set(ref TIFR0, TimerClock0.OCF0B);
			}

			// A flag stays set until its clearer delegate runs or TIFR0 is written. While both the
			// flag and its enable bit are set, the interrupt is made pending again on every step.
			if(BitField.Get(TIMSK0, TimerClock0.OCIE0B) && BitField.Get(TIFR0, TimerClock0.OCF0B))
			{
				controller.SetPending(InterruptController.InterruptVectors.TIMER0_COMPB);
				controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER0_COMPB, 
					delegate()
					{
						BitField.Clear(ref TIFR0, TimerClock0.OCF0B);
					});
			}
			if(BitField.Get(TIMSK0, TimerClock0.OCIE0A) && BitField.Get(TIFR0, TimerClock0.OCF0A))
			{
				controller.SetPending(InterruptController.InterruptVectors.TIMER0_COMPA);
				controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER0_COMPA, 
					delegate()
					{
						BitField.Clear(ref TIFR0, TimerClock0.OCF0A);
					});
			}
			if(BitField.Get(TIMSK0, TimerClock0.TOIE0) && BitField.Get(TIFR0, TimerClock0.TOV0))
			{
				controller.SetPending(InterruptController.InterruptVectors.TIMER0_OVF);
				controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER0_OVF, 
					delegate()
					{
						BitField.Clear(ref TIFR0, TimerClock0.TOV0);
					});
			}

			if(oldTCCR0A != TCCR0A)
			{
				memory.IndicateRegisterChange(68);
			}
			if(oldTCCR0B != TCCR0B)
			{
				memory.IndicateRegisterChange(69);
			}
			if(oldTCNT0 != TCNT0)
			{
				memory.IndicateRegisterChange(70);
			}
			if(oldOCR0A != OCR0A)
			{
				memory.IndicateRegisterChange(71);
			}
			if(oldOCR0B != OCR0B)
			{
				memory.IndicateRegisterChange(72);
			}
			if(oldTIMSK0 != TIMSK0)
			{
				memory.IndicateRegisterChange(110);
			}
			if(oldTIFR0 != TIFR0)
			{
				memory.IndicateRegisterChange(53);
			}
		}

		private void T0Change(PowerLevel before, PowerLevel after)
		{   
			// Clock select 6 counts on falling PD4 edges and 7 on rising ones; all other values
			// ignore the pin.
			if(((TCCR0B & 0x7) == 6) && (before == PowerLevel.HIGH) && (after == PowerLevel.LOW))
			{
				TimerTick();
			}
			if(((TCCR0B & 0x7) == 7) && (before == PowerLevel.LOW) && (after == PowerLevel.HIGH))
			{
				TimerTick();
			}
		}
		public override void Tick()
		{
			// Values 2 to 5 divide the I/O clock by 8, 64, 256 and 1024. Values 6 and 7 do nothing
			// here, since PD4 edges do the counting.
			byte prescaler = (byte)(TCCR0B & 0x7);

			switch(prescaler)
			{
				case 0:
					return;
				case 1:
					//Established that clk.io = 1.
					TimerTick();
					break;
				case 2:
					// Trace for value 2 after a clock select write: 0xFFFF reloads to 8 and the
					// decrement leaves 7. Seven more calls bring it to 0, so the ninth call
					// counts, and from then on a count happens every 8 calls.
					if(tickCounter == 0xFFFF)
					{
						tickCounter = 8;
					}
					if(tickCounter == 0)
					{
						TimerTick();
						tickCounter = 8;
					}
					break;
				case 3:
					if(tickCounter == 0xFFFF)
					{
						tickCounter = 64;
					}
					if(tickCounter == 0)
					{
						TimerTick();
						tickCounter = 64;
					}
					break;
				case 4:
					if(tickCounter == 0xFFFF)
					{
						tickCounter = 256;
					}
					if(tickCounter == 0)
					{
						TimerTick();
						tickCounter = 256;
					}
					break;
				case 5:
					if(tickCounter == 0xFFFF)
					{
						tickCounter = 1024;
					}
					if(tickCounter == 0)
					{
						TimerTick();
						tickCounter = 1024;
					}
					break;
			}
			tickCounter--;
		}

		private byte TCCR0A_read()
		{
			return TCCR0A;
		}

		private void TCCR0A_write(byte content)
		{
			TCCR0A = content;
		}

		//Force output compare only in non PWM modes
		private void FOC0A_write(int bit, bool value)
		{
			// Outside NORMAL and CTC a force write is dropped, so TCCR0B keeps its previous value
			// for that bit.
			if(GetWFGMode() == TimerClock0.WGMode.CTC || GetWFGMode() == TimerClock0.WGMode.NORMAL)
			{
				BitField.Set(ref TCCR0B, bit, value);
			}
		}

		private void FOC0B_write(int bit, bool value)
		{
			if(GetWFGMode() == TimerClock0.WGMode.CTC || GetWFGMode() == TimerClock0.WGMode.NORMAL)
			{
				BitField.Set(ref TCCR0B, bit, value);
			}
		}

		private bool TCCR0B_bit_read(int bit)
		{
			return BitField.Get(TCCR0B, bit);
		}

		private void TCCR0B_bit_write(int bit, bool value)
		{
			BitField.Set(ref TCCR0B, bit, value);
			switch(bit)
			{
				case 0:
				case 1:
				case 2:
					// A change to any clock select bit restarts the prescaler, so the next Tick
					// reloads the full divider instead of firing on a leftover count.
					tickCounter = 0xFFFF;
					break;
			}
		}

		private byte TCNT0_read()
		{
			return TCNT0;
		}

		private void TCNT0_write(byte content)
		{
			TCNT0 = content;
		}

		private byte OCR0A_read()
		{
			// Reads return the buffered value, so software sees what it last wrote even before the
			// active OCR0A is loaded.
			return OCR0A_DB;
		}

		private void OCR0A_write(byte content)
		{
			OCR0A_DB = content;
		}

		private byte OCR0B_read()
		{
			return OCR0B_DB;
		}

		private void OCR0B_write(byte content)
		{
			OCR0B_DB = content;
		}

		private byte TIMSK0_read()
		{
			return TIMSK0;
		}

		private void TIMSK0_write(byte content)
		{
			TIMSK0 = content;
		}

		private byte TIFR0_read()
		{
			return TIFR0;
		}

		private void TIFR0_write(byte content)
		{
			TIFR0 = content;
		}

		private bool PRR_read()
		{
			return BitField.Get(PRR, TimerClock0.PRTIM0);
		}

		private void PRR_write(bool content)
		{
			// Only PRTIM0 is touched here; TimerTick checks it before every counting step.
			BitField.Set(ref PRR, TimerClock0.PRTIM0, content);
		}
	}
}
