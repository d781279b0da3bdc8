/*
 * Emits PIC18F-family assembly snippets to a TextWriter and gives DeviceSim this family's register
 * names, interrupt vectors and feature flags. Unlike the PIC12F family, none of these emitters
 * write STATUS,RP0 bank switches; each snippet addresses TRISB, PIE1, the ADC and the timer
 * registers directly. EEPROM is reported as unsupported, and every EEPROM emitter writes nothing.
 */
using System.IO;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.peripherals.PIC18F;


namespace belnonor.componentImpl.PICMICROS
{
	/// <summary>
	/// This class contains code that applies to most PIC18F devices (not a hardware instance)
	/// a particular device to model.
	/// 
	/// </summary>

	internal abstract class DeviceFamilyPIC18F : DeviceSim
	{
		public DeviceFamilyPIC18F()
		{
		}

		public DeviceFamilyPIC18F(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo) : base(p, svg, solutionInfo)
		{
		}

		/// <summary>
		/// Adds nothing to the base initialisation; it only forwards p.
		/// </summary>
		public override void initialise(IopenNorroTo p)
		{
			base.initialise(p);
		}


		public override void initINT0(TextWriter @out, bool Enabled, bool risingEdge)
		{
			// The INTCON2 edge select is written whether or not the interrupt is enabled, so a
			// disable call still changes INTEDG0.
			if (risingEdge)
			{
				@out.WriteLine("	BSF INTCON2, INTEDG0 ; Interrupt on rising edge");
			}
			else
			{
				@out.WriteLine("	BCF INTCON2, INTEDG0 ; Interrupt on falling edge");
			}
            
			if (Enabled)
			{
				// TRISB bit 0 is set so that RB0, the INT0 pin, is an input before INT0IE is
				// enabled.
				@out.WriteLine("	BSF TRISB, 0 ; Enabled INT0 interrupt");
				@out.WriteLine("	BSF INTCON, INT0IE ; Enabled INT0 interrupt");
			}
			else
			{
				@out.WriteLine("	BCF INTCON, INT0IE ; Disabled INT0 interrupt");
			}
		}

		public override void SetTRISBit(TextWriter @out, string trisPort, string Bit, bool output)
		{
			if (output == true)
			{
				@out.WriteLine("	BCF " + trisPort + " , " + Bit);
			}
			else
			{
				@out.WriteLine("	BSF " + trisPort + " , " + Bit);
			}
		}

		/// <summary>
		/// Same 9615 baud setting as the PIC12F family but without bank switching; here RCIE is
		/// enabled last, after SPEN.
		/// </summary>
		public override void initUART0(TextWriter @out)
		{
			@out.WriteLine("	MOVLW .25	;9.6(9.615)K @4Mhz");
			@out.WriteLine("	MOVWF SPBRG");
			@out.WriteLine("	BCF TXSTA,SYNC	;Clear for Aysynchronous mode");
			@out.WriteLine("	BSF TXSTA,BRGH	;baud rate high speed option");
			@out.WriteLine("	BSF TXSTA,TXEN	;enable transmission");
			@out.WriteLine("	BSF RCSTA,CREN      ;enable reception");
			@out.WriteLine("	BSF RCSTA,SPEN      ;enable serial port");
			@out.WriteLine("	BSF PIE1,RCIE       ;enable the Receive Interrupt");
		}


		public override void ADCconfigure(TextWriter @out, int channel)
		{
			@out.WriteLine("	MOVLW 0x81 ; Channel 0, Fosc/64, ADC ON ");
			@out.WriteLine("	MOVWF ADCON0  ");
			@out.WriteLine("	BSF 	TRISA,0	;Set AN0 as input");
			@out.WriteLine("	MOVLW 0xCE ;  A/D Result Format Select Bit Right Justified ");
			@out.WriteLine("	MOVWF ADCON1  ");
		}

		/// <summary>
		/// Copies ADRESL and then ADRESH through W into the caller's lsb and msb registers.
		/// </summary>
		public override void ADCRead(TextWriter @out, string lsb, string msb)
		{
			@out.WriteLine("	MOVF ADRESL, W");
			@out.WriteLine("	MOVWF " + lsb);
			@out.WriteLine("	MOVF ADRESH, W");
			@out.WriteLine("	MOVWF " + msb);
		}

		public override void ADCEnableInterrupt(TextWriter @out)
		{
			@out.WriteLine("	BSF PIE1, ADIE ");
			@out.WriteLine("	BSF INTCON, PEIE");
		}

		/// <summary>
		/// T0CON is always written. Enabled and is8BitCounter go into Timer0Module.GetINTCON as
		/// arguments rather than deciding whether any code is emitted, unlike the PIC12F version.
		/// </summary>
		public override void initTimer0(TextWriter @out, bool Enabled, bool is8BitCounter, bool CounterMode, bool risingEdge, int prescalor)
		{
			@out.WriteLine("	MOVLW " + Timer0Module.GetINTCON(Enabled, is8BitCounter, CounterMode, risingEdge, prescalor).ToString());
			@out.WriteLine("	MOVWF T0CON");
		}
        public override string SFR_TMRL
        {
            get
            {
                return "TMR0L";
            }
        }


        public override int InterruptVector
        {
            get
            {
                return 8;
            }
        }


        /// <summary>
        /// A second vector is reported because supportsInterruptPriority is true for this family.
        /// </summary>
        public override int InterruptVectorLowPriority
        {
            get
            {
                return 18;
            }
        }


		/// <summary>
		/// Pin writes use the LATB latch while reads use PORTB, unlike the PIC12F family, where
		/// both are GPIO.
		/// </summary>
		public override string StdLat
		{
			get
			{
				return "LATB";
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
				return true;
			}
		}


		public override bool supportsInterruptPriority
		{
			get
			{
				return true;
			}
		}


		public override bool supportsADC
		{
			get
			{
				return true;
			}
		}


		public override void clearInterrupt0Flag(TextWriter @out)
		{
			@out.WriteLine("	BCF INTCON, INT0IF");
		}


		public override void ADCClearInterruptFlag(TextWriter @out)
		{
			@out.WriteLine("	BCF	PIR1, ADIF");
		}


		public override void EEPROMRead(TextWriter @out, string addressLSB, string addressMsb)
		{
		}


		public override void EEPROMWrite(TextWriter @out, string addressLSB, string addressMsb)
		{
		}

		/// <summary>
		/// With this false, the empty EEPROM emitters around it produce no code.
		/// </summary>
		public override bool supportsEEPROM
		{
			get
			{
				return false;
			}
		}

		public override void EEPROMConfigureInterrupt(TextWriter @out)
		{
		}

		public override void EEPROMClearInterruptFlag(TextWriter @out)
		{
		}

		public override void EEPROMPoll(TextWriter @out)
		{
		}

	}

}
