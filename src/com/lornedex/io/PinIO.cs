namespace com.lornedex.io
{
	/// <summary> An encapsulated way of representing the PIC16 pins, in contrast to
	/// the portIO class.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class PinIO
	{
		
		/// <summary>
		/// A packed pin id is port * 8 + pin, so the low 3 bits hold the pin (0-7) and the higher
		/// bits hold the port.
		/// </summary>
		public const int PORT_SHIFT = 3;
		public const int PIN_MASK = 7;
		
		public const byte PINA0 = 0;
		
		public const byte PINA1 = 1;
		
		public const byte PINA2 = 2;
		
		public const byte PINA3 = 3;
		
		public const byte PINA4 = 4;
		
		public const byte PINA5 = 5;
		
		public const byte PINA6 = 6;
		
		public const byte PINA7 = 7;
		
		
		public const byte PINB0 = 8;
		
		public const byte PINB1 = 9;
		
		public const byte PINB2 = 10;
		
		public const byte PINB3 = 11;
		
		public const byte PINB4 = 12;
		
		public const byte PINB5 = 13;
		
		public const byte PINB6 = 14;
		
		public const byte PINB7 = 15;
		
		
		public const byte PINC0 = 16;
		
		public const byte PINC1 = 17;
		
		public const byte PINC2 = 18;
		
		public const byte PINC3 = 19;
		
		public const byte PINC4 = 20;
		
		public const byte PINC5 = 21;
		
		public const byte PINC6 = 22;
		
		public const byte PINC7 = 23;
		
		
		public const byte PIND0 = 24;
		
		public const byte PIND1 = 25;
		
		public const byte PIND2 = 26;
		
		public const byte PIND3 = 27;
		
		public const byte PIND4 = 28;
		
		public const byte PIND5 = 29;
		
		public const byte PIND6 = 30;
		
		public const byte PIND7 = 31;
		
		
		public const byte PINE0 = 32;
		
		public const byte PINE1 = 33;
		
		public const byte PINE2 = 34;
		
		public const byte PINE3 = 35;
		
		public const byte PINE4 = 36;
		
		public const byte PINE5 = 37;
		
		public const byte PINE6 = 38;
		
		public const byte PINE7 = 39;
		
		
		public const byte PINF0 = 40;
		
		public const byte PINF1 = 41;
		
		public const byte PINF2 = 42;
		
		public const byte PINF3 = 43;
		
		public const byte PINF4 = 44;
		
		public const byte PINF5 = 45;
		
		public const byte PINF6 = 46;
		
		public const byte PINF7 = 47;
		
		
		public const byte PING0 = 48;
		
		public const byte PING1 = 49;
		
		public const byte PING2 = 50;
		
		public const byte PING3 = 51;
		
		public const byte PING4 = 52;
		
		public const byte PING5 = 53;
		
		public const byte PING6 = 54;
		
		public const byte PING7 = 55;
		
		
		public const byte PINH0 = 56;
		
		public const byte PINH1 = 57;
		
		public const byte PINH2 = 58;
		
		public const byte PINH3 = 59;
		
		public const byte PINH4 = 60;
		
		public const byte PINH5 = 61;
		
		public const byte PINH6 = 62;
		
		public const byte PINH7 = 63;
		
		
		/// <summary>
		/// These continue straight after port H at 64, which is port 8 under this packing. That
		/// matches PortIO.PORTJ = 8, not IPortIO.PORTJ = 9.
		/// </summary>
		public const byte PINJ0 = 64;
		
		public const byte PINJ1 = 65;
		
		public const byte PINJ2 = 66;
		
		public const byte PINJ3 = 67;
		
		public const byte PINJ4 = 68;
		
		public const byte PINJ5 = 69;
		
		public const byte PINJ6 = 70;
		
		public const byte PINJ7 = 71;

		/// <summary>
		/// The packed value is split and forwarded to PortIO, whose static port must already be set
		/// or the call throws. The lock on typeof(PinIO) only serialises the PinIO setters, not
		/// direct calls to PortIO.
		/// </summary>
		public static sbyte OutputPinHigh
		{
			set
			{
				lock (typeof (PinIO))
				{
					PortIO.setOutputPinHigh(decodePin(value), decodePort(value));
				}
			}
		
		}
		public static sbyte OutputPinLow
		{
			set
			{
				lock (typeof (PinIO))
				{
					PortIO.setOutputPinLow(decodePin(value), decodePort(value));
				}
			}
		
		}
		public static sbyte PinAsInput
		{
			set
			{
				lock (typeof (PinIO))
				{
					PortIO.setPinAsInput(decodePin(value), decodePort(value));
				}
			}
		
		}
		public static sbyte PinAsOutput
		{
			set
			{
				lock (typeof (PinIO))
				{
					PortIO.setPinAsOutput(decodePin(value), decodePort(value));
				}
			}
		
		}
		
		
		
		
		/// <summary> Encodes a port and pin value to a Pin data
		/// 
		/// </summary>
		/// <param name="port">: the port to yield a pin for
		/// </param>
		/// <param name="pin">: the pin value
		/// 
		/// </param>
		/// <returns> the encoded pin data for the port asked for.
		/// </returns>
		public static int encodePin(int port, int pin)
		{
			// Example: port 2, pin 5 gives (2 << 3) + 5 = 21, which is PINC5. A pin outside 0-7
			// would spill into the port bits.
			return (port << PORT_SHIFT) + pin;
		}
		
		/// <summary> Decodes a port from portPin
		/// 
		/// </summary>
		/// <param name="portPin">: encoded port/pin representation
		/// 
		/// </param>
		/// <returns> the decoded port from the above.
		/// 
		/// </returns>
		public static int decodePort(int portPin)
		{
			// Example: 21 >> 3 = 2.
			return portPin >> PORT_SHIFT;
		}
		
		/// <summary> Decode the pin from the portPin
		/// 
		/// </summary>
		/// <param name="portPin">: encoded port/pin representaiton
		/// 
		/// </param>
		/// <returns> the decoded pin from the portPin
		/// 
		/// </returns>
		public static int decodePin(int portPin)
		{
			// Example: 21 & 7 = 5.
			return portPin & PIN_MASK;
		}
	}
}
