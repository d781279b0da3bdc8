/*
 * Bridges a named HID device to callers that expect a serial connection, with a software
 * bootloader responder on the device side. The explicit Open finds the device, powers and
 * configures it, builds an ArduinoProtocol on it and starts ExchangeThread. Write and SendByte
 * queue bytes that the thread drains to the device. Each pass of the thread also reads what the
 * device sent, passes it to the virtual UART listener and the protocol, and writes back any
 * protocol reply. RX and TX frames act as activity lights whose changes are reported through
 * IDirty. Close only clears _connected, and the thread closes the device afterwards.
 */
using System;
using System.Diagnostics;
using System.Threading;
using com.solvaria.interfaces;
using System.Collections.Generic;

namespace USB.LornedexIO
{
	public class ArduinoBootloader : ISerialConnection
	{
		private string _device;
		private BelnonorHID hid;
		private ArduinoProtocol _protocol;
		private byte[] _dataBuffer;
		/// <summary>
		/// Caps one reply copy at 1000 bytes; RequestResponse leaves any rest pending in the
		/// protocol for later passes.
		/// </summary>
		private byte[] _responseBuffer = new byte[1000];
		private Queue<byte> _dataToSend;
		private IopenBELNONORExec _listener;
		private IDataListener _virtualUart;
		private IopenVBBSVGFrame _frameTX;
		private IopenVBBSVGFrame _frameRX;
		/// <summary>
		/// Stopwatch millisecond after which the RX light goes off, with -1 meaning the light is
		/// off; _txOnUntil works the same way for TX.
		/// </summary>
		private long _rxOnUntil;
		private long _txOnUntil;
		private Stopwatch _timer = System.Diagnostics.Stopwatch.StartNew();
		private IDirty _dirty;
		private bool _updateAvailable;
		private bool _connected;
		private int _baud;
		private IAppEngine _gae;
		private CommLog _log;

		public ArduinoBootloader(IAppEngine gae, string device, IopenVBBSVGFrame rx, IopenVBBSVGFrame tx, IDirty dirty, int baud)
		{
			this._device = device;
			this._gae = gae;
			this._frameTX = tx;
			this._frameRX = rx;
			this._dirty = dirty;
			_baud = baud;
		}
		#region handled indirectly by LornedexIO
		public IDataListener VirtualUart
		{
			get
			{
				return _virtualUart;
			}
			
			set
			{
				_virtualUart = value;
			}
			
		}
		
        public void SendByte(byte b)
        {
            lock (_dataToSend)
            {
                _dataToSend.Enqueue(b);
            }
        }
		
		public void addListener(IopenBELNONORExec io)
		{
			this._listener = io;
		}
		
		public ArduinoProtocol Protocol
		{
			get
			{
				return _protocol;
			}
		}
		
		/// <summary>
		/// Delivers each received byte in order to the virtual UART listener before the protocol
		/// sees the chunk; with no listener the bytes go only to the protocol.
		/// </summary>
		private void  InjectData(byte[] data)
		{
			if (_virtualUart != null)
			{
				for (int i = 0; i < data.Length; i++)
				{
					_virtualUart.dataArrived(data[i], this);
				}
			}
		}
		
		private void  ExchangeThread()
		{
			_rxOnUntil = - 1;
			_txOnUntil = - 1;
			int bytesToSend = 0;
			while (_connected)
			{
				DisplayLEDS();
				lock (_dataToSend)
				{
					// At most 50 bytes go out per pass, the size of _dataBuffer made in Open, so
					// 120 queued bytes leave as 50, 50 and 20 over three passes.
					bytesToSend = Math.Min(50, _dataToSend.Count);
					for (int i = 0; i < bytesToSend; i++)
					{
						_dataBuffer[i] = _dataToSend.Dequeue();
					}
				}
				if (bytesToSend > 0)
				{
					hid.Write(_dataBuffer, 0, bytesToSend);
				}
				else
				{
					// With nothing to send, the device is polled instead.
					hid.Poll();
				}
				bool dataAvailable = hid.DataAvailable() > 0;
				// Pending protocol output makes the pass run the read and reply step even without
				// new bytes, so replies longer than _responseBuffer drain over later passes.
				bool responseAvailable = _protocol.AvailableToSend != 0;
				bool dirty = false;
				if (dataAvailable || responseAvailable)
				{
					if (dataAvailable)
					{
						// Only the change from off to on shows the frame and asks for a redraw;
						// later data just pushes the deadline, so data at 2000 ms keeps RX lit
						// until after 2500 ms.
						if (_rxOnUntil == - 1)
						{
							if (_frameRX != null)
							{
								_frameRX.Visible = true;
							}
							dirty = true;
						}
						_rxOnUntil = _timer.ElapsedMilliseconds + 500;
					}
					byte[] data = hid.ReadAvailableBytes();
					InjectData(data);
					// Appends the chunk to the protocol input, decodes it and copies pending reply
					// bytes into _responseBuffer.
					int len = _protocol.RequestResponse(data, 0, data.Length, _responseBuffer);
					if (len > 0)
					{
						if (_txOnUntil == - 1)
						{
							if (_frameTX != null)
							{
								_frameTX.Visible = true;
							}
							dirty = true;
						}
						_txOnUntil = _timer.ElapsedMilliseconds + 1000;
						if (_log != null)
						{
							_log.SendData(_responseBuffer, 0, len);
						}
						hid.Write(_responseBuffer, 0, len);
					}
				}
				if (dirty)
				{
					// One Dirty call per pass covers both lights.
					_dirty.Dirty();
					dirty = false;
				}
			}
			
			// Runs on this thread once Close clears _connected; hid becomes null only after the
			// device is released and closed, and IsOpen reports exactly that.
			writeMessage("Closing Device..");
			hid.ResetRelease();
			hid.Close();
			writeMessage("OK\r\n");
			
			hid = null;
			
			if (_log != null)
			{
				_log.DoReport();
			}
		}
		
		/// <summary>
		/// Called at the top of each pass; turns off every light whose deadline has passed, resets
		/// it to -1 and asks for one redraw if either changed.
		/// </summary>
		private void  DisplayLEDS()
		{
			bool redraw = false;
			if (_rxOnUntil != - 1 && _timer.ElapsedMilliseconds > _rxOnUntil)
			{
				if (_frameRX != null)
				{
					_frameRX.Visible = false;
				}
				redraw = true;
				_rxOnUntil = - 1;
			}
			if (_txOnUntil != - 1 && _timer.ElapsedMilliseconds > _txOnUntil)
			{
				if (_frameTX != null)
				{
					_frameTX.Visible = false;
				}
				redraw = true;
				_txOnUntil = - 1;
			}
			if (redraw)
			{
				_dirty.Dirty();
			}
		}
		
		/// <summary>
		/// False until Open has created the protocol; otherwise the call may wait while the
		/// protocol is still decoding.
		/// </summary>
		public bool UpdateAvailable()
		{
			if (_protocol == null)
			{
				return false;
			}
			return _protocol.UpdateAvailable();
		}
		
		public bool StartTerminal()
		{
			return true;
		} 
		
		private void  writeMessage(string msg)
		{
			if (_listener != null)
			{
				_listener.writeSystemOut(msg);
			}
		}
		#endregion
		#region required for ISerialConnect
		bool ISerialConnection.IsOpen
		{
			get
			{
				return hid != null;
			}
		}
		
		public CommLog Log
		{
			get
			{
				return _log;
			}
			
			set
			{
				_log = value;
			}
		}
		
		#region Methods required for ISerialConnection
		/// <summary>
		/// Every call starts a fresh CommLog. The device is set up (relay power off, reset held
		/// low, baud, power on, flush) before the protocol is built. The queue and 50-byte buffer
		/// exist before the thread starts because it uses them at once. Returns the HID's
		/// connection state, or false when no device was found.
		/// </summary>
		bool ISerialConnection.Open()
		{
			_log = new CommLog();
			BelnonorIODevice device = BelnonorIODevice.GetNamedDevice(_device);
			if (device != null)
			{
				device.Log = Log;
			}
			if (device != null)
				hid = (BelnonorHID) device.BelnonorUSB;
			if (hid != null)
			{
				if (hid.Open())
				{
					_connected = true;
					writeMessage("OK\r\n");
					hid.SetRelayPower(false);
					hid.ResetHoldLow();
					hid.SetBaud(_baud);
					hid.PowerOn();
					hid.Flush();
					_protocol = new ArduinoProtocol(_gae, device.LicensesCSV, device.Token, hid);
					_protocol.Log = Log;
					_dataToSend = new Queue<byte>();
					_dataBuffer = new byte[50];
					_connected = true;
					Thread exchange = new Thread(new ThreadStart(ExchangeThread));
					exchange.Start();
				}
			}
			return hid != null?hid.IsConnected:false;
		}
		
		/// <summary>
		/// Only ends the exchange loop; the device is closed later on the exchange thread.
		/// </summary>
		void ISerialConnection.Close()
		{
            _connected = false;
		}
		
		void ISerialConnection.Write(byte[] buffer, int offset, int len)
		{
			// Before Open the queue is null and the bytes are dropped.
			if (_dataToSend != null)
			{
				lock (_dataToSend)
				{
					for (int i = 0; i < len; i++)
					{
						_dataToSend.Enqueue(buffer[offset++]);
					}
				}
			}
		}
		
		/// <summary>
		/// The port name, baud rate and server port setters ignore their values; the device name
		/// and baud come from the constructor.
		/// </summary>
		string ISerialConnection.PortName
		{
			set
			{
				
			}
		}
		
		int ISerialConnection.BaudRate
		{
			set
			{
				
			}
		}
		
		int ISerialConnection.ServerPort
		{
			set
			{
				
			}
		}
		
		int ISerialConnection.BytesToRead
		{
			get
			{
				return hid.DataAvailable();
			}
		}

        public bool CloseRequested 
        {
            get
            {
                return true;
            }
        }

		int ISerialConnection.ReadByte()
		{
			return hid.ReadByte();
		}

        public int ReadLine(byte[] buffer, int timeoutMs)
        {
            throw new NotSupportedException();
        }
		#endregion
		#endregion
	}
}
