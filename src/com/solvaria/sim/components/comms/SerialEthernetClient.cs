/*
 * Bridges a simulated UART to a TCP connection. wirePins builds the UART on pins 1 and 2 and
 * watches pin 3 as an enable line. sweepPins opens a SocketIO connection on that line's rising
 * edge and drops it on the falling edge. Bytes the UART hands to dataArrived go out over the
 * socket, and bytes read on the SocketIO thread are fed back through UART.WriteByte. traffic
 * lights the red frame, step hides it after 200 ms of quiet, and draw reports each change once;
 * wirePins must run before sweepPins or step, which use the pins, UART and stopwatch it creates.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim.components.peripherals;

using System.Net.Sockets;

namespace com.solvaria.sim.components.comms
{
    [ComVisible(true)]
    public class SerialEthernetClient : OpenBELNONORComponent, IDataListener
    {
        private static String PROPERTY_URL = "Url";
        static String PROPERTY_BAUD = "Baud";
        private static String PROPERTY_PORT = "Port";
        private static double DEFAULT_BAUD = 0.00010416666918899864;
        internal IopenBELNONORXmlNode myPinout; // one or more nodes can be specified in your module
        private IopenVBBSVGFrame frametx;
        private IopenVBBSVGFrame frameOn;
        IopenBELNONORProperty ptyUrl;
        IopenBELNONORProperty ptyPort;
        IopenBELNONORProperty ptyBaud;
        internal bool myOutputState = false;

        internal IOpenBELNONORVoltage myOutputPin;
        internal IOpenBELNONORVoltage myInputPin;
        internal IOpenBELNONORVoltage myEn;

        internal int myPort;
        internal double myBaud = DEFAULT_BAUD;
        internal double myElapsedTime = 0;

        Stopwatch timetx;
        internal SocketIO io;
        internal UART myUart;

        bool dirty;

        /// <summary>
        /// One instance per enable pulse: Run does the connect and receive loop, while write is
        /// called from the simulator side through dataArrived.
        /// </summary>
        internal class SocketIO : SupportClass.ThreadClass
        {
            public SocketIO(SerialEthernetClient parent, UART uart, string url, int port)
            {
                this.myUart = uart;
                this.port = port;
                this.url = url;
                this.parent = parent;
            }

            bool running = false;
            bool stopped = false;
            TcpClient sock;
            internal Stream out_;
            internal Stream in_;
            UART myUart;
            string url;
            SerialEthernetClient parent;
            internal int port;
            /// <summary>
            /// Bytes are silently dropped while out_ is still null, which is before the connection
            /// is made or after it failed, and also when the write throws IOException.
            /// </summary>
            public void write(byte b)
            {
                if (out_ != null)
                {
                    try
                    {
                        out_.WriteByte(b);
                    }
                    catch (IOException)
                    {
                    }
                }
            }

            public bool IsStopped
            {
                get { return stopped;  }
            }

            /// <summary>
            /// Only clears the flag; Run sees it on its next loop pass, then closes the socket and
            /// sets stopped, so the caller does not wait for the close.
            /// </summary>
            public void Stop()
            {
                running = false;
            }

            /// <summary>
            /// Connects, then reads one byte at a time, pausing 100 ms only when the stream has ended,
            /// until Stop clears running.
            /// </summary>
            public override void Run()
            {
                try
                {
                    // The TcpClient constructor connects synchronously, so a failed connect jumps
                    // to the outer catch and running never becomes true.
                    sock = new TcpClient(url, port);
                    // With a 100 ms timeout an idle ReadByte throws IOException, which is caught
                    // below, so the loop rechecks running at least every ~100 ms instead of
                    // blocking forever.
                    sock.ReceiveTimeout = 100;
                    running = true;
                    out_ = sock.GetStream();
                    // Both fields hold the same network stream, used for reading here and for
                    // writing from write.
                    in_ = sock.GetStream();


                    while (running)
                    {
                        try
                        {
                            // -1 means the remote side has closed its end; the loop then sleeps
                            // 100 ms per pass until Stop is called.
                            int a = in_.ReadByte();
                            if (a != -1)
                            {
                                myUart.WriteByte(a);
                                parent.traffic();
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }
                        catch (IOException e)
                        {
                        }
                    }
                    sock.Close();
                    Console.Out.WriteLine("Socket Closed");
                }
                catch (Exception e)
                {
                    Console.Out.WriteLine("Socket Exception");
                }

                // Reached after a normal close and after a connect or setup failure alike, so
                // IsStopped turns true on every exit path.
                stopped = true;
            }
        }

        /**
        * This is used by the simulator logger and our Java unit test scripts
        * all modules use a generic Post Bus for the interface. In most cases the size of the bus 
        * will be one but if your module has more than one active pin in let's say PORTB they are called 
        * PB0, PB1, PB2..... This might make it easier to present the logged info. 
        * 
        */
        override public int PinCount
        {
            get
            {
                return 3;
            }
        }


        /// <summary>
        /// Pin 1 and pin 2 go to the UART and pin 3 is registered as a sink so its edges can be
        /// read in sweepPins; the baud comes from the Baud property, with 9600 as the fallback
        /// value.
        /// </summary>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            //Perform any static analysis in here
            if (errors.IsStaticAnalysis)
            {
                return;
            }

            // Created but not started here; traffic starts it, so ElapsedMilliseconds stays 0
            // until the first byte.
            timetx = new Stopwatch();
            myOutputPin = portInterface.getPin(1);
            myInputPin = portInterface.getPin(2);
            myEn = portInterface.getPin(3);
            myEn.RegisterAsVoltageSink(this);
            myUart = new UART(this, myOutputPin, myInputPin, getPropertyValueInteger(PROPERTY_BAUD, 9600), true);
            myUart.setListener(this);
        }

        /**
        * From IDataListener
        *****************************
        *	dataSent(int bufferSize)
        *	dataArrived(Integer? byte,Object who)
        */
        public virtual void dataSent(int bufferSize)
        {
        }

        /// <summary>
        /// Forwards each byte from the UART only while a connection object exists; with EN low, io
        /// is null and the byte is discarded.
        /// </summary>
        public virtual byte dataArrived(byte arrived, object source)
        {
            if (io != null)
            {
                traffic();
                io.write(arrived);
            }
            return 0;
        }

        /// <summary>
        /// Also called by sweepPins on both EN edges, so any running SocketIO is told to stop
        /// before a new one is created.
        /// </summary>
        public override void ripUp()
        {
            base.ripUp();
            if (io != null)
            {
                io.Stop();
                io = null;
            }
        }

        /// <summary>
        /// initialise what resister properties the user will manipulate if any
        /// </summary>
        public override void initialise()
        {
            // Url and Port are read only on an EN rising edge, so edits take effect on the next
            // enable; Port must parse as an integer there.
            ptyUrl = Properties.createProperty(PROPERTY_URL);
            ptyUrl.Description = "Url";
            ptyUrl.Options.AddItem("127.0.0.1");
            ptyUrl.Value = "127.0.0.1";
            Properties.add(ptyUrl);
            
            ptyPort = Properties.createProperty(PROPERTY_PORT);
            ptyPort.Description = "Port";
            ptyPort.Options.AddItem("80");
            ptyPort.Options.AddItem("5000");
            ptyPort.Options.AddItem("5001");
            ptyPort.Value = "5000";
            Properties.add(ptyPort);

            ptyBaud = Properties.createProperty(PROPERTY_BAUD);
            ptyBaud.Description = "Baud";
            ptyBaud.Options.AddItem("2400");
            ptyBaud.Options.AddItem("9600");
            ptyBaud.Options.AddItem("19200");
            ptyBaud.Options.AddItem("57600");
            ptyBaud.Options.AddItem("115200");
            ptyBaud.Value = "9600";
            Properties.add(ptyBaud);
        }
        /// <summary>
        /// Pin circles 1 to 3 match the getPin indices used in wirePins, labelled RX, TXo and EN.
        /// </summary>
        public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
        {
            pinout.AppendChild(svg.createImage(PlatformToolkit.GetImage64Resource("SerialEthernetClient.png"), 0,0,48,48));
            pinout.AppendChild(svg.createText(9, 65, "Droid Sans", 8, "black", "RX"));
            pinout.AppendChild(svg.createText(34, 66, "Droid Sans", 8, "black", "TXo"));
            pinout.AppendChild(svg.createText(62, 66, "Droid Sans", 8, "black", "EN"));
            pinout.AppendChild(svg.createPinCircle(14, 70, 2, 1));
            pinout.AppendChild(svg.createPinCircle(42, 70, 2, 2));
            pinout.AppendChild(svg.createPinCircle(70, 70, 2, 3));
        }

        /// <summary>
        /// initSVGRenderer specifies an XML node to be displayed in the simulator. This is where to build the
        /// graphics to be used in your simulator
        /// </summary>
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = this.SVG;
            ///////////////////////////////////////////////////////////////////////////////////////
            // Image of the component inside a group
            this.myPinout = svg.createGroup();
            createStaticGraphic(svg, this.myPinout, true);

            svg.SetActiveGraphic(this.myPinout);

            // Green frame shows that a connection was requested by EN; it does not confirm that
            // the connect succeeded.
            frameOn = svg.createFrame();
            frameOn.append(svg.createCircle(49.5f, 38, 2, "lime"));
            frameOn.Visible = false;

            frametx = svg.createFrame();
            frametx.append(svg.createCircle(59.5f, 38, 2, "red"));
            frametx.Visible = false;
        }

        public override void sweepPins(double elapsedTime)
        {
            // A new rising edge always replaces the previous connection, via ripUp, with a fresh
            // SocketIO built from the current property values.
            if (myEn.RisingEdge)
            {
                ripUp();
                io = new SocketIO(this, myUart, ptyUrl.Value, int.Parse(ptyPort.Value));
                io.Start();
                frameOn.Visible = true;
                dirty = true;
            }
            if (myEn.FallingEdge)
            {
                ripUp();
                frameOn.Visible = false;
                dirty = true;
            }

            myUart.sweepPins(elapsedTime);
        }

        /// <summary>
        /// Returns true once per change so the view redraws only after a frame's visibility was
        /// altered.
        /// </summary>
        public override bool draw()
        {
            if (dirty)
            {
                dirty = false;
                return true;
            }

            return false;
        }
        bool txVisible = false;
        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // Example: traffic at t=0 keeps the red frame lit on a step at 150 ms and hides it at
            // 250 ms; Reset then stops the stopwatch at 0.
            if (txVisible && timetx.ElapsedMilliseconds > 200)
            {
                frametx.Visible = false;
                dirty = true;
                timetx.Reset();
                txVisible = false;
            }
            return myUart.Step(timeStep);
        }

        /// <summary>
        /// Called from both the simulator thread (outgoing bytes) and the SocketIO thread (incoming
        /// bytes); each call restarts the 200 ms window, so steady traffic keeps the indicator lit.
        /// </summary>
        public void traffic()
        {
            if (!txVisible)
            {
                frametx.Visible = true;
                dirty = true;
                txVisible = true;
            }
            timetx.Reset();
            timetx.Start();
        }
    }
}
