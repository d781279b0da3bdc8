using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using BELNONOR.Core.CDK;
using com.solvaria.interfaces;
using com.solvaria.sim;

namespace BELNONOR.Core
{
	/// <summary>
	/// Joins the breadboard's Arduino pins to a Firmata peer on a serial port. As host the
	/// breadboard drives a real Firmata board; as client (FirmataClient) the breadboard is the
	/// board that a Firmata host program drives. Each wired pin is a RemotePinImpl on the Uno pin
	/// map; pin changes go out as Firmata messages, and messages that come in set the pins.
	/// </summary>
	public class FirmataHost : OpenBELNONORComponent, IWireRemote
	{
		// Firmata message types
		public const byte DIGITAL_MESSAGE = 0x90;
		public const byte ANALOG_MESSAGE = 0xE0;
		public const byte REPORT_ANALOG = 0xC0;
		public const byte REPORT_DIGITAL = 0xD0;
		public const byte SET_PIN_MODE = 0xF4;
		public const byte REPORT_VERSION = 0xF9;

		// Process types RemotePinImpl attaches (see its registerSources)
		private const byte PROCESS_DIGITAL = 1;
		private const byte PROCESS_ANALOG = 2;
		private const byte PROCESS_ANALOG_SCALED = 4;

		private const int PINCOUNT_ = 20;

		private readonly bool host_;
		private readonly BoardDef board_ = new ArduinoUNOBoard();
		private IVBBApp BELNONORApp;
		private IopenBELNONORProperty ptyPort;
		private IopenBELNONORProperty ptyBaud;
		private com.solvaria.sim.components.uVM.footprints.ArduinoUNOEmPackage _package;

		private RemotePinImpl[] myRemotePins = new RemotePinImpl[PINCOUNT_];
		private List<RemotePin> myPins = new List<RemotePin>();
		private List<IWireRemotePin> myPWMPins = new List<IWireRemotePin>();
		private Dictionary<byte, IWireRemotePin> myProcesses = new Dictionary<byte, IWireRemotePin>();
		private byte nextProcessId = 1;
		private int[] portOut = new int[3];

		private System.IO.Ports.SerialPort port_;
		private ConcurrentQueue<byte> received_ = new ConcurrentQueue<byte>();
		private List<byte> message_ = new List<byte>();

		public FirmataHost(IVBBApp BELNONORApp) : this(BELNONORApp, true)
		{
		}

		public FirmataHost(IVBBApp BELNONORApp, bool host) : base(BELNONORApp)
		{
			this.BELNONORApp = BELNONORApp;
			host_ = host;
		}

		public override void initialise()
		{
			ptyPort = this.Properties.createProperty("Port");
			ptyPort.Description = "The COMM Port";
			refreshCOMPortList();
			this.Properties.add(ptyPort);

			ptyBaud = this.Properties.createProperty("Baud");
			ptyBaud.Description = "The Baud Rate";
			ptyBaud.Options.AddItem("57600");
			ptyBaud.Options.AddItem("115200");
			ptyBaud.Value = "57600";
			this.Properties.add(ptyBaud);
		}

		public override void propertyChanged()
		{
			if (ptyPort.Value == "<refresh list>")
			{
				refreshCOMPortList();
				ptyPort.Value = "";
			}
		}

		private void refreshCOMPortList()
		{
			ptyPort.Options.clear();
			foreach (string anItem in System.IO.Ports.SerialPort.GetPortNames())
			{
				ptyPort.Options.AddItem(anItem);
			}
			ptyPort.Options.AddItem("<refresh list>");
		}

		public override void initSVGRenderer()
		{
			IopenVBBSVG aSVG = SVG;
			IopenBELNONORXmlNode myPinout = aSVG.createGroup();
			string strImage = PlatformToolkit.GetImage64Resource("FIRMATA-ICON.png");
			myPinout.AppendChild(aSVG.createImage(strImage, 0f, 0f, 48f, 48f));
			aSVG.SetActiveGraphic(myPinout);

			_package = new com.solvaria.sim.components.uVM.footprints.ArduinoUNOEmPackage(_solutionInfo);
			_package.Load();
		}

		public override int PinCount
		{
			get { return PINCOUNT_; }
		}

		/// <summary>
		/// A null port interface disconnects. Otherwise each Arduino pin that is wired gets a
		/// remote pin, and the serial port opens.
		/// </summary>
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			if (portInterface == null)
			{
				closePort();
				return;
			}
			if (errors.IsStaticAnalysis) { return; }

			openPort();
			myPins.Clear();
			for (int i = 0; i < PINCOUNT_; i++)
			{
				int j = (_package != null) ? _package.MapArduinoPin(i) : i;
				IOpenBELNONORVoltage p = portInterface.getPin(j);
				if (p != null)
				{
					myRemotePins[i] = new RemotePinImpl(this, i, i, p, board_, host_);
					myPins.Add(myRemotePins[i]);
				}
			}
		}

		private void openPort()
		{
			closePort();
			if (ptyPort == null || String.IsNullOrEmpty(ptyPort.Value))
				return;
			try
			{
				port_ = new System.IO.Ports.SerialPort(ptyPort.Value, Convert.ToInt32(ptyBaud.Value));
				port_.DataReceived += port_DataReceived;
				port_.Open();
				if (host_)
				{
					// Ask the board for its version; it reports digital ports as they change.
					send(new byte[] { REPORT_VERSION });
					for (byte portNo = 0; portNo < 3; portNo++)
						send(new byte[] { (byte)(REPORT_DIGITAL | portNo), 1 });
				}
			}
			catch (Exception ex)
			{
				BELNONORApp.SendToast(new com.solvaria.messages.ConsoleMessage("Firmata: cannot open " + ptyPort.Value + " " + ex.Message, "/Assets/Toasts/Error.png"));
				port_ = null;
			}
		}

		private void closePort()
		{
			if (port_ != null)
			{
				try
				{
					port_.DataReceived -= port_DataReceived;
					port_.Close();
				}
				catch (Exception) { }
				port_ = null;
			}
		}

		private void port_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
		{
			try
			{
				int n = port_.BytesToRead;
				byte[] data = new byte[n];
				n = port_.Read(data, 0, n);
				for (int i = 0; i < n; i++)
					received_.Enqueue(data[i]);
			}
			catch (Exception) { }
		}

		private void send(byte[] message)
		{
			if (port_ == null)
				return;
			try
			{
				port_.Write(message, 0, message.Length);
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Received messages are applied on the simulation thread, then every pin is swept.
		/// </summary>
		public override void sweepPins(double elapsedTime)
		{
			byte b;
			while (received_.TryDequeue(out b))
			{
				receiveByte(b);
			}
			foreach (RemotePin p in myPins)
			{
				p.Sweep(elapsedTime);
			}
		}

		/// <summary>
		/// Command bytes have the top bit set; digital, analog and pin mode messages carry two
		/// data bytes, a version report two as well.
		/// </summary>
		public void receiveByte(byte b)
		{
			if ((b & 0x80) != 0)
			{
				message_.Clear();
			}
			else if (message_.Count == 0)
			{
				return;
			}
			message_.Add(b);
			if (message_.Count == 3)
			{
				byte command = message_[0];
				int value = message_[1] | (message_[2] << 7);
				switch (command & 0xF0)
				{
					case DIGITAL_MESSAGE:
						digitalMessage(command & 0x0F, value);
						break;
					case ANALOG_MESSAGE:
						analogMessage(command & 0x0F, value);
						break;
					default:
						if (command == SET_PIN_MODE && !host_)
						{
							RemotePinImpl pin = pinAt(message_[1]);
							if (pin != null)
								pin.PinMode = message_[2];
						}
						break;
				}
				message_.Clear();
			}
		}

		private RemotePinImpl pinAt(int pin)
		{
			if (pin < 0 || pin >= PINCOUNT_)
				return null;
			return myRemotePins[pin];
		}

		/// <summary>
		/// A port message sets the 8 pins of the port that the peer drives.
		/// </summary>
		private void digitalMessage(int portNo, int mask)
		{
			for (int bit = 0; bit < 8; bit++)
			{
				RemotePinImpl pin = pinAt(portNo * 8 + bit);
				if (pin != null && pin.RegisteredAsSource)
					pin.DigitalWrite = (mask >> bit) & 1;
			}
		}

		/// <summary>
		/// An analog message gives a PWM duty (0 to 255) to a PWM pin, or a 10-bit reading to an
		/// analog pin.
		/// </summary>
		private void analogMessage(int pinNo, int value)
		{
			RemotePinImpl pin = host_ ? pinAt(board_.ANALOG_TO_PIN(pinNo)) : pinAt(pinNo);
			if (pin == null || !pin.RegisteredAsSource)
				return;
			if (!host_ && pin.IsPWMPin)
			{
				pin.PWM.Duty = value;
				pin.Voltage.VoltagePWM = Math.Min(value, 255) / 255.0;
			}
			else
			{
				pin.Voltage.Voltage = Math.Min(value, 1023) / 1023.0;
			}
		}

		#region IWireRemote

		public void processChange(byte processId, params byte[] param)
		{
			IWireRemotePin pin;
			if (!myProcesses.TryGetValue(processId, out pin))
				return;
			if (param.Length == 2)
				AnalogWrite(pin.Pin, param[1]);
			else if (param.Length == 1)
				DigitalWrite(pin.Pin, param[0] == 0 ? 0 : 1);
		}

		/// <summary>
		/// A process stands for a pin the breadboard drives towards the peer; its first value goes
		/// out straight away.
		/// </summary>
		public byte attachProcess(IWireRemotePin pin, byte processType, params byte[] param)
		{
			byte processId = nextProcessId++;
			myProcesses[processId] = pin;
			if (param.Length > 1)
			{
				byte[] values = new byte[param.Length - 1];
				Array.Copy(param, 1, values, 0, values.Length);
				processChange(processId, values);
			}
			return processId;
		}

		public void registerPinAsSampledDigitalPin(int pin, IOpenBELNONORVoltage v)
		{
			send(new byte[] { (byte)(REPORT_DIGITAL | (pin / 8)), 1 });
		}

		public void registerPinAsSampledAnalogPin(int pin, IOpenBELNONORVoltage v)
		{
			send(new byte[] { (byte)(REPORT_ANALOG | board_.PIN_TO_ANALOG(pin)), 1 });
		}

		public IopenBELNONORInterface GetComponent()
		{
			return this;
		}

		public void registerPWMPin(IWireRemotePin pin)
		{
			if (!myPWMPins.Contains(pin))
				myPWMPins.Add(pin);
		}

		public void unregisterPWMPin(IWireRemotePin pin)
		{
			myPWMPins.Remove(pin);
		}

		public void AnalogWriteReport(int pin, int value)
		{
			AnalogWrite(pin, value);
		}

		public void DigitalWriteReport(int pin, int value)
		{
			DigitalWrite(pin, value);
		}

		/// <summary>
		/// Firmata sends a whole port of 8 pins at once, so the port's last state is kept.
		/// </summary>
		public void DigitalWrite(int pin, int value)
		{
			int portNo = pin / 8;
			if (portNo < 0 || portNo >= portOut.Length)
				return;
			if (value != 0)
				portOut[portNo] |= (1 << (pin % 8));
			else
				portOut[portNo] &= ~(1 << (pin % 8));
			send(new byte[] { (byte)(DIGITAL_MESSAGE | portNo), (byte)(portOut[portNo] & 0x7F), (byte)((portOut[portNo] >> 7) & 0x7F) });
		}

		public void AnalogWrite(int pin, int value)
		{
			send(new byte[] { (byte)(ANALOG_MESSAGE | (pin & 0x0F)), (byte)(value & 0x7F), (byte)((value >> 7) & 0x7F) });
		}

		public void PinMode(int pin, int value)
		{
			if (host_)
				send(new byte[] { SET_PIN_MODE, (byte)pin, (byte)value });
		}

		/// <summary>
		/// Standard Firmata has no pulse command.
		/// </summary>
		public void PulseGenerator(int pin, int dutyMicrosSeconds, int pulseWidthMicrosSeconds)
		{
		}

		#endregion

		public override void ripUp()
		{
			base.ripUp();
			closePort();
			myPins.Clear();
			myProcesses.Clear();
			myPWMPins.Clear();
			myRemotePins = new RemotePinImpl[PINCOUNT_];
		}
	}
}
