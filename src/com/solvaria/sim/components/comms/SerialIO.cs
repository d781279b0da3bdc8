/*
 * Adapts a System.IO.Ports.SerialPort to ISerialConnection and forwards the port's DataReceived
 * event to its own subscribers. Any exception from Write, BytesToRead or ReadByte discards the
 * port and raises ConnectionLost. After that, those calls behave as disconnected: nothing is
 * written, 0 bytes are reported and ReadByte returns -1. PortName and BaudRate are meant to be set
 * before Open.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.comms
{
	[ComVisible(true)]
	public class SerialIO : ISerialConnection
	{
		private SerialPort serialPort_;

		public event SerialIODataReceivedHandler DataReceived;
		public event SerialIOConnectionEstablishedHandler ConnectionEstablished;
		public event SerialIOConnectionLostHandler ConnectionLost;

		public SerialIO()
		{
			serialPort_ = new SerialPort();
			serialPort_.DataReceived += new SerialDataReceivedEventHandler(serialPort__DataReceived);
		}

		void serialPort__DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			// SerialPort raises this event on its own worker thread, so handlers run off the
			// caller's thread.
			if (DataReceived != null)
            DataReceived(sender, e);
		}
		#region ISerialConnection Members

		public delegate void SerialIODataReceivedHandler(object sender, SerialDataReceivedEventArgs e);
		public delegate void SerialIOConnectionEstablishedHandler();
		public delegate void SerialIOConnectionLostHandler();

		bool com.solvaria.interfaces.ISerialConnection.IsOpen
		{
			get { return serialPort_ != null && serialPort_.IsOpen; }
		}

		bool com.solvaria.interfaces.ISerialConnection.Open()
		{
			try
			{
				// Open returns true even when the port fails to open. Only success raises
				// ConnectionEstablished, so callers should check IsOpen or that event.
				serialPort_.Open();

				if (ConnectionEstablished != null)
					ConnectionEstablished();
			}
			catch (Exception)
			{
			}

			return true;
		}

		void com.solvaria.interfaces.ISerialConnection.Close()
		{
			try
			{
				serialPort_.Close();
			}
			catch (Exception)
			{
			}

			// ConnectionLost is raised on every Close, even when closing threw.
			if (ConnectionLost != null)
				ConnectionLost();
		}

		void com.solvaria.interfaces.ISerialConnection.Write(byte[] buffer, int offset, int len)
		{
			try
			{
				if (serialPort_ != null)
					serialPort_.Write(buffer, offset, len);
			}
			catch (Exception)
			{
				serialPort_ = null;
				if (ConnectionLost != null)
					ConnectionLost();
			}
		}

		string com.solvaria.interfaces.ISerialConnection.PortName
		{
			// SerialPort refuses a new name while open, so this setter has to be used before Open.
			set { serialPort_.PortName = value; }
		}

		int com.solvaria.interfaces.ISerialConnection.BaudRate
		{
			set { serialPort_.BaudRate = value; }
		}

		int com.solvaria.interfaces.ISerialConnection.ServerPort
		{
			set { /* not implemented */ }
		}

		int com.solvaria.interfaces.ISerialConnection.BytesToRead
		{
			get
			{
				try
				{
					if (serialPort_ != null)
						return serialPort_.BytesToRead;
				}
				catch (Exception)
				{
					serialPort_ = null;
					if (ConnectionLost != null)
						ConnectionLost();
				}
				return 0;
			}
		}

		int com.solvaria.interfaces.ISerialConnection.ReadByte()
		{
			try
			{

				if (serialPort_ != null)
					return serialPort_.ReadByte();
			}
			catch (Exception)
			{
				serialPort_ = null;
				if (ConnectionLost != null)
					ConnectionLost();
			}

			return -1;
		}


		/// <summary>
		/// Reads into buffer up to and including a newline, until the buffer is full or
		/// timeoutMs passes; returns the count of bytes read.
		/// </summary>
		int com.solvaria.interfaces.ISerialConnection.ReadLine(byte[] buffer, int timeoutMs)
		{
			ISerialConnection port = this;
			int count = 0;
			System.Diagnostics.Stopwatch wait = System.Diagnostics.Stopwatch.StartNew();
			while (count < buffer.Length && wait.ElapsedMilliseconds <= timeoutMs)
			{
				// Polls every 1 ms while nothing is buffered. The timeout is checked only between
				// bytes and uses <=, so a timeout of 0 still allows one pass.
				if (port.BytesToRead == 0)
				{
					System.Threading.Thread.Sleep(1);
					continue;
				}
				int b = port.ReadByte();
				// -1 means the port was lost, which ends the read early.
				if (b < 0)
					break;
				buffer[count++] = (byte) b;
				// With a 4-byte buffer and input "ab\ncd", three bytes are returned and "cd" stays
				// unread.
				if (b == '\n')
					break;
			}
			return count;
		}

		public bool CloseRequested
		{
			get { return false; }
		}
		#endregion
	}
}
