/*
 * Describes the 44-pin TQFP package, with pin numbers fixed as constants instead of read from an
 * XML footprint. The constructor sets the pin count, and the properties name the footprint, a
 * ready-made SVG file and a signature suffix. wirePins builds the port A–E and ADC voltage arrays
 * from those constants through picMod.MapPort.
 */
using System.Linq;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    class packageTQFP44 : DevicePackage
    {
        /// <summary>
        /// Physical pin numbers of this package for each port bit; the port arrays below list them
        /// in bit order, so PORTCPins[7] resolves pin 1.
        /// </summary>
        public const short PIC_16F877_SMD_PORTA0 = 19;
        public const short PIC_16F877_SMD_PORTA1 = 20;
        public const short PIC_16F877_SMD_PORTA2 = 21;
        public const short PIC_16F877_SMD_PORTA3 = 22;
        public const short PIC_16F877_SMD_PORTA4 = 23;
        public const short PIC_16F877_SMD_PORTA5 = 24;

        public const short PIC_16F877_SMD_PORTB0 = 8;
        public const short PIC_16F877_SMD_PORTB1 = 9;
        public const short PIC_16F877_SMD_PORTB2 = 10;
        public const short PIC_16F877_SMD_PORTB3 = 11;
        public const short PIC_16F877_SMD_PORTB4 = 14;
        public const short PIC_16F877_SMD_PORTB5 = 15;
        public const short PIC_16F877_SMD_PORTB6 = 16;
        public const short PIC_16F877_SMD_PORTB7 = 17;

        public const short PIC_16F877_SMD_PORTC0 = 32;
        public const short PIC_16F877_SMD_PORTC1 = 35;
        public const short PIC_16F877_SMD_PORTC2 = 36;
        public const short PIC_16F877_SMD_PORTC3 = 37;
        public const short PIC_16F877_SMD_PORTC4 = 42;
        public const short PIC_16F877_SMD_PORTC5 = 43;
        public const short PIC_16F877_SMD_PORTC6 = 44;
        public const short PIC_16F877_SMD_PORTC7 = 1;

        public const short PIC_16F877_SMD_PORTD0 = 38;
        public const short PIC_16F877_SMD_PORTD1 = 39;
        public const short PIC_16F877_SMD_PORTD2 = 40;
        public const short PIC_16F877_SMD_PORTD3 = 41;
        public const short PIC_16F877_SMD_PORTD4 = 2;
        public const short PIC_16F877_SMD_PORTD5 = 3;
        public const short PIC_16F877_SMD_PORTD6 = 4;
        public const short PIC_16F877_SMD_PORTD7 = 5;

        public const short PIC_16F877_SMD_PORTE0 = 25;
        public const short PIC_16F877_SMD_PORTE1 = 26;
        public const short PIC_16F877_SMD_PORTE2 = 27;

        /// <summary>
        /// Reset pin number; the wiring in this class does not use it.
        /// </summary>
        public const short PIC_16F877_SMD_MASTER_RESET = 18;


  




 

        /// <summary>
        /// Uses the parameterless base constructor, so no footprint XML is loaded and
        /// DefaultPinNames stays null.
        /// </summary>
        public packageTQFP44()
        {
            myPinCount = 44;
        }

        public override string FootprintName { get { return "TQFP44"; } }

        /// <summary>
        /// Not an .xml name, so getFootprintSVG reads this file from the SVG folder instead of
        /// generating one.
        /// </summary>
        public override string SVGFileName { get { return "PIC-TQFP-44.svg"; } }

        public override string Signature { get { return "-IL"; } }

        /// <summary>
        /// Replaces the base wiring entirely: populatePinMap is not run, and PORTF–J and RPPins are
        /// not assigned by this call, so MappedPins and those port properties keep whatever they
        /// held before.
        /// </summary>
        public override void wirePins(IopenBELNONORInterface parent, IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors WiringErrors)
        {
            this.parent = parent;
            this.portInterface = portInterface;

            // get the pin connections from the portInterface and store them in Port and RP pin arrays

            PORTAPins = picMod.MapPort(portInterface, new object[] { PIC_16F877_SMD_PORTA0, PIC_16F877_SMD_PORTA1, PIC_16F877_SMD_PORTA2, PIC_16F877_SMD_PORTA3, PIC_16F877_SMD_PORTA4, PIC_16F877_SMD_PORTA5 } );

            PORTBPins = picMod.MapPort(portInterface, new object[] {  PIC_16F877_SMD_PORTB0, PIC_16F877_SMD_PORTB1, PIC_16F877_SMD_PORTB2, PIC_16F877_SMD_PORTB3, PIC_16F877_SMD_PORTB4, PIC_16F877_SMD_PORTB5, PIC_16F877_SMD_PORTB6, PIC_16F877_SMD_PORTB7 } );

            PORTCPins = picMod.MapPort(portInterface, new object[] { PIC_16F877_SMD_PORTC0, PIC_16F877_SMD_PORTC1, PIC_16F877_SMD_PORTC2, PIC_16F877_SMD_PORTC3, PIC_16F877_SMD_PORTC4, PIC_16F877_SMD_PORTC5, PIC_16F877_SMD_PORTC6, PIC_16F877_SMD_PORTC7 } ); ;

            PORTDPins = picMod.MapPort(portInterface, new object[] { PIC_16F877_SMD_PORTD0, PIC_16F877_SMD_PORTD1, PIC_16F877_SMD_PORTD2, PIC_16F877_SMD_PORTD3, PIC_16F877_SMD_PORTD4, PIC_16F877_SMD_PORTD5, PIC_16F877_SMD_PORTD6, PIC_16F877_SMD_PORTD7 } ); ;
 
            PORTEPins = picMod.MapPort(portInterface, new object[] { PIC_16F877_SMD_PORTE0, PIC_16F877_SMD_PORTE1, PIC_16F877_SMD_PORTE2 } ); ;

            // The ADC index is the position in this list: ADC[0] is pin 19 (A0), ADC[4] is pin 24
            // (A5, since A4 is skipped), ADC[5] is pin 25 (E0), and ADC[12] is pin 8 (B0).
            ADCPins = picMod.MapPort(portInterface, new object[] { PIC_16F877_SMD_PORTA0,
                                             PIC_16F877_SMD_PORTA1,
                                             PIC_16F877_SMD_PORTA2,
                                             PIC_16F877_SMD_PORTA3,
                                             PIC_16F877_SMD_PORTA5,
                                             PIC_16F877_SMD_PORTE0,
                                             PIC_16F877_SMD_PORTE1,
                                             PIC_16F877_SMD_PORTE2,
                                             PIC_16F877_SMD_PORTB2,
                                             PIC_16F877_SMD_PORTB3,
                                             PIC_16F877_SMD_PORTB1,
                                             PIC_16F877_SMD_PORTB4,
                                             PIC_16F877_SMD_PORTB0 } );
        }
    }
}
