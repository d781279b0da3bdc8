using System;
using garvalin;

namespace ATMega
{
	/// <summary>
	/// The pins of the ATmega328P in its DIP28 package. A pin is numbered by its package pin, so
	/// PB5 is pin 19. Each pin has a logic level and a voltage (0 to 5 V). A level written through
	/// the indexer drives the pin; SetVoltage brings a voltage in from the circuit. Either way a
	/// change of voltage raises PinChanged, and a change of level calls the pin's Change handlers.
	/// </summary>
	public class ATMegaPins
	{
		public enum Pins
		{
			PC6 = 1,
			PD0 = 2,
			PD1 = 3,
			PD2 = 4,
			PD3 = 5,
			PD4 = 6,
			PB6 = 9,
			PB7 = 10,
			PD5 = 11,
			PD6 = 12,
			PD7 = 13,
			PB0 = 14,
			PB1 = 15,
			PB2 = 16,
			PB3 = 17,
			PB4 = 18,
			PB5 = 19,
			PC0 = 23,
			PC1 = 24,
			PC2 = 25,
			PC3 = 26,
			PC4 = 27,
			PC5 = 28
		}

		public const int PIN_COUNT = 28;
		public const double VCC = 5.0;

		public delegate void Change(PowerLevel from, PowerLevel to);

		public event EventHandler<PinChangedEventArgs> PinChanged;

		private PowerLevel[] levels = new PowerLevel[PIN_COUNT + 1];
		private double[] voltages = new double[PIN_COUNT + 1];
		private Change[] handlers = new Change[PIN_COUNT + 1];

		public void AddHandler(Pins pin, Change handler)
		{
			handlers[(int)pin] += handler;
		}

		/// <summary>
		/// The logic level of a pin; setting it drives the pin at 0 V or VCC.
		/// </summary>
		public PowerLevel this[Pins pin]
		{
			get { return levels[(int)pin]; }
			set { Apply((int)pin, value == PowerLevel.HIGH ? VCC : 0.0, value); }
		}

		public double GetVoltage(Pins pin)
		{
			return voltages[(int)pin];
		}

		/// <summary>
		/// A voltage from outside on package pin 'pin'. Above half of VCC it reads as HIGH.
		/// </summary>
		public void SetVoltage(int pin, double volts)
		{
			Apply(pin, volts, volts > VCC / 2 ? PowerLevel.HIGH : PowerLevel.LOW);
		}

		private void Apply(int pin, double volts, PowerLevel level)
		{
			PowerLevel before = levels[pin];
			bool voltageChanged = voltages[pin] != volts;
			levels[pin] = level;
			voltages[pin] = volts;
			if (voltageChanged && PinChanged != null)
				PinChanged(this, new PinChangedEventArgs(pin, volts));
			if (before != level && handlers[pin] != null)
				handlers[pin](before, level);
		}
	}

	/// <summary>
	/// PinIndex is the package pin number; Voltage is in volts.
	/// </summary>
	public class PinChangedEventArgs : EventArgs
	{
		public int PinIndex { get; private set; }
		public double Voltage { get; private set; }

		public PinChangedEventArgs(int PinIndex, double Voltage)
		{
			this.PinIndex = PinIndex;
			this.Voltage = Voltage;
		}
	}
}
