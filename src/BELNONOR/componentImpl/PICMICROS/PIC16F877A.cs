/*
 * Models a PIC16F877A microcontroller on top of the shared PIC16 midrange family class. Both
 * constructors call init, which builds an 0x2000-word program ROM and a CPU core with 512 data
 * addresses, the 256-byte EEPROM and a bank-mirroring address map. wirePins later connects the
 * package pins, registers the interrupt controller, ports, timers, EUSART, EEPROM and ADC with the
 * CPU as special function registers, and then resets the device. The indexer maps EEPROM and
 * interrupt register names to data addresses.
 */
using System.Runtime.CompilerServices;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS.peripherals.PIC16F;

namespace belnonor.componentImpl.PICMICROS
{
	internal class PIC16F877A : DeviceFamilyPIC16Midrange
	{

		public PIC16F877A() : base()
		{
			init();
		}

		public PIC16F877A(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo) : base(p, svg, solutionInfo)
		{
			init();
		}

		private void init()
		{
			myIs18FDevice = false;

			rom = new picROM(0x2000, 0x3fff);

			// EEPROMSize is read here during construction, so any override must already return a
			// valid size at that point.
			cpu = new CPU16FCORE(this, 0x2000, 512, rom, EEPROMSize, getMemoryMap());
		}

		public override int EEPROMSize
		{
			get
			{
				return 256;
			}
		}

		private int[] getMemoryMap()
		{
			// Holds 513 entries, indices 0 to 512, each first mapped to itself.
			int[] mem = new int[513];
            int i = 0;
			do
			{
				mem[i] = i;
				i = checked(i + 1);
			} while (i <= 512);
			// Redirects the top 16 addresses of banks 1 to 3 to bank 0; for example 0xF0 (0x70 +
			// 128) and 0x1FF (0x7F + 384) become 0x70 and 0x7F, while index 512 stays mapped to
			// itself.
			i = 0x70;
			do
			{
				//banks 1 to 3 show the common RAM 0x70-0x7F of bank 0
				mem[checked(i + 128)] = i;
				mem[checked(i + 256)] = i;
				mem[checked(i + 384)] = i;
				i = checked(i + 1);
			} while (i <= 0x7F);

			return mem;

		}

		public override void populatePackage(IopenBELNONORProperty p)
		{
			p.Options.AddItem("DIP40");
            p.Value = "DIP40";
		}

		public override string getStandardDefinition()
		{
			return "DIP40F.xml";
		}
		public override DevicePackage CreateDevicePackage
		{
			get
			{
				return new BreadboardDIP(DeviceName, 40, 5, getStandardDefinition());
			}
		}

		public override string DeviceName
		{
			get
			{
				return "16F877A";
			}
		}

		[IndexerName("SFRAddress")]
		public override int this[string name]
		{
            get
            {
                // These four addresses are repeated in wirePins and must match the ones given to
                // the EEPROM peripheral.
                int EECON1_Address = 0x18C;
                int EECON2_Address = 0x18D;
                int EEDATA_Address = 0x10C;
                int EEADR_Address = 0x10D;
                switch (name)
                {
                    case "EEDATA":
                        return EEDATA_Address;
                    case "EEADDR":
                    case "EEADR":
                        return EEADR_Address;
                    case "EECON1":
                        return EECON1_Address;
                    case "EECON2":
                        return EECON2_Address;
                    case "PIR1":
                        return 0x0C;
                    case "PIR2":
                        return 0x0D;
                    case "PIE1":
                        return 0x8C;
                    case "PIE2":
                        return 0x8D;
                    default:
                        // Both EEADDR and EEADR resolve to 0x10D; any other name returns -1.
                        return -1;
                }
            }
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{

			// In static analysis the method returns before anything is wired, so no peripherals
			// are registered and the device is not reset.
			if (errors.IsStaticAnalysis)
			{
				return;
			}

			DevicePackage pkg = DevicePackage;

			pkg.wirePins(this, portInterface, errors);

			// The interrupt controller is created first because the peripherals below take their
			// interrupt bits from it.
			InterruptController interrupt = new PIC16ExtendedInterruptController();
			BindINTCON(interrupt);
			cpu.registerSFR(interrupt);

			cpu.Debugger = portInterface.Debugger;

			cpu.registerSFR(new Port(this, pkg.PORTA, 5, 0x85, 5));
			cpu.registerSFR(new Port(this, pkg.PORTB, 6, 0x86, 6));
			// Port C is kept in a variable because the EUSART uses its bits 6 and 7.
			var portC = new Port(this, pkg.PORTC, 7, 0x87, 7);
			cpu.registerSFR(portC);
			cpu.registerSFR(new Port(this, pkg.PORTD, 8, 0x88, 8));

			cpu.registerSFR(new Timer0Module(this, myTimeStep, pkg.PORTA[4], (InterruptBit)interrupt.Timer0Interrupt, null));
			EUSART usartModule = new EUSART(this, portC, 6, ref pkg.PORTC[7], (InterruptBit)interrupt.RC1Interrupt, (InterruptBit)interrupt.TX1Interrupt);
			cpu.registerSFR(usartModule);
			cpu.setStdOutPeripheral(usartModule);

			int EECON1_Address = 0x18C;
			int EECON2_Address = 0x18D;
			int EEDATA_Address = 0x10C;
			int EEADR_Address = 0x10D;
			int[] eepromRegisters = {EECON1_Address, EECON2_Address, EEDATA_Address, EEADR_Address};
			cpu.registerSFR(new EEPROM_16F84(this, ((CPU16FCORE)cpu).EEPROM, (InterruptBit)interrupt.EEPROMInterrupt, eepromRegisters ));

			cpu.registerSFR(new ADCModule16(this, pkg.ADC, (InterruptBit)interrupt.ADCInterrupt));

			IopenBELNONORInterface timer1Owner = this;
			IOpenBELNONORVoltage timer1Clock = null;
			IOpenBELNONORVoltage timer1OscIn = null;
			IOpenBELNONORVoltage timer1OscOut = null;
			// Timer1 gets the device as owner and no clock or oscillator voltages.
			cpu.registerSFR(new Timer1Module(this, (InterruptBit)interrupt.Timer1Interrupt, (InterruptBit)interrupt.CCP1Interrupt, (InterruptBit)interrupt.CCP2Interrupt, ref timer1Owner, ref timer1Clock, ref timer1OscIn, ref timer1OscOut));

			// Change listeners are attached only after every SFR is registered, and the reset
			// comes last.
			pkg.registerChangeListeners(cpu);
			resetDevice();

		}

		public override bool supportsEEPROM
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// The EEPROM interrupt enable and flag are named by register, PIE2 (0x8D) and PIR2 (0x0D)
		/// through the indexer.
		/// </summary>
		protected override string EEIE_SFR()
		{
			return "PIE2";
		}

		protected override string EEIF_SFR()
		{
			return "PIR2";
		}

		public override bool supportsADC
		{
			get
			{
				return true;
			}
		}
	}
}
