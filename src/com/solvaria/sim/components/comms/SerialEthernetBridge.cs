/*
 * Connects a simulated UART on two pins to a TCP client on the loopback interface, passing bytes
 * in both directions. Bytes the UART receives arrive through dataArrived and are written to the
 * socket. The nested SocketIO thread listens on myPort, accepts one client at a time and writes
 * each byte it reads into the UART. A lime indicator shows a connected client and a red one
 * flashes on traffic in either direction: traffic restarts a stopwatch, and step hides the red
 * indicator after 200 ms without bytes. The socket thread and the simulator thread share dirty and
 * the indicator frames.
 */
using System;
using System.IO.Ports;
using System.IO;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim.components.peripherals;
using com.solvaria.sim.components.comms;
using com.solvaria.openBELNONOR.common;
using System.Diagnostics;

namespace com.solvaria.sim.components.comms
{
	[ComVisible(true)]
	public class SerialEthernetBridge : OpenBELNONORComponent, IDataListener
	{
		internal IopenBELNONORXmlNode myPinout;
		internal IOpenBELNONORVoltage myOutputPin;
		internal IOpenBELNONORVoltage myInputPin;
		internal int myPort;
		SocketIO io;
		private static string PROPERTY_BAUD = "Baud";
		private static string PROPERTY_PORT = "Port";
		internal bool myOutputState = false;
		internal double myBaud = DEFAULT_BAUD;
		internal double myElapsedTime = 0;
		internal UART myUart = null;
		IopenVBBSVGFrame frameOn, frametx;
		bool dirty, txVisible;
		Stopwatch timetx;

		private static double DEFAULT_BAUD = 0.00010416666918899864;

		public override int PinCount
		{
			get
			{
				const int kNumberOfPinsRequired = 2;
				return kNumberOfPinsRequired;
			}
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// During static analysis no UART or socket thread is started.
			if (errors.IsStaticAnalysis)
				return;
			timetx = new Stopwatch();
			myOutputPin = portInterface.getPin(1);
			myInputPin = portInterface.getPin(2);
			myUart = new UART(this, myOutputPin, myInputPin, getPropertyValueInteger(PROPERTY_BAUD, 9600), true);
			myUart.setListener(this);
			// The port is whatever propertyChanged last stored in myPort, so a changed Port
			// setting takes effect at the next wiring.
			io = new SocketIO(myUart, myPort, this);
			io.Start();
		}

		public virtual void dataSent(int bufferSize)
		{
		}
		public virtual byte dataArrived(byte arrived, object source)
		{
			// io is null before wiring and after ripUp, so received bytes are then dropped.
			if (io != null)
			{
				io.writeByte(arrived);
				traffic();
			}
			return 0;
		}

		public override bool draw()
		{
			if (dirty)
			{
				dirty = false;
				return true;
			}
			return false;
		}

		public override void ripUp()
		{
			base.ripUp();
			// Stopping the thread and dropping the reference ends forwarding and releases the
			// listening port.
			if (io!=null)
			{
				io.Stop();
				io = null;
			}
		}

		public override void propertyChanged()
		{
			myPort = getPropertyValueInteger(PROPERTY_PORT, 5000);
		}

		public override void initialise()
		{
			IopenBELNONORProperty ptyBaud = Properties.createProperty(PROPERTY_BAUD);
			ptyBaud.Description = "Baud";
			ptyBaud.Options.AddItem("2400");
			ptyBaud.Options.AddItem("9600");
			ptyBaud.Options.AddItem("19200");
			ptyBaud.Options.AddItem("57600");
			ptyBaud.Options.AddItem("115200");
			ptyBaud.Value = "9600";
			Properties.add(ptyBaud);
			ptyBaud = Properties.createProperty(PROPERTY_PORT);
			ptyBaud.Description = "Port";
			ptyBaud.Options.AddItem("5000");
			ptyBaud.Options.AddItem("5001");
			ptyBaud.Value = "5000";
			Properties.add(ptyBaud);
		}
		public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
		{
			pinout.AppendChild(svg.createImage(PlatformToolkit.GetImage64Resource("SerialEthernetBridge.png"), 0, 0, 48, 48));
			pinout.AppendChild(svg.createText(9, 65, "Droid Sans", 8, "black", "RX"));
			pinout.AppendChild(svg.createText(34, 66, "Droid Sans", 8, "black", "TXo"));
			pinout.AppendChild(svg.createPinCircle(14, 70, 2, 1));
			pinout.AppendChild(svg.createPinCircle(42, 70, 2, 2));
		} //createStaticGraphic

		public override void initSVGRenderer()
		{
			IopenVBBSVG svg = SVG;
			myPinout = svg.createGroup();

			createStaticGraphic(svg, myPinout, true);
			svg.SetActiveGraphic(myPinout);

			frameOn = svg.createFrame();
			frameOn.append(svg.createCircle(32.5f, 38, 2, "lime"));
			frameOn.Visible = false;
			frametx = svg.createFrame();
			frametx.append(svg.createCircle(42.5f, 38, 2, "red"));
			frametx.Visible = false;
		} //initSVGRenderer

		public override void sweepPins(double elapsedTime)
		{
			myUart.sweepPins(elapsedTime);
		} //sweepPins

		public override double step(double timeStep, IopenBELNONORStepInfo info)
		{
			// Hides the red indicator once 200 ms pass with no traffic; the check runs only as
			// often as the simulator steps.
			if (txVisible && timetx.ElapsedMilliseconds>200)
			{
				frametx.Visible = false;
				dirty = true;
				timetx.Reset();
				txVisible = false;
			}
			return myUart.Step(timeStep);
		} //step

		public void traffic()
		{
			// Only the first byte of a burst changes the frame; each later byte just restarts the
			// 200 ms window.
			if (!txVisible)
			{
				frametx.Visible = true;
				dirty = true;
				txVisible = true;
			}
			timetx.Reset();
			timetx.Start();
		}
		/// <summary>
		/// Worker thread that owns the listener and the accepted client; it feeds bytes into the
		/// UART itself and offers writeByte for the opposite direction.
		/// </summary>
		internal class SocketIO : SupportClass.ThreadClass
		{
			System.Net.Sockets.TcpClient sock;
			System.IO.Stream out_;
			System.IO.Stream in_;
			int port;
			bool running, stopped, connected;
			bool dirty=false;
			UART myUart;
			System.Net.Sockets.TcpListener svr;
			SerialEthernetBridge parent;

			public SocketIO(UART  myUart, int port, SerialEthernetBridge parent)
			{
				this.myUart = myUart;
				this.port = port;
				this.parent = parent;

			}

			public void Stop()
			{
				// Run rechecks running between reads, which wake roughly every 100 ms, so the 200
				// ms pause lets it leave its loop. Stopping the listener makes a pending
				// AcceptTcpClient throw, which ends Run through its outer catch.
				running = false;
				System.Threading.Thread.Sleep(200);
				svr.Stop();

			}
			public void writeByte(byte b)
			{
				// Write errors are swallowed, so bytes sent to a dropped client are lost silently.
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

			bool SocketConnected(System.Net.Sockets.Socket s)
			{
				// A socket that is readable yet has nothing available means the peer has closed
				// the connection; the poll waits at most 1 ms.
				bool part1 = s.Poll(1000, System.Net.Sockets.SelectMode.SelectRead);
				bool part2 = (s.Available == 0);
				if (part1 && part2)
					return false;
				else
					return true;
			}

			override public void Run()
			{
				try
				{
					running = true;
					while (running)
					{
						// A fresh listener is made for each connection and stopped after the
						// client leaves, so only one client is served at a time.
						svr = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
						svr.Start();
						sock = svr.AcceptTcpClient();
						parent.frameOn.Visible = true;
						parent.dirty = true;
						connected = true;
						// With a 100 ms receive timeout, ReadByte throws IOException when the line
						// is idle. That ends the burst and lets the connection and running flags
						// be rechecked.
						sock.ReceiveTimeout = 100;
						out_ = sock.GetStream();
						in_ = sock.GetStream();
						while (SocketConnected(sock.Client) && running)
						{
							try
							{
								while (true)
								{
									int x = in_.ReadByte();
									// -1 means the client has closed its end of the stream.
									if (x == -1)
										break;
									myUart.WriteByte(x);
									parent.traffic();
								}
							}
							catch (IOException ix)
							{
							}

							System.Threading.Thread.Sleep(100);
						}
						parent.frameOn.Visible = false;
						parent.dirty = true;

						sock.Close();
						svr.Stop();
						sock = null;
						System.Console.Out.WriteLine("Socket Closed");
					}
				}
				catch (Exception exc)
				{
					System.Console.Out.WriteLine("Socket Exception");
				}
				stopped = true;
			} //Run
		}//class
	} //SerialEthernetBridge
} //com.solvaria
