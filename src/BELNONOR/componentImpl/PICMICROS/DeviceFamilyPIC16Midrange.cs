using System.IO;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.interruptControl;
using belnonor.componentImpl.PICMICROS.peripherals.PIC16F;


namespace belnonor.componentImpl.PICMICROS
{
	/// <summary>
	/// Shared code for the mid-range PIC16F parts (16F84A, 16F628A, 16F877A). As in the PIC12F
	/// family, every emitted sequence that touches bank 1 ends with RP0 cleared, so the code that
	/// follows can assume bank 0. The parts differ in where the EEPROM interrupt bits sit, so each
	/// names those registers.
	/// </summary>
	internal abstract class DeviceFamilyPIC16Midrange : DeviceSim
	{
		/// <summary>
		/// INTCON sits at 0x0B and is mirrored at the same offset in every bank.
		/// </summary>
		private const int INTCON_ADDRESS = 0x0B;
		private const int BANK_SIZE = 0x80;

		public DeviceFamilyPIC16Midrange()
		{
		}

		public DeviceFamilyPIC16Midrange(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo) : base(p, svg, solutionInfo)
		{
		}

		/// <summary>
		/// The register holding EEIE (INTCON on the 16F84A, PIE1 or PIE2 on the others).
		/// </summary>
		protected abstract string EEIE_SFR();

		/// <summary>
		/// The register holding EEIF (EECON1 on the 16F84A, PIR1 or PIR2 on the others).
		/// </summary>
		protected abstract string EEIF_SFR();

		/// <summary>
		/// Hands the interrupt controller to the core and binds it at INTCON (0x0B) and at its
		/// mirror in every bank the core's RAM holds. This must come before any peripheral is
		/// registered, because setting the controller clears the core's peripheral list.
		/// </summary>
		protected void BindINTCON(InterruptController ic)
		{
			cpu.InterruptController = ic;
			for (int address = INTCON_ADDRESS; address <= cpu.RamSize; address += BANK_SIZE)
			{
				cpu.registerSFR(ic, address);
			}
		}

		public override void SetTRIS(TextWriter @out, string trisPort, int value)
		{
			@out.WriteLine("	BSF STATUS, RP0");
			@out.WriteLine("	MOVLW ." + value.ToString());
			@out.WriteLine("	MOVWF " + trisPort);
			@out.WriteLine("	BCF STATUS, RP0");
		}

		/// <summary>
		/// A cleared TRIS bit makes the pin an output and a set bit makes it an input.
		/// </summary>
		public override void SetTRISBit(TextWriter @out, string trisPort, string Bit, bool output)
		{
			@out.WriteLine("	BSF STATUS, RP0");

			if (output == true)
			{
				@out.WriteLine("	BCF " + trisPort + " , " + Bit);
			}
			else
			{
				@out.WriteLine("	BSF " + trisPort + " , " + Bit);
			}

			@out.WriteLine("	BCF STATUS, RP0");
		}

		/// <summary>
		/// SPBRG and TXSTA are set in bank 1 and RCSTA in bank 0. With BRGH set, 4 MHz / (16 * (25
		/// + 1)) gives about 9615 baud.
		/// </summary>
		public override void initUART0(TextWriter @out)
		{
			@out.WriteLine("	BSF STATUS, RP0");
			@out.WriteLine("	MOVLW .25	;9.6(9.615)K @4Mhz");
			@out.WriteLine("	MOVWF SPBRG");
			@out.WriteLine("	BCF TXSTA,SYNC	;Clear for Aysynchronous mode");
			@out.WriteLine("	BSF TXSTA,BRGH	;baud rate high speed option");
			@out.WriteLine("	BSF TXSTA,TXEN	;enable transmission");
			@out.WriteLine("	BSF PIE1,RCIE       ;enable the Receive Interrupt");
			@out.WriteLine("	BCF STATUS, RP0");
			@out.WriteLine("	BSF RCSTA,CREN      ;enable reception");
			@out.WriteLine("	BSF RCSTA,SPEN      ;enable serial port");
		}

		/// <summary>
		/// Only the 8-bit mode exists on this family; the prescaler and clock-source bits go into
		/// OPTION_REG in bank 1.
		/// </summary>
		public override void initTimer0(TextWriter @out, bool Enabled, bool is8BitCounter, bool CounterMode, bool risingEdge, int prescalor)
		{
			if (Enabled && is8BitCounter)
			{
				@out.WriteLine("	BSF STATUS, RP0");
				@out.WriteLine("	MOVLW " + Timer0Module.GetINTCON(CounterMode, risingEdge, prescalor).ToString());
				@out.WriteLine("	MOVWF OPTION_REG");
				@out.WriteLine("	BCF STATUS, RP0");
			}
			else
			{
				@out.WriteLine("	Unsupported Timer0 Options");
			}
		}

		/// <summary>
		/// INT0 is RB0: the edge is chosen in OPTION_REG and RB0 made an input in bank 1, then INTE
		/// is set in INTCON.
		/// </summary>
		public override void initINT0(TextWriter @out, bool Enabled, bool risingEdge)
		{
			if (Enabled)
			{
				@out.WriteLine("	BSF STATUS, RP0 ; Select Bank 1");

				if (risingEdge)
				{
					@out.WriteLine("	BSF OPTION_REG, INTEDG ; Interrupt on rising edge");
				}
				else
				{
					@out.WriteLine("	BCF OPTION_REG, INTEDG ; Interrupt on falling edge");
				}

				@out.WriteLine("	BSF TRISB, 0 ; Make sure Int0=B0 is an input");
				@out.WriteLine("	BCF STATUS, RP0 ; Select Bank 0");
				@out.WriteLine("	BSF INTCON, INTE ; Enabled INT0 interrupt");
			}
			else
			{
				@out.WriteLine("	BCF INTCON, INTE ; Disabled INT0 interrupt");
			}
		}

		public override void clearInterrupt0Flag(TextWriter @out)
		{
			@out.WriteLine("	BCF INTCON, INTF");
		}

		public override string SFR_TMRL
		{
			get
			{
				return "TMR0";
			}
		}

		public override int InterruptVector
		{
			get
			{
				return 4;
			}
		}

		/// <summary>
		/// -1 marks that there is no low-priority vector on this family.
		/// </summary>
		public override int InterruptVectorLowPriority
		{
			get
			{
				return -1; //Not Supported
			}
		}

		/// <summary>
		/// The mid-range parts have no LAT registers; output latches are written through the port.
		/// </summary>
		public override string StdLat
		{
			get
			{
				return "PORTB";
			}
		}

		public override string StdPort
		{
			get
			{
				return "PORTB";
			}
		}

		public override string StdTris
		{
			get
			{
				return "TRISB";
			}
		}

		public override bool supports16BitTimer0
		{
			get
			{
				return false;
			}
		}

		public override bool supportsInterruptPriority
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// ADCON0 and ADRESH are in bank 0, ADCON1 and ADRESL in bank 1. AN0 is made an input and
		/// the result is right justified.
		/// </summary>
		public override void ADCconfigure(TextWriter @out, int channel)
		{
			@out.WriteLine("	MOVLW 0x81 ; Channel 0, Fosc/32, ADC On ");
			@out.WriteLine("	MOVWF ADCON0  ");

			@out.WriteLine("	BSF STATUS, RP0  ");
			@out.WriteLine("	BSF 	TRISA,0	;Set AN0 as input");
			@out.WriteLine("	MOVLW 0x8E ; Right justified, AN0 Analog, others Digital");
			@out.WriteLine("	MOVWF ADCON1");
			@out.WriteLine("	BCF STATUS, RP0  ");
		}

		public override void ADCEnableInterrupt(TextWriter @out)
		{
			@out.WriteLine("	BSF STATUS, RP0");
			@out.WriteLine("	BSF PIE1, ADIE ");
			@out.WriteLine("	BCF STATUS, RP0");
			@out.WriteLine("	BSF INTCON, PEIE");
		}

		public override void ADCClearInterruptFlag(TextWriter @out)
		{
			@out.WriteLine("	BCF	PIR1, ADIF");
		}

		/// <summary>
		/// ADRESL is read in bank 1; BCF leaves W unchanged, so it is stored in bank 0.
		/// </summary>
		public override void ADCRead(TextWriter @out, string lsb, string msb)
		{
			@out.WriteLine("	BSF STATUS,RP0 ;Bank 1");
			@out.WriteLine("	MOVF ADRESL, W");
			@out.WriteLine("	BCF STATUS,RP0 ;Bank 0");
			@out.WriteLine("	MOVWF " + lsb);

			@out.WriteLine("	MOVF ADRESH, W");
			@out.WriteLine("	MOVWF " + msb);
		}

		/// <summary>
		/// The EEPROM registers sit in different banks on each part, so BANKSEL picks the bank. The
		/// byte read is left in W; only the low address byte is used.
		/// </summary>
		public override void EEPROMRead(TextWriter @out, string addressLSB, string addressMsb)
		{
			@out.WriteLine("	;********** EEPROM READ***********");
			@out.WriteLine("	MOVF " + addressLSB + ", W");

			@out.WriteLine("	BANKSEL EEADR");
			@out.WriteLine("	MOVWF EEADR ;Address to read");
			@out.WriteLine("	BANKSEL EECON1");
			@out.WriteLine("	BSF EECON1,RD ;EE Read");
			@out.WriteLine("	BANKSEL EEDATA");
			@out.WriteLine("	MOVF EEDATA,W ;Move data to W");
			@out.WriteLine("	BANKSEL " + StdPort + " ;Bank 0");
		}

		/// <summary>
		/// On entry W must hold the byte to write. It is stored in EEDATA first, because W is then
		/// reused to load the address.
		/// </summary>
		public override void EEPROMWrite(TextWriter @out, string addressLSB, string addressMsb)
		{
			@out.WriteLine("	;********** EEPROM WRITE***********");
			@out.WriteLine("	BANKSEL EEDATA");
			@out.WriteLine("	MOVWF EEDATA  ;The data to write");
			@out.WriteLine("	BANKSEL " + StdPort + " ;Bank 0");

			@out.WriteLine("	MOVF " + addressLSB + ", W");

			@out.WriteLine("	BANKSEL EEADR");
			@out.WriteLine("	MOVWF EEADR ;Address to write");

			// Interrupts are disabled before the 0x55/0xAA pair so nothing runs between the two
			// EECON2 writes and WR.
			@out.WriteLine("	BANKSEL EECON1");
			@out.WriteLine("	BSF EECON1,WREN ;Enable write");
			@out.WriteLine("	BCF INTCON,GIE ;Disable INTs");
			@out.WriteLine("	MOVLW 0x55 ;Unlock write");
			@out.WriteLine("	MOVWF EECON2 ;");
			@out.WriteLine("	MOVLW 0xAA ;");
			@out.WriteLine("	MOVWF EECON2 ;");
			@out.WriteLine("	BSF EECON1,WR ;Start the write");
			@out.WriteLine("	BANKSEL " + StdPort + " ;Bank 0");
		}

		/// <summary>
		/// WR stays set while a write is in progress, so the loop exits only when it completes.
		/// </summary>
		public override void EEPROMPoll(TextWriter @out)
		{
			@out.WriteLine("	;********** EEPROM POLL***********");
			@out.WriteLine("	BANKSEL EECON1");
			@out.WriteLine("pollEEPROM");
			@out.WriteLine("	BTFSC EECON1 , WR");
			@out.WriteLine("	GOTO pollEEPROM");
			@out.WriteLine("	BANKSEL " + StdPort + " ;Bank 0");
		}

		/// <summary>
		/// Where EEIE is a peripheral enable (PIE1/PIE2) PEIE is set as well; on the 16F84A EEIE is
		/// in INTCON itself.
		/// </summary>
		public override void EEPROMConfigureInterrupt(TextWriter @out)
		{
			@out.WriteLine("	BANKSEL " + EEIF_SFR());
			@out.WriteLine("	BCF	" + EEIF_SFR() + ", EEIF  ;Setup Interrupts");
			@out.WriteLine("	BANKSEL " + EEIE_SFR());
			@out.WriteLine("	BSF	" + EEIE_SFR() + ", EEIE  ;Enable the EEPROM Interrupt  ");
			@out.WriteLine("	BANKSEL " + StdPort + " ;Bank 0");
			if (EEIE_SFR() != "INTCON")
			{
				@out.WriteLine("	BSF 	INTCON, PEIE");
			}
		}

		public override void EEPROMClearInterruptFlag(TextWriter @out)
		{
			@out.WriteLine("	BANKSEL " + EEIF_SFR());
			@out.WriteLine("	BCF	" + EEIF_SFR() + ", EEIF");
			@out.WriteLine("	BANKSEL " + StdPort + " ;Bank 0");
		}
	}

}
