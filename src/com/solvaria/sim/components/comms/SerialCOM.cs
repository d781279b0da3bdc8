using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO.Ports;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim.components.peripherals;

namespace com.solvaria.sim.components.comms
{
    [ComVisible(true)]
    public class SerialCOM : OpenBELNONORComponent, IDataListener
    {
        private UART myUart;
        private IopenBELNONORXmlNode myPinout; // one or more nodes can be specified in your module

        private IOpenBELNONORVoltage myRX;
        private IOpenBELNONORVoltage myTX;

        private bool wired = false; // is this module correctly connected and ready to use? See wirePins
        IopenBELNONORProperty ptyBaud;
        IopenBELNONORProperty ptyPort;
        private SerialPort comPort = null;
        private byte[] buf = new byte[1];

        /**
          * initSVGRenderer specifies an XML node to be displayed in the simulator. This is where to build the
          * graphics to be used in your simulator
          */
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = this.SVG;
            ///////////////////////////////////////////////////////////////////////////////////////
            // Image of the component inside a group
            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(PlatformToolkit.GetImage64Resource("serial-port.png"), 0, 0, 48, 48));
            myPinout.AppendChild(svg.createText(9, 65, "Droid Sans", 8, "black", "RX"));
            myPinout.AppendChild(svg.createPinCircle(14, 70, 2, 1));
            myPinout.AppendChild(svg.createText(28, 65, "Droid Sans", 8, "black", "TX"));
            myPinout.AppendChild(svg.createPinCircle(28, 70, 2, 2));
            svg.SetActiveGraphic(myPinout);
        }


        public override void propertyChanged()
        {
            // The refresh entry rescans the system ports and clears the selection so it is never
            // used as a port name.
            if (ptyPort.Value == "<refresh list>")
            {
                refreshCOMPortList();
                ptyPort.Value = "";
            }
        }

        private void refreshCOMPortList()
        {
            ptyPort.Options.clear();
            string[] portNames = SerialPort.GetPortNames();
            for (int i = 0; i < portNames.Length; i++)
            {
                string comPort = portNames[i];
                ptyPort.Options.AddItem(comPort);
            }
            ptyPort.Options.AddItem("<refresh list>");
        }

        /**
          * initialise what resister properties the user will manipulate if any
          */
        public override void initialise()
        {
            ptyPort = Properties.createProperty("Port");
            ptyPort.Description = "The COMM Port";
            refreshCOMPortList();
            Properties.add(ptyPort);

            ptyBaud = Properties.createProperty("Baud");
            ptyBaud.Description = "The Baud Rate";
            ptyBaud.Options.AddItem("2400");
            ptyBaud.Options.AddItem("9600");
            ptyBaud.Options.AddItem("19200");
            ptyBaud.Options.AddItem("57600");
            ptyBaud.Options.AddItem("115200");
            ptyBaud.Value = "9600";
            Properties.add(ptyBaud);
        }

        /// <summary>
        /// Runs on its own thread. If the port cannot be opened the error is swallowed and the loop
        /// never runs, so the component stays silent.
        /// </summary>
        private void comPortRunner()
        {
            try {
            comPort = new SerialPort(ptyPort.Value, Convert.ToInt32(ptyBaud.Value));
            comPort.Open();
            }catch (Exception) {}

            byte[] _readBuffer = new byte[201];
            while (comPort != null && comPort.IsOpen)
            {
                try
                {
                    // Reads at most 200 bytes per pass; the buffer has one extra slot.
                    int readLen = comPort.Read(_readBuffer, 0, 200);
                    for (int n = 0; n <= readLen - 1; n++)
                    {
                        myUart.WriteByte(_readBuffer[n]);
                    }
                }
                catch (Exception) { }
                // Polls every 100 ms, so incoming bytes reach the simulated UART in batches at
                // that interval.
                Thread.Sleep(100);
            }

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
            // Both pins must be wired for the module to work; otherwise step reports it never
            // changes.
            if (portInterface.isAWiredPin(1) & portInterface.isAWiredPin(2)) // in Software terms: PIND0, PIND1 are connected. Only then will your module work.
            {
                wired = true;
                // The reader thread starts before myUart is assigned below; received bytes only
                // reach the UART once wiring is complete.
                Thread Thread = new Thread(new ThreadStart(comPortRunner));
                Thread.Start();
                /**
                    * RX is a voltage sink, TX is voltage driver of 1V
                    */
                myRX = portInterface.getPin(1);
                myTX = portInterface.getPin(2);
                myRX.RegisterAsVoltageSink(this);
                myTX.RegisterAsVoltageSource(this, 1);
                myUart = new UART(true, false);
                myUart.RXPin = myRX;
                myUart.Baud = BELNONORConverter.ToInt32(ptyBaud.Value);
                myUart.setListener(this);
                myUart.TXPin = myTX;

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
        /// Each byte from the simulated UART is written straight to the open port; failures,
        /// including a port that never opened, are ignored.
        /// </summary>
        public byte dataArrived(byte arrived, object source)
        {
            // UART only sends one byte at a time
            try
            {
                if (arrived < 0)
                {
                    buf[0] = Convert.ToByte(MASK_BIT_8 + arrived);
                }
                else
                {
                    buf[0] = Convert.ToByte(arrived);
                }
                // Writes one byte per call because the UART hands over one byte at a time.
                comPort.Write(buf, 0, 1);
            }
            catch (Exception e) { }
            return 0;
        }

        /**
        * stepSimulation
        */
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            return wired ? myUart.Step(elapsed) :
                info.notifyNeverChanges();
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
                return 2;
            }
        }


        public override void ripUp()
        {
            base.ripUp();
            try
            {
                // Closing the port ends the reader loop, because it runs only while the port is
                // open.
                comPort.Close();
            }
            catch (Exception e) { }
        }
    }
}
