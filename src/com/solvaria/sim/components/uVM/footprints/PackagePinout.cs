/*
 * Shared base for the board footprints, adding port and pin lookups to DevicePackage. A pin map
 * string is read as pairs of a port letter and a bit digit. getPort and getPin turn each pair into
 * numbers, and getPortPin(port, pin) turns them into a package pin. A separate id scheme (eight
 * ids per port) maps through getPortPin(int) onto public per-bit fields that hold package pin
 * numbers. The same fields index pinPort in intialisePinNames, so they should be set before that
 * method runs. Pin counts and analog pins come from the base members PinCount and AnalogPins.
 */
using System;
using System.Runtime.InteropServices;

using com.solvaria.sim.components;
using com.solvaria.openBELNONOR.svg;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public abstract class PackagePinout : DevicePackage
    {
        /// <summary>
        /// Port indexes, matching what getPort returns for the letters 'A' to 'J'.
        /// </summary>
        public const int PORTA = 0;
        public const int PORTB = 1;
        public const int PORTC = 2;
        public const int PORTD = 3;
        public const int PORTE = 4;
        public const int PORTF = 5;
        public const int PORTG = 6;
        public const int PORTH = 7;
        public const int PORTI = 8;
        public const int PORTJ = 9;

        /// <summary>
        /// Package pin number for each port bit, read by getPortPin(int) and used as pinPort
        /// indexes. They all start at 0, so with the defaults every id maps to 0 and
        /// intialisePinNames writes every name to pinPort[0].
        /// </summary>
        public int PORTA0 = 0;
        public int PORTA1 = 0;
        public int PORTA2 = 0;
        public int PORTA3 = 0;
        public int PORTA4 = 0;
        public int PORTA5 = 0;
        public int PORTA6 = 0;
        public int PORTA7 = 0;

        public int PORTB0 = 0;
        public int PORTB1 = 0;
        public int PORTB2 = 0;
        public int PORTB3 = 0;
        public int PORTB4 = 0;
        public int PORTB5 = 0;
        public int PORTB6 = 0;
        public int PORTB7 = 0;

        public int PORTC0 = 0;
        public int PORTC1 = 0;
        public int PORTC2 = 0;
        public int PORTC3 = 0;
        public int PORTC4 = 0;
        public int PORTC5 = 0;
        public int PORTC6 = 0;
        public int PORTC7 = 0;

        public int PORTD0 = 0;
        public int PORTD1 = 0;
        public int PORTD2 = 0;
        public int PORTD3 = 0;
        public int PORTD4 = 0;
        public int PORTD5 = 0;
        public int PORTD6 = 0;
        public int PORTD7 = 0;

        public int PORTE0 = 0;
        public int PORTE1 = 0;
        public int PORTE2 = 0;
        public int PORTE3 = 0;
        public int PORTE4 = 0;
        public int PORTE5 = 0;
        public int PORTE6 = 0;
        public int PORTE7 = 0;

        public int PORTF0 = 0;
        public int PORTF1 = 0;
        public int PORTF2 = 0;
        public int PORTF3 = 0;
        public int PORTF4 = 0;
        public int PORTF5 = 0;
        public int PORTF6 = 0;
        public int PORTF7 = 0;

        public int PORTG0 = 0;
        public int PORTG1 = 0;
        public int PORTG2 = 0;
        public int PORTG3 = 0;
        public int PORTG4 = 0;
        public int PORTG5 = 0;
        public int PORTG6 = 0;
        public int PORTG7 = 0;

        public int PORTH0 = 0;
        public int PORTH1 = 0;
        public int PORTH2 = 0;
        public int PORTH3 = 0;
        public int PORTH4 = 0;
        public int PORTH5 = 0;
        public int PORTH6 = 0;
        public int PORTH7 = 0;

        /// <summary>
        /// There is no PORTI block: ids 64 to 71 map straight to the J fields, even though
        /// getPort('I') returns 8.
        /// </summary>
        public int PORTJ0 = 0;
        public int PORTJ1 = 0;
        public int PORTJ2 = 0;
        public int PORTJ3 = 0;
        public int PORTJ4 = 0;
        public int PORTJ5 = 0;
        public int PORTJ6 = 0;
        public int PORTJ7 = 0;
        /// <summary>
        /// pinPort index of the reset pin. intialisePinNames names it first, so any port bit that
        /// shares its index overwrites "MR".
        /// </summary>
        public int MASTER_RESET = 0;

        /// <summary>
        /// Pin number to port-bit name, filled by intialisePinNames. Every field value used as an
        /// index must lie in 0..99, or that method throws IndexOutOfRangeException.
        /// </summary>
        protected internal string[] pinPort = new string[100];

        /// <summary>
        /// Passes the pin definition XML and SVG definition names to DevicePackage. Nothing here
        /// calls intialisePinNames.
        /// </summary>
        public PackagePinout(IVBBApp appInfo, String xmlPinDef, String xmlSvgDef)
            : base(appInfo, xmlPinDef, xmlSvgDef)
        {
		}

        /// <summary>
        /// Always reports a single port.
        /// </summary>
        public int Ports
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Returns the whole PinCount for any port argument, matching the single port that Ports
        /// reports.
        /// </summary>
        public int PortSize(int port)
        {
            return PinCount;
        }

        /// <summary>
        /// Identity mapping, so CCP(5) is 5. Subclasses may override it.
        /// </summary>
        public virtual int CCP(int n)
        {
            return n;
        }

        /// <summary>
        /// Same value as PortSize for the one port.
        /// </summary>
        public virtual int CCPCount()
        {
            return PinCount;
        }

        /// <summary>
        /// Reads pinMap two characters at a time: a port letter, then a bit digit. For example,
        /// "B3C5" gives getPortPin(1,3)=4 and getPortPin(2,5)=6, so the result is {4,6}. An odd
        /// trailing character is dropped by the integer division. An empty string gives an empty
        /// array, and a null string throws NullReferenceException.
        /// </summary>
        public virtual int[] getPinMap(string pinMap)
        {
            int[] pp = new int[pinMap.Length / 2];
            for (int i = 0; i < pp.Length; i++)
            {
                pp[i] = getPortPin(getPort(pinMap[2 * i]), getPin(pinMap[(2 * i) + 1]));
            }

            return pp;
        }

        /// <summary>
        /// Indexes the base's AnalogPins with channel, with no range check of its own.
        /// </summary>
        public virtual int getADCChannelPin(int channel)
        {
            return AnalogPins[channel];
        }

        /// <summary>
        /// Only '0' to '7' are accepted as bit numbers. '8', '9' and letters give -1.
        /// </summary>
        public virtual int getPin(char pin)
        {
            switch (pin)
            {
                case '0':
                    return 0;
                case '1':
                    return 1;
                case '2':
                    return 2;
                case '3':
                    return 3;
                case '4':
                    return 4;
                case '5':
                    return 5;
                case '6':
                    return 6;
                case '7':
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Upper-case 'A' to 'J' map to 0 to 9. Lower case and other characters give -1.
        /// </summary>
        public virtual int getPort(char port)
        {
            switch (port)
            {
                case 'A':
                    return 0;
                case 'B':
                    return 1;
                case 'C':
                    return 2;
                case 'D':
                    return 3;
                case 'E':
                    return 4;
                case 'F':
                    return 5;
                case 'G':
                    return 6;
                case 'H':
                    return 7;
                case 'I':
                    return 8;
                case 'J':
                    return 9;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns the empty string for every pin.
        /// </summary>
        public virtual string getPinPort(int pin)
        {
            return "";
        }

        /// <summary>
        /// Ids come in blocks of eight per port: id / 8 picks A..H and then J, and id % 8 picks the
        /// bit. For example, 13 is block 1, bit 5, so PORTB5 is returned, and 64 gives PORTJ0.
        /// </summary>
        public virtual int getPortPin(int portPinId)
        {
            switch (portPinId)
            {
                case 0:
                    return PORTA0;
                case 1:
                    return PORTA1;
                case 2:
                    return PORTA2;
                case 3:
                    return PORTA3;
                case 4:
                    return PORTA4;
                case 5:
                    return PORTA5;
                case 6:
                    return PORTA6;
                case 7:
                    return PORTA7;

                case 8:
                    return PORTB0;
                case 9:
                    return PORTB1;
                case 10:
                    return PORTB2;
                case 11:
                    return PORTB3;
                case 12:
                    return PORTB4;
                case 13:
                    return PORTB5;
                case 14:
                    return PORTB6;
                case 15:
                    return PORTB7;

                case 16:
                    return PORTC0;
                case 17:
                    return PORTC1;
                case 18:
                    return PORTC2;
                case 19:
                    return PORTC3;
                case 20:
                    return PORTC4;
                case 21:
                    return PORTC5;
                case 22:
                    return PORTC6;
                case 23:
                    return PORTC7;

                case 24:
                    return PORTD0;
                case 25:
                    return PORTD1;
                case 26:
                    return PORTD2;
                case 27:
                    return PORTD3;
                case 28:
                    return PORTD4;
                case 29:
                    return PORTD5;
                case 30:
                    return PORTD6;
                case 31:
                    return PORTD7;

                case 32:
                    return PORTE0;
                case 33:
                    return PORTE1;
                case 34:
                    return PORTE2;
                case 35:
                    return PORTE3;
                case 36:
                    return PORTE4;
                case 37:
                    return PORTE5;
                case 38:
                    return PORTE6;
                case 39:
                    return PORTE7;

                case 40:
                    return PORTF0;
                case 41:
                    return PORTF1;
                case 42:
                    return PORTF2;
                case 43:
                    return PORTF3;
                case 44:
                    return PORTF4;
                case 45:
                    return PORTF5;
                case 46:
                    return PORTF6;
                case 47:
                    return PORTF7;

                case 48:
                    return PORTG0;
                case 49:
                    return PORTG1;
                case 50:
                    return PORTG2;
                case 51:
                    return PORTG3;
                case 52:
                    return PORTG4;
                case 53:
                    return PORTG5;
                case 54:
                    return PORTG6;
                case 55:
                    return PORTG7;

                case 56:
                    return PORTH0;
                case 57:
                    return PORTH1;
                case 58:
                    return PORTH2;
                case 59:
                    return PORTH3;
                case 60:
                    return PORTH4;
                case 61:
                    return PORTH5;
                case 62:
                    return PORTH6;
                case 63:
                    return PORTH7;

                case 64:
                    return PORTJ0;
                case 65:
                    return PORTJ1;
                case 66:
                    return PORTJ2;
                case 67:
                    return PORTJ3;
                case 68:
                    return PORTJ4;
                case 69:
                    return PORTJ5;
                case 70:
                    return PORTJ6;
                case 71:
                    return PORTJ7;

                // Ids outside 0..71 return 0, the same value as an unset field.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The result depends only on pin. getPortPin(2,5) is 6, and an unmatched pin character (-1
        /// from getPin) gives 0.
        /// </summary>
        public virtual int getPortPin(int port, int pin)
        {
            return pin + 1;
        }

        /// <summary>
        /// Writes "MR" and then each port-bit name at the index held by its field. Later writes
        /// replace earlier ones at a shared index, so with all fields left at 0, pinPort[0] ends up
        /// as "J7".
        /// </summary>
        protected internal virtual void intialisePinNames()
        {
            pinPort[MASTER_RESET] = "MR";

            pinPort[PORTA0] = "A0";
            pinPort[PORTA1] = "A1";
            pinPort[PORTA2] = "A2";
            pinPort[PORTA3] = "A3";
            pinPort[PORTA4] = "A4";
            pinPort[PORTA5] = "A5";
            pinPort[PORTA6] = "A6";
            pinPort[PORTA7] = "A7";

            pinPort[PORTB0] = "B0";
            pinPort[PORTB1] = "B1";
            pinPort[PORTB2] = "B2";
            pinPort[PORTB3] = "B3";
            pinPort[PORTB4] = "B4";
            pinPort[PORTB5] = "B5";
            pinPort[PORTB6] = "B6";
            pinPort[PORTB7] = "B7";

            pinPort[PORTC0] = "C0";
            pinPort[PORTC1] = "C1";
            pinPort[PORTC2] = "C2";
            pinPort[PORTC3] = "C3";
            pinPort[PORTC4] = "C4";
            pinPort[PORTC5] = "C5";
            pinPort[PORTC6] = "C6";
            pinPort[PORTC7] = "C7";

            pinPort[PORTD0] = "D0";
            pinPort[PORTD1] = "D1";
            pinPort[PORTD2] = "D2";
            pinPort[PORTD3] = "D3";
            pinPort[PORTD4] = "D4";
            pinPort[PORTD5] = "D5";
            pinPort[PORTD6] = "D6";
            pinPort[PORTD7] = "D7";

            pinPort[PORTE0] = "E0";
            pinPort[PORTE1] = "E1";
            pinPort[PORTE2] = "E2";
            pinPort[PORTE3] = "E3";
            pinPort[PORTE4] = "E4";
            pinPort[PORTE5] = "E5";
            pinPort[PORTE6] = "E6";
            pinPort[PORTE7] = "E7";

            pinPort[PORTF0] = "F0";
            pinPort[PORTF1] = "F1";
            pinPort[PORTF2] = "F2";
            pinPort[PORTF3] = "F3";
            pinPort[PORTF4] = "F4";
            pinPort[PORTF5] = "F5";
            pinPort[PORTF6] = "F6";
            pinPort[PORTF7] = "F7";

            pinPort[PORTG0] = "G0";
            pinPort[PORTG1] = "G1";
            pinPort[PORTG2] = "G2";
            pinPort[PORTG3] = "G3";
            pinPort[PORTG4] = "G4";
            pinPort[PORTG5] = "G5";
            pinPort[PORTG6] = "G6";
            pinPort[PORTG7] = "G7";

            pinPort[PORTH0] = "H0";
            pinPort[PORTH1] = "H1";
            pinPort[PORTH2] = "H2";
            pinPort[PORTH3] = "H3";
            pinPort[PORTH4] = "H4";
            pinPort[PORTH5] = "H5";
            pinPort[PORTH6] = "H6";
            pinPort[PORTH7] = "H7";

            pinPort[PORTJ0] = "J0";
            pinPort[PORTJ1] = "J1";
            pinPort[PORTJ2] = "J2";
            pinPort[PORTJ3] = "J3";
            pinPort[PORTJ4] = "J4";
            pinPort[PORTJ5] = "J5";
            pinPort[PORTJ6] = "J6";
            pinPort[PORTJ7] = "J7";
        }
    }
}
