/*
 * Maps reads and writes of a named register onto board pins. The constructor picks the operation
 * from the register's prefix: TRIS sets pin modes, LAT writes outputs, PORT reads inputs, and any
 * other prefix is unsupported. Setting RegisterBit selects one pin; otherwise Value works on all
 * eight pins of the port named by the register's last letter, with bit i mapped to pin letter+i.
 */
namespace v
{

using BelnonorDUO = solvaria.alriTor.boards.BelnonorDUO;
using System;
using System.Runtime.InteropServices;

	[ComVisible(true)]
	public class TargetIO
	{

		private string _bit;
		private string _register;
		private object _registerValue;
		private int pinNo = -1;

		private BelnonorDUO _alriTor;

		private const int OP_UNSUPPORTED = 0;
		private const int OP_TRIS = 1;
		private const int OP_OUTPUT = 2;
		private const int OP_INPUT = 3;
		private int op;

		private int v = 0;

		public TargetIO(BelnonorDUO alriTor, string register)
		{
			_alriTor = alriTor;
			_register = register;

			if (register.StartsWith("TRIS"))
			{
				op = OP_TRIS;
			}
				else if (register.StartsWith("LAT"))
			{
				op = OP_OUTPUT;
			}
				else if (register.StartsWith("PORT"))
			{
				op = OP_INPUT;
			}

		}

		/// <summary>
		/// Looks up the pin from the last two characters, so "RD3" looks up "D3"; shorter values
		/// leave pinNo at -1 and the whole port is used.
		/// </summary>
		public string RegisterBit
		{
			set
			{
				_bit = value;
				if (_bit.Length >= 2)
				{
					pinNo = _alriTor.LookupPin(_bit.Substring(_bit.Length - 2));
				}
			}
		}

		/// <summary>
		/// Looks up the pins named port+"0" through port+"7"; callers skip entries that come back
		/// as -1.
		/// </summary>
		private int[] lookupPort(string port)
		{
			int[] pins = new int[8];
			for (int i = 0; i < 8; i++)
			{
				pins[i] = _alriTor.LookupPin(port + "" + i);
			}
			return pins;
		}

		public object Value
		{
			get
			{
				if (pinNo != -1)
				{
					switch (op)
					{
						case OP_INPUT:
							return _alriTor.digitalRead(pinNo);
					}
				}
				else
				{
					switch (op)
					{
						case OP_INPUT:
							int value = 0;
							// Shift pins into integer;
							int[] pins = lookupPort("" + _register.Substring(_register.Length - 1));
							// Goes from pin 7 down to pin 0 and shifts left each time, so pin i
							// lands in bit i: only pins 0 and 2 high gives 0b101 = 5, and skipped
							// pins read as 0.
							for (int i = pins.Length - 1; i >= 0; i--)
							{
								int pin = pins[i];
								value = value << 1;
								if (pin != -1)
								{
									if (_alriTor.digitalRead(pin) == 1)
									{
										value = value + 1;
									}
								}
							}

							return value;
					}
				}
				// Every case that is not an input read ends here with null.
				return null;
			}
			set
			{
				// The boxed value must be an int, or the cast throws InvalidCastException.
				this.v = (int)value;
				if (pinNo != -1)
				{
					switch (op)
					{
						case OP_TRIS:
							// A value of 1 gives pin mode 1, and any other value gives mode 0.
							if (this.v == 1)
							{
								_alriTor.pinMode(pinNo, 1);
							}
							else
							{
								_alriTor.pinMode(pinNo, 0);
							}
							break;
						case OP_OUTPUT:
							_alriTor.digitalWrite(pinNo, this.v);
							break;
					}

				}
				else
				{
					int assignValue = this.v;
					switch (op)
					{
						// Set PinModes
						case OP_TRIS:
							int[] pins = lookupPort("" + _register.Substring(_register.Length - 1));
							for (int i = 0; i < pins.Length; i++)
							{
								int pin = pins[i];
								if (pin != -1)
								{
									// TRIS is an integer
									// where least significant bit
									// represents pin D0 in binary.
									if ((assignValue & 1) == 1)
									{
										_alriTor.pinMode(pin, 1);
									}
									else
									{
										_alriTor.pinMode(pin, 0);
									}
								}
								// The shift happens even for skipped pins, so each bit stays tied
								// to its pin number: 0x05 sets mode 1 on pins 0 and 2.
								assignValue = assignValue >> 1;
							}
							break;
						case OP_OUTPUT:
							int[] pins2 = lookupPort("" + _register.Substring(_register.Length - 1));
							for (int i = 0; i < pins2.Length; i++)
							{
								int pin = pins2[i];
								if (pin != -1)
								{
									_alriTor.digitalWrite(pin, (assignValue & 1));
								}
								assignValue = assignValue >> 1;
							}
							break;
					}
				}
				_registerValue = value;
			}
		}
	}

}
