using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.comms
{
	[ComVisible(true)]
	public class SocketIO : ISerialConnection
	{
		/// <summary>
		/// Replaced at every connection, so bytes not yet read are dropped on reconnect; it stays
		/// null until Run first starts.
		/// </summary>
		Queue<byte> fifo;
		System.Net.Sockets.TcpClient sock;
		System.IO.Stream out_;
		System.IO.Stream in_;
		bool running;
		bool connected;
		int baud_;
		/// <summary>
		/// Read at each connection attempt, so ServerPort should be set before Open.
		/// </summary>
		int port = 5000;
		System.Net.Sockets.TcpListener svr;
		bool stopped;
		private bool client;

		public event ConnectionEstablishedHandler ConnectionEstablished;
		public event ConnectionLostHandler ConnectionLost;
		public event DataReceivedHandler DataReceived;


		public delegate void ConnectionEstablishedHandler();
		public delegate void ConnectionLostHandler();
		public delegate void DataReceivedHandler(object sender, SerialDataReceivedEventArgs e);

		#region ISerialConnection Members
		public SocketIO(bool client) {
			this.client = client;
		}

		public void Write(byte[] write, int pos, int len)
		{
			if (connected)
			{
				try
				{
					out_.Write(write, pos, len);
				}
				catch (Exception ioe)
				{
				}
			}
		} //Write

		public int ReadByte()
		{
			// Dequeue throws when the queue is empty, so callers check BytesToRead first.
			return fifo.Dequeue();
		}

		public int BytesToRead
		{
			get
			{
				// Reads the field once, so a replacement by Run cannot leave a null between the
				// check and Count.
				Queue<byte> q = fifo;
				return q == null ? 0 : q.Count;
			}
		}

		public int ServerPort
		{
			set
			{
				port = value;
			}
		}


		public bool IsOpen
		{
			get
			{
				return connected;
			}
		}

		public void Stop()
		{
			running = false;
			// Run rechecks running after each read burst, so the pause gives it time to leave.
			// Stopping the listener makes a pending AcceptTcpClient throw, which ends Run through
			// its catch.
			System.Threading.Thread.Sleep(200);
			if (svr != null)
				svr.Stop();

		}
		public void writeByte(byte b)
		{
			if (connected)
			{
				try
				{
					out_.WriteByte(b);
				}
				catch (Exception ex)
				{
				}
			}
		}
		public int BaudRate
		{
			get
			{
				return baud_;
			}
			set
			{
				baud_ = value;
			}
		}

		public string PortName
		{
			get
			{
				return "";
			}
			set
			{
			}
		}
		bool SocketConnected(System.Net.Sockets.Socket s)
		{
			bool part1 = s.Poll(1000, System.Net.Sockets.SelectMode.SelectRead);
			bool part2 = (s.Available == 0);
			if (part1 && part2)
				return false;
			else
				return true;
		}

		public bool Open()
		{
			System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Run));
			t.Start();
			return true;
		}

		public void Close()
		{
			Stop();
		}

		public void Run()
		{
			try
			{
				running = true;
				while (running)
				{
					fifo = new Queue<byte>();
					if (client)
					{
						// In client mode a refused connection throws here and ends Run through the
						// outer catch.
						sock = new System.Net.Sockets.TcpClient("127.0.0.1", port);
						sock.ReceiveTimeout = 100;

					}
					else
					{
						svr = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
						svr.Start();
						sock = svr.AcceptTcpClient();
						Console.WriteLine("PORT: Socket ");
					}
					// ConnectionEstablished is raised after connected is set and the
					// streams exist, so a handler may write immediately.
					connected = true;
					sock.ReceiveTimeout = 100;
					out_ = sock.GetStream();
					in_ = sock.GetStream();
					if (ConnectionEstablished != null)
						ConnectionEstablished();
					while (SocketConnected(sock.Client) && running)
					{
						bool dataRx = false;
						try
						{
							while (true)
							{
								// Reads until the 100 ms receive timeout throws IOException or the
								// stream ends, so each pass collects one burst.
								int x = in_.ReadByte();
								if (x == -1)
									break;
								fifo.Enqueue((byte)x);
								dataRx = true;
							}
						}
						catch (System.IO.IOException ix)
						{
						}
						if (dataRx) {
							if (DataReceived != null)
								DataReceived(this, null);
							dataRx = false;
						}

						System.Threading.Thread.Sleep(1);
					}
					sock.Close();
					if (svr != null)
						svr.Stop();
					sock = null;
					// connected is cleared before ConnectionLost is raised, so IsOpen is already
					// false inside the handler.
					connected = false;
					if (ConnectionLost != null)
						ConnectionLost();
					System.Console.Out.WriteLine("Socket Closed");
				}
			}
			catch (Exception exc)
			{
				System.Console.Out.WriteLine("Socket Exception");
			}
			stopped = true;
		} //Run

		/// <summary>
		/// Reads into buffer up to and including a newline, until the buffer is full or
		/// timeoutMs passes; returns the count of bytes read.
		/// </summary>
		public int ReadLine(byte[] buffer, int timeoutMs)
		{
			int count = 0;
			System.Diagnostics.Stopwatch wait = System.Diagnostics.Stopwatch.StartNew();
			while (count < buffer.Length && wait.ElapsedMilliseconds <= timeoutMs)
			{
				// fifo is null until Run starts, so a read issued right after Open waits here
				// instead of failing.
				if (fifo == null || BytesToRead == 0)
				{
					System.Threading.Thread.Sleep(1);
					continue;
				}
				byte b = (byte) ReadByte();
				buffer[count++] = b;
				if (b == (byte) '\n')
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
