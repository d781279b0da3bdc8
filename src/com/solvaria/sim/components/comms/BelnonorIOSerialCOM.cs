using System;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO.Ports;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim.components.peripherals;

using USB.LornedexIO;

namespace com.solvaria.sim.components.comms
{
    [ComVisible(true)]
    public class BelnonorIOSerialCOM : OpenBELNONORComponent, IDataListener
    {
        private BelnonorIODevice _device;

        private UART myUart;
        private IopenBELNONORXmlNode myPinout; // one or more nodes can be specified in your module

        private IOpenBELNONORVoltage myRX;
        private IOpenBELNONORVoltage myTX;

        private bool wired = false; // is this module correctly connected and ready to use? See wirePins
        IopenBELNONORProperty ptyBaud;
        IopenBELNONORProperty ptyPort;
        private SerialPort comPort = null;
        private volatile bool _running;
        private volatile Thread _ioThread;
        // graphic frames
        private IopenVBBSVGFrame _frameTX;
        private IopenVBBSVGFrame _frameRX;
        private IopenVBBSVGFrame _frameRelayPower;
        private IopenVBBSVGFrame _frameConnected;
        private volatile byte[] buf = new byte[1];
        private Queue<byte> _sendQueue = new Queue<byte>();
        private bool _dirty;

        /**
          * initSVGRenderer specifies an XML node to be displayed in the simulator. This is where to build the
          * graphics to be used in your simulator
          */
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;

            ///////////////////////////////////////////////////////////////////////////////////////
            // Image of the component inside a group
            myPinout = svg.createGroup(PlatformToolkit.GetStringResource("BelnonorIO.XML"));
            svg.SetActiveGraphic(myPinout);

            _frameTX = svg.createFrame();
            _frameTX.append(svg.createCircle(39, -150, 6, "rgb(120,89,12)", "rgb(73,54,8)"));
            _frameTX.Visible = true;

            _frameRX = svg.createFrame();
            _frameRX.append(svg.createCircle(18, -150, 6, "darkred", "rgb(48,0,0)"));
            _frameRX.Visible = true;

            _frameRelayPower = svg.createFrame();
            _frameRelayPower.append(svg.createCircle(28, -119, 6, "darkgreen", "rgb(0,48,0)"));
            _frameRelayPower.Visible = true;

            _frameConnected = svg.createFrame();
            _frameConnected.append(svg.createCircle(52, -192, 6, "darkgreen", "rgb(0,48,0)"));
            _frameConnected.Visible = true;
        }

        public override void propertyChanged()
        {
            // Choosing the refresh entry rescans the devices and clears the selection, so it never
            // stays selected as a device name.
            if (ptyPort.Value == "<refresh list>")
            {
                refreshCOMPortList(true);
                ptyPort.Value = "";
            }
        }

        private void refreshCOMPortList(bool rescan)
        {
            ptyPort.Options.clear();
            if (rescan)
            {
                // Only an explicit refresh rescans the hardware; initialise lists what is already
                // known.
                BelnonorIODevice.EnumerateBELNONORDevices(true);
            }

            foreach (BelnonorIODevice device in BelnonorIODevice.BELNONORDevices)
            {
                ptyPort.Options.AddItem(device.Name);
            }

            // The refresh entry is always last, after the device names.
            ptyPort.Options.AddItem("<refresh list>");
        }

        /**
          * initialise what resister properties the user will manipulate if any
          */
        public override void initialise()
        {
            ptyPort = Properties.createProperty("BelnonorIO");
            ptyPort.Description = "The BelnonorIO";
            refreshCOMPortList(false);
            Properties.add(ptyPort);

            ptyBaud = Properties.createProperty("Baud");
            ptyBaud.Description = "The Baud Rate";
            ptyBaud.Options.AddItem("9600");
            ptyBaud.Options.AddItem("19200");
            ptyBaud.Options.AddItem("28800");
            ptyBaud.Options.AddItem("38400");
            ptyBaud.Options.AddItem("57600");
            ptyBaud.Options.AddItem("115200");
            ptyBaud.Value = "115200";
            Properties.add(ptyBaud);
        }

        public override bool draw()
        {
            // Read and clear together so each change flagged by the IO thread causes one redraw.
            bool dirty = _dirty;
            _dirty = false;
            return dirty;
        }

        private BelnonorHID GetHID()
        {
            BelnonorIODevice device = BelnonorIODevice.GetNamedDevice(ptyPort.Value);
            if (device == null)
            {
                return null;
            }

            BelnonorHID hid = device.BelnonorHID;
            if (hid.IsConnected)
            {
                return hid;
            }

            // Returns null when no device has the selected name or when opening it fails; callers
            // treat both as no link.
            return hid.Open() ? hid : null;
        }

        /// <summary>
        /// Runs on its own thread, started from wirePins, until the device disconnects or ripUp
        /// clears _running. It pumps bytes both ways between the USB board and the simulated UART.
        /// </summary>
        private void IORunner()
        {
            BelnonorHID hid = GetHID();
            if (hid == null)
            {
                // The connected frame is shown when there is no link and hidden while the loop
                // runs.
                _frameConnected.Visible = true;
                _dirty = true;
                return;
            }

            _frameConnected.Visible = false;
            _dirty = true;

            // The board is powered off and held in reset while the baud rate changes, then powered
            // back on at the new rate.
            hid.PowerOff();
            hid.ResetHoldLow();
            hid.SetBaud(BELNONORConverter.ToInt32(ptyBaud.Value));
            hid.PowerOn();

            // Bytes queued before the link came up are dropped so stale output is not sent to the
            // new session.
            lock (_sendQueue)
            {
                _sendQueue.Clear();
            }

            // Only the first 50 slots are ever filled, since each pass moves at most 50 queued
            // bytes.
            byte[] writeBuf = new byte[201];

            Stopwatch sw1 = Stopwatch.StartNew();
            Stopwatch sw2 = Stopwatch.StartNew();
            long persistT = 0;
            long persistR = 0;
            bool visibilityT = false;
            bool visibilityR = false;

            while (hid.IsConnected && _running && _ioThread == Thread.CurrentThread)
            {
                bool busy = false;

                // Activity lights are hidden while traffic flows and shown again once 500 ms pass
                // with no new byte, so a burst of bytes keeps the light off instead of flickering.
                if (visibilityT && sw1.ElapsedMilliseconds > persistT)
                {
                    _frameTX.Visible = true;
                    visibilityT = false;
                    _dirty = true;
                }

                if (visibilityR && sw2.ElapsedMilliseconds > persistR)
                {
                    _frameRX.Visible = true;
                    visibilityR = false;
                    _dirty = true;
                }

                while (hid.DataAvailable() > 0)
                {
                    myUart.WriteByte(hid.ReadByte());

                    busy = true;
                    if (!visibilityR)
                    {
                        visibilityR = true;
                        _frameRX.Visible = false;
                        _dirty = true;
                    }
                    // Every byte read pushes the deadline out, e.g. a byte at 1200 ms keeps RX
                    // hidden until past 1700 ms.
                    persistR = sw2.ElapsedMilliseconds + 500;
                }

                // Count is read outside the lock, but the simulator thread only enqueues, so at
                // least this many bytes are still there when dequeued under the lock.
                int count = Math.Min(_sendQueue.Count, 50);
                if (count > 0)
                {
                    lock (_sendQueue)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            writeBuf[i] = _sendQueue.Dequeue();
                        }
                    }

                    hid.Write(writeBuf, 0, count);

                    busy = true;
                    if (!visibilityT)
                    {
                        visibilityT = true;
                        _frameTX.Visible = false;
                        _dirty = true;
                    }
                    persistT = sw1.ElapsedMilliseconds + 500;
                }
                else
                {
                    // Poll is only called on passes that wrote nothing.
                    hid.Poll();
                }

                // Sleep only when nothing moved, so a busy link is drained without the 10 ms delay
                // per pass.
                if (!busy)
                {
                    Thread.Sleep(10);
                }
            }

            hid.ResetRelease();
            hid.Close();

            _frameConnected.Visible = true;
            _dirty = true;
        }

        /**
          * wirePins.
          * Here you determine what Pins you've been allocated
          */
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Perform any static analysis in here
            if (errors.IsStaticAnalysis)
            {
                return;
            }

            wired = false;

            // Both RX and TX must be wired; otherwise the module stays unwired and step reports it
            // never changes.
            if (portInterface.isAWiredPin(4) && portInterface.isAWiredPin(5))
            {
                wired = true;

                /**
                  * RX is a voltage sink, TX is voltage driver of 1V
                  */
                myRX = portInterface.getPin(5);
                myTX = portInterface.getPin(4);

                myRX.RegisterAsVoltageSink(this);
                myTX.RegisterAsVoltageSource(this, 1);

                myUart = new UART(true, false);
                myUart.RXPin = myRX;
                myUart.Baud = BELNONORConverter.ToInt32(ptyBaud.Value);
                myUart.setListener(this);
                myUart.TXPin = myTX;

                // A new IO thread is started on every successful wiring; it waits for the previous
                // one to close the device first.
                Thread previous = _ioThread;
                Thread thread = new Thread(() =>
                {
                    if (previous != null)
                    {
                        previous.Join();
                    }
                    IORunner();
                });
                _running = true;
                _ioThread = thread;
                thread.Start();
            }
        }

        /**
          * From IDataListener
          *****************************
          *	dataSent(int bufferSize)
          *	dataArrived(Integer? byte,Object who)
          */
        public void dataSent(int bufferSize)
        {
        }

        /// <summary>
        /// Called on the simulator thread; the byte is queued under the lock that the IO thread
        /// also takes to drain it.
        /// </summary>
        public byte dataArrived(byte arrived, object source)
        {
            // UART only sends one byte at a time
            lock (_sendQueue)
            {
                _sendQueue.Enqueue(arrived);
            }
            return 0;
        }

        /**
        * stepSimulation
        */
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            return wired ? myUart.Step(elapsed) : info.notifyNeverChanges();
        }

        public override void sweepPins(double elapsedTime)
        {
            // Configure the direction of the IO pins
            // This method will be called in the Arduino Programming Thread space
            myUart.sweepPins(elapsedTime);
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
                return 5;
            }
        }


        public override void ripUp()
        {
            base.ripUp();
            // Stops the IO loop after its current pass, which then releases reset and closes the
            // device.
            _running = false;
            _ioThread = null;
        }
    }
}
