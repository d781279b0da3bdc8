/*
 * Emits PIC12F-family assembly as text lines to a TextWriter and gives DeviceSim this family's
 * fixed register names, vectors and feature flags. Each emitter that touches bank 1 registers sets
 * STATUS,RP0 first and clears it before returning, so callers can assume bank 0 before and after
 * any snippet. The EEPROM emitters pass data through W: EEPROMRead leaves the byte in W,
 * EEPROMWrite takes the data byte from W, and EEPROMPoll waits for a started write to finish.
 */
using System.IO;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.peripherals.PIC16F;


namespace belnonor.componentImpl.PICMICROS
{
	internal abstract class DeviceFamilyPIC12F : DeviceSim
	{
		public DeviceFamilyPIC12F()
		{
		}


		public DeviceFamilyPIC12F(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo) : base(p, svg, solutionInfo)
		{
		}



		/// <summary>
		/// Sets ADIE while in bank 1, then sets PEIE in INTCON back in bank 0, because ADIE alone
		/// does not pass the ADC interrupt on to the core without PEIE.
		/// </summary>
		public override void ADCEnableInterrupt(TextWriter @out)
		{
			@out.WriteLine("	BSF STATUS, RP0");
			@out.WriteLine("	BSF PIE1, ADIE ");
			@out.WriteLine("	BCF STATUS, RP0");
			@out.WriteLine("	BSF INTCON, PEIE");
		}


		/// <summary>
		/// The leading dot makes the assembler read the literal as decimal, so a value of 5 emits
		/// MOVLW .5, which is then stored into the named TRIS register while bank 1 is selected.
		/// </summary>
		public override void SetTRIS(TextWriter @out, string trisPort, int value)
		{
			@out.WriteLine("	BSF STATUS, RP0");
			@out.WriteLine("	MOVLW ." + value.ToString());
			@out.WriteLine("	MOVWF " + trisPort);
			@out.WriteLine("	BCF STATUS, RP0");
		}

		public override void SetTRISBit(TextWriter @out, string trisPort, string Bit, bool output)
		{
			@out.WriteLine("	BSF STATUS, RP0");
            
			// A cleared TRIS bit makes the pin an output and a set bit makes it an input, hence
			// BCF when output is true.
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
        /// SPBRG 25 with BRGH set gives 4,000,000 / (16 × 26) ≈ 9615 baud at 4 MHz; RCSTA is
        /// written only after returning to bank 0.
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

		public override void initTimer0(TextWriter @out, bool Enabled, bool is8BitCounter, bool CounterMode, bool risingEdge, int prescalor)
		{
			// OPTION_REG is written only when Enabled and is8BitCounter are both true; any other
			// combination emits a single text line and no register setup.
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
                
				@out.WriteLine("	BSF TRISIO, 2 ; Make sure Int0=B0 is an input");
				@out.WriteLine("	BSF INTCON, INTE ; Enabled INT0 interrupt");
				@out.WriteLine("	BCF STATUS, RP0 ; Select Bank 1");
			}
			else
			{
				@out.WriteLine("	BCF INTCON, INTE ; Disabled INT0 interrupt");
			}
		}

        public override string SFR_TMRL
        {
            get
            {
                return "TMR0";
            }
        }

        public override int BaseVariableAddress
        {
            get
            {
                return 32;
            }
        }

        public override int InterruptVector
        {
            get
            {
                return 4;
            }
        }

        public override int InterruptVectorLowPriority
        {
            get
            {
                return -1; //Not Supported
            }
        }

		/// <summary>
		/// StdLat and StdPort both name GPIO, so latch writes and port reads go to the same
		/// register.
		/// </summary>
		public override string StdLat
		{
			get
			{
				return "GPIO";
			}
		}


		public override string StdPort
		{
			get
			{
				return "GPIO";
			}
		}


		public override string StdTris
		{
			get
			{
				return "TRISIO";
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


		public override bool supportsADC
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Selects AN0, makes it an input and analog through ANSEL, then clears ADIF before setting
		/// ADIE and PEIE so a stale flag does not interrupt at once.
		/// </summary>
		public override void ADCconfigure(TextWriter @out, int channel)
		{
			@out.WriteLine("	MOVLW 0x01 ; Channel 0, Left Justified, ADC On ");
			@out.WriteLine("	MOVWF ADCON0  ");

			@out.WriteLine("	BSF STATUS, RP0  ");
			@out.WriteLine("	BSF 	TRISIO,0	;Set AN0 as input");
			@out.WriteLine("	MOVLW 0x11 ; AN0 Analog, AN1,AN2,AN3 Digital - Fosc/8");
			@out.WriteLine("	MOVWF ANSEL" );
			@out.WriteLine("	BCF STATUS, RP0  ");

			@out.WriteLine("	BCF	PIR1, ADIF  ;Setup Interrupts");
			@out.WriteLine("	BSF 	STATUS, RP0  ");
			@out.WriteLine("	BSF	PIE1, ADIE  ;Enable the ADC peripheral Interrupt  ");
			@out.WriteLine("	BCF 	STATUS, RP0  ");
			@out.WriteLine("	BSF 	INTCON, PEIE");
		}

		public override void ADCClearInterruptFlag(TextWriter @out)
		{
			@out.WriteLine("	BCF	PIR1, ADIF");
		}


		public override void clearInterrupt0Flag(TextWriter @out)
		{
			@out.WriteLine("	BCF INTCON, INTF");
		}


		/// <summary>
		/// ADRESH is read with RP0 set; W keeps its value across the BCF, so msb is written in bank
		/// 0 like lsb.
		/// </summary>
		public override void ADCRead(TextWriter @out, string lsb, string msb)
		{
			@out.WriteLine("	MOVF ADRESL, W");
			@out.WriteLine("	MOVWF " + lsb);

			@out.WriteLine("	BSF STATUS,RP0 ;Bank 1");

			@out.WriteLine("	MOVF ADRESH, W");

			@out.WriteLine("	BCF STATUS,RP0 ;Bank 0");
			@out.WriteLine("	MOVWF " + msb);
		}


		/// <summary>
		/// Only the low address byte is loaded into EEADR; the data byte is left in W with bank 0
		/// selected, ready for the caller to store.
		/// </summary>
		public override void EEPROMRead(TextWriter @out, string addressLSB, string addressMsb)
		{
			@out.WriteLine("	;********** EEPROM READ***********");
			@out.WriteLine("	MOVF " + addressLSB + ", W");

			@out.WriteLine("	BSF STATUS,RP0 ;Bank 1");
			@out.WriteLine("	MOVWF EEADR ;Address to read");
			@out.WriteLine("	BSF EECON1,RD ;EE Read");
			@out.WriteLine("	MOVF EEDATA,W ;Move data to W");
			@out.WriteLine("	BCF STATUS,RP0 ;Bank 1");
		}


		/// <summary>
		/// The first instruction stores W into EEDATA, so the data byte must be in W on entry. GIE
		/// is cleared first, then 0x55 and 0xAA are written to EECON2 just before WR is set, the
		/// unlock sequence the hardware requires.
		/// </summary>
		public override void EEPROMWrite(TextWriter @out, string addressLSB, string addressMsb)
		{
			@out.WriteLine("	;********** EEPROM WRITE***********");
			@out.WriteLine("	BSF STATUS,RP0 ;Bank 1");
			@out.WriteLine("	MOVWF EEDATA  ;The data to write");
			@out.WriteLine("	BCF STATUS,RP0 ;Bank 0");

			@out.WriteLine("	MOVF " + addressLSB + ", W");

			@out.WriteLine("	BSF STATUS,RP0 ;Bank 1");
			@out.WriteLine("	MOVWF EEADR ;Address to read");

			@out.WriteLine("	BSF EECON1,WREN ;Enable write");
			@out.WriteLine("	BCF INTCON,GIE ;Disable INTs");
			@out.WriteLine("	MOVLW 0x55 ;Unlock write");
			@out.WriteLine("	MOVWF EECON2 ;");
			@out.WriteLine("	MOVLW 0xAA ;");
			@out.WriteLine("	MOVWF EECON2 ;");
			@out.WriteLine("	BSF EECON1,WR ;Start the write");
			@out.WriteLine("	BCF STATUS,RP0 ;Bank 0");
		}

		/// <summary>
		/// Spins in bank 1 until the hardware clears EECON1 WR, which marks the end of the write
		/// started by EEPROMWrite.
		/// </summary>
		public override void EEPROMPoll(TextWriter @out)
		{
			@out.WriteLine("	;********** EEPROM POLL***********");
			@out.WriteLine("	BSF STATUS,RP0 ;Bank 1");
			@out.WriteLine("pollEEPROM");
			@out.WriteLine("	BTFSC EECON1 , WR");
			@out.WriteLine("	GOTO pollEEPROM");
			@out.WriteLine("	BCF STATUS,RP0 ;Bank 0");
		}

		public override bool supportsEEPROM
		{
			get
			{
				return true;
			}
		}

		public override void EEPROMConfigureInterrupt(TextWriter @out)
		{
			@out.WriteLine("	BCF	PIR1, EEIF  ;Setup Interrupts");
			@out.WriteLine("	BSF 	STATUS, RP0  ");
			@out.WriteLine("	BSF	PIE1, EEIE  ;Enable the EEPROM peripheral Interrupt  ");
			@out.WriteLine("	BCF 	STATUS, RP0  ");
			@out.WriteLine("	BSF 	INTCON, PEIE");
		}

		public override void EEPROMClearInterruptFlag(TextWriter @out)
		{
			@out.WriteLine("	BCF	PIR1, EEIF");
		}

        /// <summary>
        /// Both return the type default (null and 0); concrete devices such as PIC12F629 override
        /// them.
        /// </summary>
        public override string DeviceName => default;

        public override int EEPROMSize => default;

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
           //Noop by default
        }
      }

}
