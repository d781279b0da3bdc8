using System;
using garvalin;

namespace ATMega
{
	/// <summary>
	/// The digital I/O ports B, C and D. Each has PINx (pin levels; writing 1 toggles PORTx),
	/// DDRx (1 = output) and PORTx (output level, or pull-up on an input) at data addresses
	/// 0x23-0x25, 0x26-0x28 and 0x29-0x2B. An output bit drives its pin through ATMegaPins.
	/// </summary>
	public class IOPorts : AVRDevice
	{
		public enum Port
		{
			B = 0,
			C = 1,
			D = 2
		}

		public enum Direction
		{
			INPUT,
			OUTPUT
		}

		public event EventHandler<DirectionChangedEventArgs> DirectionChanged;

		private static readonly ATMegaPins.Pins[][] PortPins = {
			new ATMegaPins.Pins[] { ATMegaPins.Pins.PB0, ATMegaPins.Pins.PB1, ATMegaPins.Pins.PB2, ATMegaPins.Pins.PB3, ATMegaPins.Pins.PB4, ATMegaPins.Pins.PB5, ATMegaPins.Pins.PB6, ATMegaPins.Pins.PB7 },
			new ATMegaPins.Pins[] { ATMegaPins.Pins.PC0, ATMegaPins.Pins.PC1, ATMegaPins.Pins.PC2, ATMegaPins.Pins.PC3, ATMegaPins.Pins.PC4, ATMegaPins.Pins.PC5, ATMegaPins.Pins.PC6 },
			new ATMegaPins.Pins[] { ATMegaPins.Pins.PD0, ATMegaPins.Pins.PD1, ATMegaPins.Pins.PD2, ATMegaPins.Pins.PD3, ATMegaPins.Pins.PD4, ATMegaPins.Pins.PD5, ATMegaPins.Pins.PD6, ATMegaPins.Pins.PD7 }
		};

		// Port C has seven pins only.
		private static readonly byte[] PortMask = { 0xFF, 0x7F, 0xFF };

		private byte[] DDR = new byte[3];
		private byte[] PORT = new byte[3];
		private ATMegaPins pins;

		public IOPorts(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource, ATMegaPins pins)
		{
			this.deviceManager = deviceManager;
			this.pins = pins;
			for (int p = 0; p < 3; p++)
				makePort(file, (Port)p, 0x23 + 3 * p);
		}

		private void makePort(RegisterFile file, Port port, int PINaddress)
		{
			byte mask = PortMask[(int)port];
			file.getRegister(PINaddress).makeReadWriteRegister(() => ReadPIN(port), mask, (content) => WritePIN(port, content), mask);
			file.getRegister(PINaddress + 1).makeReadWriteRegister(() => DDR[(int)port], mask, (content) => WriteDDR(port, content), mask);
			file.getRegister(PINaddress + 2).makeReadWriteRegister(() => PORT[(int)port], mask, (content) => WritePORT(port, content), mask);
		}

		public Direction GetDirection(Port port, int index)
		{
			return BitField.Get(DDR[(int)port], index) ? Direction.OUTPUT : Direction.INPUT;
		}

		private byte ReadPIN(Port port)
		{
			byte value = 0;
			ATMegaPins.Pins[] portPins = PortPins[(int)port];
			for (int i = 0; i < portPins.Length; i++)
				if (pins[portPins[i]] == PowerLevel.HIGH)
					value |= (byte)(1 << i);
			return value;
		}

		/// <summary>
		/// Writing a one to a PINx bit toggles the PORTx bit.
		/// </summary>
		private void WritePIN(Port port, byte content)
		{
			WritePORT(port, (byte)(PORT[(int)port] ^ content));
		}

		private void WritePORT(Port port, byte content)
		{
			PORT[(int)port] = content;
			ATMegaPins.Pins[] portPins = PortPins[(int)port];
			for (int i = 0; i < portPins.Length; i++)
				if (BitField.Get(DDR[(int)port], i))
					pins[portPins[i]] = BitField.Get(content, i) ? PowerLevel.HIGH : PowerLevel.LOW;
		}

		/// <summary>
		/// A bit that turns into an output first drives its PORTx level, then DirectionChanged is
		/// raised, so a listener sees the level the pin now has.
		/// </summary>
		private void WriteDDR(Port port, byte content)
		{
			byte old = DDR[(int)port];
			DDR[(int)port] = content;
			ATMegaPins.Pins[] portPins = PortPins[(int)port];
			for (int i = 0; i < portPins.Length; i++)
			{
				bool output = BitField.Get(content, i);
				if (output == BitField.Get(old, i))
					continue;
				if (output)
					pins[portPins[i]] = BitField.Get(PORT[(int)port], i) ? PowerLevel.HIGH : PowerLevel.LOW;
				if (DirectionChanged != null)
					DirectionChanged(this, new DirectionChangedEventArgs(port, i, output ? Direction.OUTPUT : Direction.INPUT));
			}
		}

		/// <summary>
		/// All pins become inputs without pull-ups.
		/// </summary>
		public override void Reset()
		{
			for (int p = 0; p < 3; p++)
			{
				WriteDDR((Port)p, 0);
				PORT[p] = 0;
			}
		}
	}
}
