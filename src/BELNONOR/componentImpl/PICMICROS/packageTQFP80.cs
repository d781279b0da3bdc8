/*
 * Gives the physical pin number of each signal on an 80-pin TQFP part and groups those pins into
 * ports. wirePins first stores the parent and port interface it receives. It then passes one list
 * of pin numbers per port to picMod.MapPort, in bit order, and keeps each result in the matching
 * inherited pin field. A last call builds the analog group from pins that already belong to ports
 * A, F and H, so those pins sit in two groups at once.
 */
using com.solvaria;

namespace belnonor.componentImpl.PICMICROS
{
    class packageTQFP80 : DevicePackage
	{
		/// <summary>
		/// Pin numbers are 1-based, and the constants below run from 1 to 80 with no gaps or
		/// repeats; keep each value unique, since a repeated number would give two signals the same
		/// physical pin.
		/// </summary>
		public const short TQF80_PORTH2 = 1;
		public const short TQF80_PORTH3 = 2;
		
		public const short TQF80_PORTE1 = 3;
		public const short TQF80_PORTE0 = 4;
		
		public const short TQF80_PORTG0 = 5;
		public const short TQF80_PORTG1 = 6;
		public const short TQF80_PORTG2 = 7;
		public const short TQF80_PORTG3 = 8;
		
		public const short TQF80_MR = 9;
		public const short TQF80_PORTG4 = 10;
		
		public const short TQF80_VSS = 11;
		public const short TQF80_VDD = 12;
		
		public const short TQF80_PORTF7 = 13;
		public const short TQF80_PORTF6 = 14;
		public const short TQF80_PORTF5 = 15;
		public const short TQF80_PORTF4 = 16;
		public const short TQF80_PORTF3 = 17;
		public const short TQF80_PORTF2 = 18;
		
		public const short TQF80_PORTH7 = 19;
		public const short TQF80_PORTH6 = 20;
		public const short TQF80_PORTH5 = 21;
		public const short TQF80_PORTH4 = 22;
		
		public const short TQF80_PORTF1 = 23;
		public const short TQF80_PORTF0 = 24;
		
		public const short TQF80_AVDD = 25;
		public const short TQF80_AVSS = 26;
		
		public const short TQF80_PORTA3 = 27;
		public const short TQF80_PORTA2 = 28;
		public const short TQF80_PORTA1 = 29;
		public const short TQF80_PORTA0 = 30;
		
		public const short TQF80_VSS1 = 31;
		public const short TQF80_VDD1 = 32;
		
		public const short TQF80_PORTA5 = 33;
		public const short TQF80_PORTA4 = 34;
		public const short TQF80_PORTC1 = 35;
		public const short TQF80_PORTC0 = 36;
		public const short TQF80_PORTC6 = 37;
		public const short TQF80_PORTC7 = 38;
		public const short TQF80_PORTJ4 = 39;
		public const short TQF80_PORTJ5 = 40;
		public const short TQF80_PORTJ6 = 41;
		public const short TQF80_PORTJ7 = 42;
		public const short TQF80_PORTC2 = 43;
		public const short TQF80_PORTC3 = 44;
		public const short TQF80_PORTC4 = 45;
		public const short TQF80_PORTC5 = 46;
		public const short TQF80_PORTB7 = 47;
		
		public const short TQF80_VDD2 = 48;
		public const short TQF80_OSC1 = 49;
		public const short TQF80_PORTA6 = 50;
		public const short TQF80_VSS2 = 51;
		
		public const short TQF80_PORTB6 = 52;
		public const short TQF80_PORTB5 = 53;
		public const short TQF80_PORTB4 = 54;
		public const short TQF80_PORTB3 = 55;
		public const short TQF80_PORTB2 = 56;
		public const short TQF80_PORTB1 = 57;
		public const short TQF80_PORTB0 = 58;
		
		public const short TQF80_PORTJ3 = 59;
		public const short TQF80_PORTJ2 = 60;
		public const short TQF80_PORTJ1 = 61;
		public const short TQF80_PORTJ0 = 62;
		
		public const short TQF80_PORTD7 = 63;
		public const short TQF80_PORTD6 = 64;
		public const short TQF80_PORTD5 = 65;
		public const short TQF80_PORTD4 = 66;
		public const short TQF80_PORTD3 = 67;
		public const short TQF80_PORTD2 = 68;
		public const short TQF80_PORTD1 = 69;
		
		public const short TQF80_VSS3 = 70;
		public const short TQF80_VDD3 = 71;
		
		public const short TQF80_PORTD0 = 72;
		public const short TQF80_PORTE7 = 73;
		public const short TQF80_PORTE6 = 74;
		public const short TQF80_PORTE5 = 75;
		public const short TQF80_PORTE4 = 76;
		public const short TQF80_PORTE3 = 77;
		public const short TQF80_PORTE2 = 78;
		
		public const short TQF80_PORTH0 = 79;
		public const short TQF80_PORTH1 = 80;

        public packageTQFP80() 
        {
            // Equals the largest pin constant (TQF80_PORTH1 = 80), so every numbered pin lies
            // within the count.
            myPinCount = 80;
        }
        
        public override string FootprintName
        {
            get
            {
                return "TQFP80";
            }
        }
        public override string SVGFileName
        {
            get
            {
                return "PIC-TQFP-80.svg";
            }
        }
        
        public override string Signature
        {
            get
            {
                return "-I/PT";
            }
        }
        
        /// <summary>
        /// wire up the pins for a TQFP-80
        /// </summary>
        /// <param name="parent">link to belnonor</param>
        /// <param name="portInterface">pin mapping interface</param>
        /// <param name="WiringErrors">translator for error codes</param>
        public override void wirePins(com.solvaria.interfaces.IopenBELNONORInterface parent, com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors WiringErrors)
        {
            // Both references are stored in inherited fields before any mapping, so other members
            // of the package can reach them afterwards.
            this.parent = parent;
            this.portInterface = portInterface;
            
            // Port A has only seven pins, A0 to A6, so its list is one shorter than the eight-pin
            // ports. Each list is in bit order, not pin order: for port B the call receives 58,
            // 57, 56, 55, 54, 53, 52, 47 for B0 to B7.
            PORTAPins = picMod.MapPort(portInterface, TQF80_PORTA0, TQF80_PORTA1, TQF80_PORTA2, TQF80_PORTA3, TQF80_PORTA4, TQF80_PORTA5, TQF80_PORTA6);
            PORTBPins = picMod.MapPort(portInterface, TQF80_PORTB0, TQF80_PORTB1, TQF80_PORTB2, TQF80_PORTB3, TQF80_PORTB4, TQF80_PORTB5, TQF80_PORTB6, TQF80_PORTB7);
            PORTCPins = picMod.MapPort(portInterface, TQF80_PORTC0, TQF80_PORTC1, TQF80_PORTC2, TQF80_PORTC3, TQF80_PORTC4, TQF80_PORTC5, TQF80_PORTC6, TQF80_PORTC7);
            PORTDPins = picMod.MapPort(portInterface, TQF80_PORTD0, TQF80_PORTD1, TQF80_PORTD2, TQF80_PORTD3, TQF80_PORTD4, TQF80_PORTD5, TQF80_PORTD6, TQF80_PORTD7);
            PORTEPins = picMod.MapPort(portInterface, TQF80_PORTE0, TQF80_PORTE1, TQF80_PORTE2, TQF80_PORTE3, TQF80_PORTE4, TQF80_PORTE5, TQF80_PORTE6, TQF80_PORTE7);
            PORTFPins = picMod.MapPort(portInterface, TQF80_PORTF0, TQF80_PORTF1, TQF80_PORTF2, TQF80_PORTF3, TQF80_PORTF4, TQF80_PORTF5, TQF80_PORTF6, TQF80_PORTF7);
            // Port G has five pins, G0 to G4, numbered 5, 6, 7, 8 and 10, because pin 9 is MR.
            PORTGPins = picMod.MapPort(portInterface, TQF80_PORTG0, TQF80_PORTG1, TQF80_PORTG2, TQF80_PORTG3, TQF80_PORTG4);
            // Port H is split across the package: H0 and H1 are pins 79 and 80, while H2 and H3
            // are pins 1 and 2, so the argument order alone fixes which bit each pin serves.
            PORTHPins = picMod.MapPort(portInterface, TQF80_PORTH0, TQF80_PORTH1, TQF80_PORTH2, TQF80_PORTH3, TQF80_PORTH4, TQF80_PORTH5, TQF80_PORTH6, TQF80_PORTH7);
            PORTJPins = picMod.MapPort(portInterface, TQF80_PORTJ0, TQF80_PORTJ1, TQF80_PORTJ2, TQF80_PORTJ3, TQF80_PORTJ4, TQF80_PORTJ5, TQF80_PORTJ6, TQF80_PORTJ7);
            
            // The analog list holds 16 pins that are all mapped above as well: A0 to A3, A5 (A4 is
            // left out), F0 to F6 and H4 to H7. Its first entry is pin 30 (A0) and its sixth is
            // pin 24 (F0).
            ADCPins = picMod.MapPort(portInterface, TQF80_PORTA0, TQF80_PORTA1, TQF80_PORTA2, TQF80_PORTA3, TQF80_PORTA5, TQF80_PORTF0, TQF80_PORTF1, TQF80_PORTF2, TQF80_PORTF3, TQF80_PORTF4, TQF80_PORTF5, TQF80_PORTF6, TQF80_PORTH4, TQF80_PORTH5, TQF80_PORTH6, TQF80_PORTH7);
        }

	}
}
