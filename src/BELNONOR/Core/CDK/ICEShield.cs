/*
 * Simulates a hardware shield inside the breadboard simulator by exchanging byte messages with a
 * device over a protocol connection. Outgoing requests (attach and detach processes, sampled pins,
 * sync and handshake pins) are built in requestBuffer under its lock. AppendRequest copies each
 * one into requestQueue, and PackNextRequest or PackNextRequestArray later merge them into packets
 * of about 45 bytes. Incoming bytes are parsed in step: process-id frames go to the matching
 * PeripheralProxy, 'B' frames queue 24-bit pin words that are replayed onto the remote pins, and
 * 'H' frames start a handshake that is acknowledged once that queue drains. wirePins sets this up
 * in order (runtime reset, sync and handshake pins, peripheral shields and UART, plain digital
 * pins, then the connection) and uses the package that initSVGRenderer selects.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.sim.components.peripherals;
using com.solvaria.openBELNONOR.svg;
using com.solvaria.sim.components.shields;
using System.Collections.Generic;
using System.IO;

using USB.LornedexIO;

namespace BELNONOR.Core.CDK
{
    public class ICEShield : OpenBELNONORComponent, IopenBELNONORSourceSinkRegistrationListener, IWireRemote, USB.LornedexIO.IBelnonorIOConnection
    {


        /// <summary>
        /// Incoming frames are told apart by their first byte: values up to MAX_PROCESSES are
        /// process ids, so these two command bytes must stay above 16 or step would route them to
        /// PeripheralsHandled.
        /// </summary>
        private const int COMMAND_HANDSHAKE = 72;//H
        private const int COMMAND_BITBANG = 66; //B
        /// <summary>
        /// Number of step calls, counted down after a handshake frame, that must pass with an empty
        /// bit-bang queue before sendHandshakeACK is queued; sweepPins resets the count to this
        /// value while a handshake is pending.
        /// </summary>
        private const int HANDSHAKE_STEP_UNTIL_SETTLED = 3;
        /// <summary>
        /// Highest incoming first byte that step treats as a process id; ids 0 to 16 fit the
        /// 17-entry myProcessPins array.
        /// </summary>
        private const int MAX_PROCESSES = 16;
        /// <summary>
        /// PackNextRequest and PackNextRequestArray stop merging queued messages once the total
        /// would reach this size minus 5, that is 45 bytes.
        /// </summary>
        private const int USB_PACKET_SIZE=50;


        /// <summary>
        /// A pin code is its port shift plus its bit number, which is also its bit position in the
        /// 24-bit word of a bit-bang frame: PIN_D7_A5 is 16 + 5 = 21 and PIN_D9_B0 is 8 + 0 = 8.
        /// </summary>
        private const int PORTA_SHIFT = 16;
        private const int PORTB_SHIFT = 8;
        private const int PORTC_SHIFT = 0;

        private const int PIN_D0_C6 = 6;
        private const int PIN_D1_C7 = 7;
        private const int PIN_D2_B4 = 12;
        private const int PIN_D3_C2 = 2;
        private const int PIN_D4_C0 = 0;
        private const int PIN_D5_C1 = 1;
        private const int PIN_D6_B5 = 13;
        private const int PIN_D7_A5 = 21;

        private const int PIN_D8_B3 = 11;
        private const int PIN_D9_B0 = 8;
        private const int PIN_D10_A4 = 20;
        private const int PIN_D11_C5 = 5;
        private const int PIN_D12_C4 = 4;
        private const int PIN_D13_C3 = 3;

        private const int PIN_A0_A0 = 16;
        private const int PIN_A1_A1 = 17;
        private const int PIN_A2_A2 = 18;
        private const int PIN_A3_A3 = 19;
        private const int PIN_A4_B2 = 10;
        private const int PIN_A4_B1 = 9;




        /// <summary>
        /// Indexed by logical pin number (digital pins 0 to 13, then analog pins at 14 to 19),
        /// giving that pin's code; its 20 entries limit which pins configureDigitalIO turns into
        /// remote pins.
        /// </summary>
        private int[] pinCodes = new int[] {
        PIN_D0_C6,
        PIN_D1_C7,
        PIN_D2_B4,
        PIN_D3_C2,
        PIN_D4_C0,
        PIN_D5_C1,
        PIN_D6_B5,
        PIN_D7_A5,

        PIN_D8_B3,
        PIN_D9_B0,
        PIN_D10_A4,
        PIN_D11_C5,
        PIN_D12_C4,
        PIN_D13_C3,
        PIN_A0_A0,
        PIN_A1_A1,
        PIN_A2_A2,
        PIN_A3_A3,
        PIN_A4_B2,
        PIN_A4_B1
        };




        protected IopenBELNONORXmlNode myPinout;



        protected IOpenBELNONORVoltage[] myPins = new IOpenBELNONORVoltage[31];        //index 0 doesn't get used      
        protected IWireRemotePin[] myRemotePins = new IWireRemotePin[31];
        /// <summary>
        /// Proxy for each process id, looked up when an incoming frame starts with that id;
        /// initialiseRuntime replaces it with a 31-entry array.
        /// </summary>
        protected PeripheralProxy[] myPeripheralProxiesProcesses = new PeripheralProxy[17];


        /// <summary>
        /// Pin attached to each process id by attachProcess, cleared again by detachProcess.
        /// </summary>
        protected IWireRemotePin[] myProcessPins = new IWireRemotePin[17];
        protected List<IWireRemotePin> myBitBangers;
        protected List<PeripheralProxy> myPeripheralProxies=new List<PeripheralProxy>();
        private UART myUART;
        private IOpenBELNONORVoltage myOutputPin;
        private IOpenBELNONORVoltage myInputPin;


        //peripheral connections

        public const byte PROCESSTYPE_OUTPUTPIN=1;
        public const byte PROCESSTYPE_ANALOG_OUTPUT=2;
        public const byte PROCESSTYPE_UARTIO=3;
        public const byte PROCESSTYPE_ANALOG_INPUT=4;
        public const byte PROCESSTYPE_LCD=5;
        public const byte PROCESSTYPE_TFT = 6;
        public const byte PROCESSTYPE_MAX7219 = 7;
        public const byte PROCESSTYPE_T6963 = 8;

        private const int PINCOUNT_=30;



        /// <summary>
        /// Request codes written as the first byte of each message assembled in requestBuffer; the
        /// second byte is the process id, or 0 for requests not tied to a process.
        /// </summary>
        private const byte COMMAND_PROCESS=0;
        private const byte COMMAND_ATTACH=1;
        private const int COMMAND_DETACH=2;
        private const int COMMAND_REGISTER_BIT=3;
        private const int COMMAND_UNREGISTER_BIT=4;
        private const int COMMAND_SET_SYNC_BIT=5;
        private const int COMMAND_PING = 6;
        private const int COMMAND_SET_HANDSHAKE_PINS = 7;
        private const int COMMAND_HANDSHAKE_RESPONSE = 8;

        private const int COMMAND_QUIT=255;



       
        private bool _running;


        //internal state variables
        
        private bool isFirst;

        /// <remarks>
        /// Stack of available processes.
        /// </remarks>
        private Stack<byte> processPool;

        /// <summary>
        /// Send converts a string into this array before copying it into requestBuffer, so a string
        /// can be at most 101 characters.
        /// </summary>
        private byte[] buf=new byte[101]; //reusable buffer
 
        /// <summary>
        /// Every enqueue and dequeue takes this queue's lock, because AppendRequest fills it while
        /// the packing methods drain it.
        /// </summary>
        private Queue<byte[]> requestQueue = new Queue<byte[]>() ;
        //holds packets that are ready to send
        private byte[] requestBuffer = new byte[1001];
        //messages are accumulating here before being sent
        //as packets sent over the line are <50 bytes ,but common messages (lcd write)
        //are longer we conditionally break them up with this buffer count.

        private int requestWritePos;
        /// <variable>
        /// <summary>Position in the buffer up to which we have send bytes</summary>
        /// </variable>
        private int requestReadPos;

        private IopenBELNONORProperty ptyConnection;

        //Expose CDK's public interface to version 5 BELNONOR
        private IopenBELNONORProperty ptySyncPin;
        private IopenBELNONORProperty ptyHandshakeRQPin;
        private IopenBELNONORProperty ptyHandshakeACKPin;
        private IopenBELNONORProperty ptyVirtualise;
        private IopenBELNONORProperty ptyApplication;


        private IopenBELNONORProperty ptyNets;
        private IopenBELNONORProperty ptyCols;
        private IopenBELNONORProperty ptyTieRails;
        private IopenBELNONORProperty ptyLinkRails;
        
        /// <summary>
        /// 24-bit pin words from bit-bang frames, applied in arrival order by step, at most one per
        /// 10 microseconds of simulated time.
        /// </summary>
        private Queue<int> bitBangQueue;

        private int prevSequence=0;

        private List<IOpenBELNONORVoltage> boundPeripheralPins;
        private UART UART1;
        /// <summary>
        /// Simulated time left before step may apply the next queued bit-bang word.
        /// </summary>
        private double timeSinceBitBang = 0;

        private string previusVirtualise;
        private bool svgintialised;
        private int handshakeSteps;
        private bool handshake;
        private bool isMono;
        private BoardDef board;
        private string cols;
        private string tie;
        private String defaultFootprint;
        private bool enableFootprints=false;
        private DevicePackage _package;
        private bool useRealConnection = true;

        /// <summary>
        /// The single-argument constructor starts on the VirtualShield footprint. It is the only
        /// path that sets enableFootprints, which makes the footprint choice visible as a property.
        /// </summary>
        public ICEShield(IVBBApp BELNONORApp) : this(BELNONORApp,"VirtualShield")
        {
            enableFootprints = true;
        }

        /// <summary>
        /// Sets isMono, which AppendRequest requires before it moves anything into requestQueue.
        /// </summary>
        public ICEShield(IVBBApp BELNONORApp, String defaultFootprint) : base(BELNONORApp)
        {
            this.BELNONORApp = BELNONORApp;
            isMono = true;
            board = new ICEShieldBoard();
            this.defaultFootprint = defaultFootprint;
        }
        
        /// <summary>
        /// Incoming bytes are read from Connection inside step instead; this entry point throws
        /// NotSupportedException.
        /// </summary>
        public void DataReceived(byte[] data, int start, int len)
        {
            throw new NotSupportedException();
        }
        IVBBApp BELNONORApp;
        /// <summary>
        /// The SVG is rebuilt only after initSVGRenderer has run once. After that it is rebuilt
        /// only when the column count, the tie-rails value or the footprint differs from what was
        /// last seen; cols and tie hold the last seen values.
        /// </summary>
        public override void propertyChanged()
        {
            this.useRealConnection = true;
            bool layoutChanged = false;
            if ((this.ptyCols != null) & (this.ptyLinkRails != null))
            {
                if ((this.ptyCols.Value != this.cols) | (this.ptyLinkRails.Value != this.tie))
                {
                    this.cols = this.ptyCols.Value;
                    this.tie = this.ptyLinkRails.Value;
                    layoutChanged = true;
                }
            }

            if (((this.svgintialised) & ((layoutChanged) || (!(this.previusVirtualise == this.ptyVirtualise.Value))))) 
            { 
                this.initSVGRenderer(); 
            }
        }


        /// <summary>
        /// Creates the properties in display order. The Virtualised property is always created
        /// because initSVGRenderer reads it, but it is only added to Properties when
        /// enableFootprints is set.
        /// </summary>
        public override void initialise()
        {
            this.ptyVirtualise = this.Properties.createProperty("Virtualised");
            this.ptyVirtualise.Description = "Virtualised Board";
            this.ptyVirtualise.Value = this.defaultFootprint;
            
            if (this.enableFootprints)
            {
                this.ptyVirtualise.Options.AddItem("VirtualShield");
                this.ptyVirtualise.Options.AddItem("VZ-BREAKOUT");
                this.ptyVirtualise.Options.AddItem("ICEShield");
                this.ptyVirtualise.Options.AddItem("ICEShield-WR");
                this.ptyVirtualise.Options.AddItem("BoogieBoard");
                this.ptyVirtualise.Options.AddItem("ArduinoUNO");
                this.ptyVirtualise.Options.AddItem("Amicus");
                this.ptyVirtualise.Options.AddItem("Netduino");
                this.ptyVirtualise.Options.AddItem("Uno32");

                this.Properties.add(ptyVirtualise);
            }

            // Pin choices are the Arduino numbers 0 to 13 as text. wirePins parses them with
            // Convert.ToInt32 and maps them through the package, so "none" is the only non-numeric
            // option and is checked first.
            ptySyncPin = this.Properties.createProperty("Wait Pin");
            ptySyncPin.Value = "none";
            ptySyncPin.Options.AddItem("none");

            for (int i=0;i<=13;i++)
            {
                ptySyncPin.Options.AddItem(Convert.ToString(i));
            }
            Properties.add(ptySyncPin);


            ptyHandshakeRQPin = Properties.createProperty("Synch Request Pin");
            ptyHandshakeRQPin.Description = "Request a synchronisation by driving this pin high ( is ICEShield Input ) when the request is detected the Synch Ready Pin will pulse high and then low once synchnoization is complete.";
            ptyHandshakeRQPin.Value = "none";
            ptyHandshakeRQPin.Options.AddItem("none");
            for (int i = 0; i <= 13; i++)
            {
                ptyHandshakeRQPin.Options.AddItem(Convert.ToString(i));
            }
            Properties.add(ptyHandshakeRQPin);

            ptyHandshakeACKPin = Properties.createProperty("Synch Ready Pin");
            ptyHandshakeACKPin.Description = "Synchronization ready pin ( is ICEShield Output ) pulses HIGH when Synch Reqeust pin is HIGH and then LOW when synchronization is complete";
            ptyHandshakeACKPin.Value = "none";
            ptyHandshakeACKPin.Options.AddItem("none");
            for (int i = 0; i <= 13; i++)
            {
                ptyHandshakeACKPin.Options.AddItem(Convert.ToString(i));
            }
            Properties.add(ptyHandshakeACKPin);
            
         
            ptyConnection = this.Properties.createProperty("Connection");
            ptyConnection.Value = "USB";
            ptyConnection.Options.AddItem("USB");
            ptyConnection.Description = "(visible = false)";
            Properties.add(ptyConnection);


           
            ptyNets = Properties.createProperty("Nets");
            ptyNets.Value = "OFF";
            ptyNets.Options.AddItem("ON");
            ptyNets.Options.AddItem("OFF");
            Properties.add(ptyNets);

            ptyCols = Properties.createProperty("Columns");
            ptyCols.Description = "The number of Columns in the PCB. ";
            ptyCols.Options.AddItem("10");
            ptyCols.Options.AddItem("20");
            ptyCols.Options.AddItem("30");
            ptyCols.Options.AddItem("40");
            ptyCols.Options.AddItem("50");
            ptyCols.Options.AddItem("60");
            ptyCols.Options.AddItem("70");
            ptyCols.Options.AddItem("80");
            ptyCols.Options.AddItem("90");
            ptyCols.Options.AddItem("100");
            ptyCols.Value = "30";
            Properties.add(ptyCols);

            ptyLinkRails = this.Properties.createProperty("Tie Rails");
            ptyLinkRails.Options.AddItem("True");
            ptyLinkRails.Options.AddItem("False");
            ptyLinkRails.Value = "True";
            Properties.add(ptyLinkRails);        
            
        }
        /// <summary>
        /// Returns the 1-based position of a pin code in pinCodes, or -1 when the code is absent;
        /// for example, code 21 sits at index 7 and yields 8.
        /// </summary>
        private int getIndex(int v)
        {
            for (int i=0;i<=pinCodes.Length-1;i++)
            {
                if (pinCodes[i] == v)
                { 
                return i+1; 
                }
            
            }
         
            return -1;
        }

        /// <summary>
        /// A response sink whose append discards what it is given.
        /// </summary>
        public class ResponseStream
        {
            public void append(string response)
            {
            }
        }

        /// <summary>
        /// Frames a process update as COMMAND_PROCESS, the process id and the caller's bytes, then
        /// queues it. Holding the requestBuffer lock keeps concurrent callers from interleaving
        /// bytes in the shared buffer.
        /// </summary>
        public void processChange(byte processId, params byte[] param)
        {
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_PROCESS);
                writeRequestByte(processId);
                writeRequestBytes(param, 0, param.Length);
                AppendRequest();
            }
        }
        
        /// <summary>
        /// Takes the next free id from processPool, records the pin for it and queues an attach
        /// message of command, id, type and optional parameters. Ids come out last-in first-out, so
        /// after initialiseRuntime the first attach gets 10 and the next 9. An eleventh attach
        /// without a detach pops an empty stack, which throws InvalidOperationException.
        /// </summary>
        public byte attachProcess(IWireRemotePin pin, byte processType,  params byte[] param)
        {
            byte processId = processPool.Pop();
            myProcessPins[processId] = pin;
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_ATTACH);
                writeRequestByte(processId);
                writeRequestByte(processType);
                if (param.Length != 0)
                {
                    writeRequestBytes(param, 0, param.Length);
                }
                AppendRequest();
            }
            return processId;
        }


        /// <summary>
        /// Clears the id's pin and returns the id to the pool before queueing the detach message,
        /// so the very next attachProcess reuses that id.
        /// </summary>
        public byte detachProcess(byte processId)
        {
            myProcessPins[processId] = null;
            processPool.Push(processId); //a bit cheeky - should just remove it from tail end
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_DETACH);
                writeRequestByte(processId);
                AppendRequest();
            }
            return processId;
        }


        /// <summary>
        /// The message carries a 0 in the id slot, then the pin's code and its logical number. pin
        /// must be below 20 to index pinCodes, and v is not sent.
        /// </summary>
        public void registerPinAsSampledDigitalPin(int pin,IOpenBELNONORVoltage v)
        {
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_REGISTER_BIT);
                writeRequestByte(0);
                writeRequestByte(Convert.ToByte(pinCodes[pin]));
                writeRequestByte(Convert.ToByte(pin));

                AppendRequest();
            }
        }

        /// <summary>
        /// Unlike registerPinAsSampledDigitalPin, this sends the given number as is, without
        /// looking up a pin code; wirePins passes a package-mapped pin.
        /// </summary>
        public void setSyncPin(int pin)
        {
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_SET_SYNC_BIT);
                writeRequestByte(0);
                writeRequestByte(Convert.ToByte(pin));
                AppendRequest();
            }
        }
        
        /// <summary>
        /// Sends the request pin and the ready pin in that order after a 0 in the id slot;
        /// Convert.ToByte throws OverflowException for numbers above 255.
        /// </summary>
        public void setHandshakePins(int rq,int ack)
        {
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_SET_HANDSHAKE_PINS);
                writeRequestByte(0);
                writeRequestByte(Convert.ToByte(rq));
                writeRequestByte(Convert.ToByte(ack));

                AppendRequest();
            }
        }
        /// <summary>
        /// Queued by step once the handshake countdown reaches 0 with no bit-bang words waiting.
        /// </summary>
        public void sendHandshakeACK()
        {
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_HANDSHAKE_RESPONSE);
                writeRequestByte(0);
                AppendRequest();
            }
        }
        /// <summary>
        /// Sends only the pin code after the 0 id slot, without the logical number that
        /// registration includes.
        /// </summary>
        public void unregisterPinAsSampledInputPin(int pin)
        {
            lock (this.requestBuffer)
            {
                writeRequestByte(COMMAND_UNREGISTER_BIT);
                writeRequestByte(0);
                writeRequestByte(Convert.ToByte(pinCodes[pin]));
                AppendRequest();
            }
        }

        /// <summary>
        /// Copies bytes 0 up to requestWritePos into a new array sized exactly to the message, then
        /// resets the write position so the next message starts at 0. With isMono false the bytes
        /// would stay, and the next message would be appended to them.
        /// </summary>
        private void AppendRequest()
        {
        
            if (isMono)
            {
                byte[] message = new byte[requestWritePos];
                Array.Copy(requestBuffer, 0, message, 0, requestWritePos);
                lock (this.requestQueue)
                {
                    requestQueue.Enqueue(message);
                }
                requestWritePos= 0;
            }
        }
        /// <summary>
        /// Shifts the pending message right by one and writes b at index 0, so a leading byte can
        /// be added after the body is built; with 3 bytes pending, bytes 0 to 2 move to 1 to 3.
        /// </summary>
        private void insertRequestByte(byte b)
        {
            if (requestWritePos > 0)
            {
                for (int i = requestWritePos; i >= 1; i--)
                {
                    requestBuffer[i] = requestBuffer[i - 1];
                }
            }
            requestBuffer[0] = b;
            requestWritePos++;
        }
        /// <summary>
        /// A write past the 1001-byte buffer raises an exception that is caught, so that byte is
        /// dropped and requestWritePos stays where it was.
        /// </summary>
        private void writeRequestByte(byte b)
        {
            try
            {

                requestBuffer[requestWritePos] = b;
                requestWritePos++;
            }
            catch (Exception) { }

        }
        
        /// <summary>
        /// Copies count bytes at the write position. If they would not fit, Array.Copy throws
        /// before copying; the exception is caught, nothing is written and the position is
        /// unchanged.
        /// </summary>
        private void writeRequestBytes(byte[] sendBuffer,int offset, int count)
        {
            try
            {
                Array.Copy(sendBuffer, offset, requestBuffer, requestWritePos, count);           
                requestWritePos += count;
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Converts each character to one byte through buf and appends the bytes to the pending
        /// message without calling AppendRequest. Characters above 255 make Convert.ToByte throw
        /// OverflowException.
        /// </summary>
        private void Send(String msg)
        {
            int ml=msg.Length-1;
            for (int i=0;i<=ml;i++)
            {
                buf[i] = System.Convert.ToByte(msg[i]);
            }
            writeRequestBytes(buf,0, msg.Length);
        }

        /// <summary>
        /// Identity map of 100 entries where entry i holds i.
        /// </summary>
        public static int[] createPinMap()
        {
            int[] l = new int[100];

            for (int i = 0; i < 100; i++)
            {
                l[i] = i;
            }
            return l;
        }

      


        /// <summary>
        /// Loads the graphic named Platform.&lt;footprint&gt;.XML and selects the footprint
        /// package: V18-26K22 gets its own package, and every other value gets the Arduino UNO
        /// package. wirePins calls _package.MapArduinoPin, so this must run before pins are wired.
        /// </summary>
        public override void initSVGRenderer()
        {

            IopenVBBSVG d;

            d = base.SVG;
            this.previusVirtualise = ptyVirtualise.Value;
            

            d.SetActiveGraphic(d.createGroup(BELNONORApp.PlatformToolkit.GetStringResource("Platform." + this.previusVirtualise + ".XML")));


            if (previusVirtualise == "V18-26K22")
            {
                _package = new com.solvaria.sim.components.uVM.footprints.V18O26K22Package(_solutionInfo);
            }
            else
            {
                _package = new com.solvaria.sim.components.uVM.footprints.ArduinoUNOEmPackage(_solutionInfo);
            }

            _package.Load();
            



            svgintialised = true;
        }

        /// <summary>
        /// While a handshake is pending, the countdown is reset to its start value here. The
        /// elapsed time is then passed to each bit-banged pin, each peripheral proxy and myUART.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            if (handshake)
            { handshakeSteps = HANDSHAKE_STEP_UNTIL_SETTLED; }


            // The foreach casts each entry to RemotePin, so myBitBangers may only hold RemotePin
            // instances.
            foreach (RemotePin p in myBitBangers)
            {
                p.Sweep(elapsedTime);
            }

            foreach (PeripheralProxy pp in this.myPeripheralProxies)
            {
                pp.sweepPins(elapsedTime);
            }


            if (myUART != null) { myUART.sweepPins(elapsedTime); }


        }

        /// <summary>
        /// Write-only: assigning a word hands the same whole 24-bit value to every pin in
        /// myBitBangers.
        /// </summary>
        private int BitBangedBits
        {
            set
            {

                foreach (RemotePin each in myBitBangers)
                {
                    each.BangBit = value;
                }
            }
        }
        /// <summary>
        /// Builds a 32-character string with the least significant bit first; 5 gives "101"
        /// followed by 29 zeros.
        /// </summary>
        private String getBinary(int v)
        {
            String s = "";
            for (int i = 0; i <= 31; i++)
            {

                if ((v & 0x1) == 0) { s = s + "0"; } else { s = s + "1"; }
                v = v >> 1;

            }
            return s;
        }
        
        /// <summary>
        /// Created and connected in ConnectToICEShield; step reads every incoming frame from it.
        /// </summary>
        public USB.LornedexIO.ICEShieldProtocol Connection { set; get; }
            
        

        /// <summary>
        /// The frame layout is process id, length, then that many payload bytes. Peek(1) reads the
        /// length without consuming it, and the frame is taken only once all of it is available.
        /// For example, id 3 with length 4 needs 6 bytes: Skip(2) drops the header and the proxy
        /// reads the 4 payload bytes. An id with no registered proxy, including 0, throws Corrupt
        /// Data Stream before anything is read.
        /// </summary>
        private bool PeripheralsHandled(int processId)
        {
            if (myPeripheralProxiesProcesses[processId] == null) { throw new Exception("Corrupt Data Stream"); }
            int len = Connection.Peek(1);

            if (len == -1) { 
            //no data there yet...
                return false; 
            }

            if (Connection.Available() >= len+2)
            {
                Connection.Skip(2);
                myPeripheralProxiesProcesses[processId].HandleResponse(this.Connection, len);
                return true;
            }
            return false;

        }


        /// <summary>
        /// A bit-bang frame is 5 bytes: the command, a sequence byte, then one byte each for ports
        /// A, B and C. The word is A&lt;&lt;16 + B&lt;&lt;8 + C, so bytes 0x20, 0x01, 0x04 give
        /// 0x200104, setting bits 21 (D7), 8 (D9) and 2 (D3). Nothing is consumed until all five
        /// bytes have arrived.
        /// </summary>
        private bool BitBangingHandled()
        {
            if (Connection.Available() >= 5)
            {
                Connection.Skip(1);

                int sequence = Connection.Pop();
                int s1 = sequence + 1 & COMMAND_QUIT;
                int s2=prevSequence;
                prevSequence = sequence;
              
               
                int bitBangWord = (Convert.ToInt32(Connection.Pop()) << 16) + (Convert.ToInt32(Connection.Pop()) << 8) + (int)Connection.Pop();

                // The queue is locked because step dequeues from it under the same lock.
                lock (this.bitBangQueue)
                {
                   

                        bitBangQueue.Enqueue(bitBangWord);
                 
                }
                return true;

            }
            return false;

        }

        /// <summary>
        /// A handshake frame is the single command byte; consuming it starts the countdown that
        /// step runs before acknowledging.
        /// </summary>
        private bool HandshakeHandled()
        {
            Connection.Pop();

            handshakeSteps = HANDSHAKE_STEP_UNTIL_SETTLED;
            handshake = true;
            return true;
        }
        /// <summary>
        /// Each call first advances a pending handshake, then parses every complete incoming frame,
        /// then applies at most one queued bit-bang word. It returns the largest time step the
        /// simulator may take next.
        /// </summary>
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {


            // The countdown advances only on calls where no bit-bang words are waiting. From 3 it
            // reaches 0 after three such calls, and the ACK goes out on the fourth, leaving
            // handshakeSteps at -1, unless sweepPins resets the count in between.
            if ((handshake) & (this.bitBangQueue.Count == 0))
            {

                if (handshakeSteps == 0)
                {
                    sendHandshakeACK();
                    handshake = false;
                }
                handshakeSteps--;
            }



            bool process = true;


            // Parsing stops when no byte is waiting or a handler finds its frame incomplete, which
            // leaves the partial frame for the next step. Any first byte that is not a process id,
            // H or B throws Data Corrupt.
            while (process)
            {
                int command = Connection.Peek();

            if (command == -1)
            {
                process = false;
                continue;
            }

           
            if (command <= MAX_PROCESSES) { process = this.PeripheralsHandled(command); continue; }
            
            if (command == COMMAND_HANDSHAKE) { process = this.HandshakeHandled(); continue; }

            if (command == COMMAND_BITBANG) { process = this.BitBangingHandled(); continue; }

            throw new Exception("Data Corrupt");           
            }




           


            // Elapsed time counts down to the next word. When it runs out, one word is applied and
            // the delay restarts at 10 microseconds.
            timeSinceBitBang -= elapsed;
            if (timeSinceBitBang <= 0) 
            {
                
                lock (this.bitBangQueue)
                {
                
                    if (bitBangQueue.Count > 0)
                    {
                        
                        this.BitBangedBits = bitBangQueue.Dequeue();
                        timeSinceBitBang = 10E-6;
                    
                    }
                }

            }

            // With words still queued, the step is cut to the time until the next word, and each
            // UART may shorten it further. For example, an elapsed 4 microseconds leaves 6 of the
            // 10, so 6 microseconds is returned unless a UART asks for less.
            double minstepSize = .001; //don't go below 1mS intitially


            if (bitBangQueue.Count > 0) { minstepSize = timeSinceBitBang; }





            if (UART1!=null){ minstepSize = System.Math.Min(minstepSize, UART1.Step(elapsed)); }
            if (myUART != null) {  minstepSize = System.Math.Min(minstepSize, myUART.Step(elapsed)); }
            return minstepSize;


        }


        /// <summary>
        /// Records a pin as owned by a peripheral, at most once; configureDigitalIO skips every pin
        /// in this list.
        /// </summary>
        private void bindPin(IOpenBELNONORVoltage v)
        {
            if (!boundPeripheralPins.Contains(v))
            {
                boundPeripheralPins.Add(v);
            }
        }
        /// <summary>
        /// Port pins 1 and 2 are Tx and Rx. Rx qualifies when it has a UART sink, and Tx only when
        /// its data source is exactly of type UART. If either qualifies, a UART process is attached
        /// with the parameter 0x01 followed by the baud rate's high and low bytes, and its proxy is
        /// registered under the returned id.
        /// </summary>
        private void configureUART1(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            UART1 = null;
            IOpenBELNONORVoltage Tx = portInterface.getPin(1);
            IOpenBELNONORVoltage Rx = portInterface.getPin(2);

            Type t=new UART().GetType();

            IOpenBELNONORVoltage realRx = null;
            IOpenBELNONORVoltage realTx = null;


            if ((Rx != null) && (Rx.ContainsSinkType(t))) { realRx = Rx; bindPin(realRx); }

            if (
                (Tx != null) && (Tx.DataSource()!=null) && (t.Equals(Tx.DataSource().GetType()))
                ) { realTx = Tx; bindPin(realTx); }


            if ((realRx != null) || (realTx != null))
            {
            UART1 = new UART(this, realRx, realTx, 115200, true);


            byte processId = this.attachProcess(null,PROCESSTYPE_UARTIO, 0x01, System.Convert.ToByte(UART1.Baud >> 8), System.Convert.ToByte(UART1.Baud & 0xFF));

            UARTProxy peripheral = new UARTProxy(null, this, processId, UART1);

            this.myPeripheralProxiesProcesses[processId] = peripheral;
            myPeripheralProxies.Add(peripheral);
            }




        }


        /// <summary>
        /// Checks pin 10 for an HD44780 sink; when one is found, only that pin is bound and an LCD
        /// process and proxy are set up for the sink.
        /// </summary>
        private void configureLCD(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            IOpenBELNONORVoltage Reset = portInterface.getPin(10);



            if (Reset != null)
            {
                Type lcdType = new VZ_HD44780().GetType();

                if (Reset.ContainsSinkType(lcdType))

                {
                    this.bindPin(Reset);
                    byte processId = this.attachProcess(null,PROCESSTYPE_LCD);

                    LCDProxy peripheral = new LCDProxy(null, this, processId, (VZ_HD44780)Reset.GetTypedSink(lcdType));

                    this.myPeripheralProxiesProcesses[processId] = peripheral;
                    myPeripheralProxies.Add(peripheral);

            }
            }





        }


        /// <summary>
        /// Pin 14 with a TFT sink gets a TFT process. configureSPI checks the same pin first, so a
        /// pin carrying both sink types gets both processes.
        /// </summary>
        private void configureTFT(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            IOpenBELNONORVoltage CS = portInterface.getPin(14);



            if (CS != null)
            {
                Type t = new VZ_TFT().GetType();

                if (CS.ContainsSinkType(t))
                {
                    this.bindPin(CS);
                    byte processId = this.attachProcess(null, PROCESSTYPE_TFT);

                    TFTProxy peripheral = new TFTProxy(null, this, processId, (VZ_TFT)CS.GetTypedSink(t) );

                    this.myPeripheralProxiesProcesses[processId] = peripheral;
                    myPeripheralProxies.Add(peripheral);
                }
            }



        }

        /// <summary>
        /// Lets a proxy created elsewhere take a process id. The proxy is stored by id, for routing
        /// incoming frames, and in the list that sweepPins walks.
        /// </summary>
        public byte RegisterProcess(PeripheralProxy proxy, byte processType)
        {
            byte processId = this.attachProcess(null, processType);

            this.myPeripheralProxiesProcesses[processId] = proxy;
            myPeripheralProxies.Add(proxy);
            return processId;
        }



        /// <summary>
        /// Binds pins 14 and 8 when pin 14 has an SPI sink, and attaches the sink as a MAX7219
        /// process.
        /// </summary>
        private void configureSPI(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {   //pin 14 CS
            // pin MOSI 8 
            IOpenBELNONORVoltage CS = portInterface.getPin(14);



            if (CS != null)
            {
                Type t = new VZ_SPI().GetType();

                if (CS.ContainsSinkType(t))
                {
                    this.bindPin(CS);
                    this.bindPin(portInterface.getPin(8));
                    byte processId = this.attachProcess(null, PROCESSTYPE_MAX7219);

                    SPIProxy peripheral = new SPIProxy(null, this, processId, (VZ_SPI)CS.GetTypedSink(t));

                    this.myPeripheralProxiesProcesses[processId] = peripheral;
                    myPeripheralProxies.Add(peripheral);
                }
            }



        }
        /// <summary>
        /// Scans pins 1 to count()-1 and uses only the first one carrying a T6963 sink. Every pin
        /// that display registered is bound, so digital IO leaves those pins alone.
        /// </summary>
        private void configureT6963(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {   
            Type sink = new VZ_T6963().GetType();


            List<IOpenBELNONORVoltage> boundpins=new List<IOpenBELNONORVoltage>();
            
            for(int i=1;i<=portInterface.count()-1;i++)
            { 
            IOpenBELNONORVoltage ap = portInterface.getPin(i);
                if ((ap != null) && (ap.ContainsSinkType(sink)))
                {
                    VZ_T6963 t = (VZ_T6963)ap.GetTypedSink(sink);
                    foreach (IOpenBELNONORVoltage p in t.RegisteredPins)
                    {
                        this.bindPin(p);
                    }

                    byte processId = this.attachProcess(null, PROCESSTYPE_T6963);

                    T6963Proxy peripheral = new T6963Proxy(null, this, processId, t);

                    this.myPeripheralProxiesProcesses[processId] = peripheral;
                    myPeripheralProxies.Add(peripheral);
                    return;
                }


         }

            return;




        }


     

        /// <summary>
        /// Resets the per-wiring state. The pool receives ids 1 to 10, so at most ten processes can
        /// be attached at once, and the proxy table becomes 31 entries. Runs on every wirePins
        /// call, including disconnect, so proxies, bound pins and bit-bang words from a previous
        /// wiring are dropped.
        /// </summary>
        private void initialiseRuntime()
        {
            // 1. This is where you resurrect/initialize the runtime environment....

            



            this.bitBangQueue = new Queue<int>();
            this.boundPeripheralPins = new List<IOpenBELNONORVoltage>();
            this.myPeripheralProxies = new List<PeripheralProxy>();
            this.myPeripheralProxiesProcesses = new PeripheralProxy[31];
            this.myBitBangers = new List<IWireRemotePin>();
            this.processPool = new Stack<byte>();
            for (int i = 1; i <=10; i++)
            { this.processPool.Push((byte)i); }


            //This only works for mono. 
            //For .net, we require a two phase start up so that the port to virtual breadbaord can be established before sending anything.

            
            
                isFirst=!isMono;
                requestWritePos = 0;
            

        }

        public override void Dipose()
        {
            base.Dipose();
        }

        /// <summary>
        /// Pin 28 is driven as a fixed 0 and pin 29 as a fixed 1, with this component as the
        /// source.
        /// </summary>
        private void connectVDD_VSS(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
       
            IOpenBELNONORVoltage VSS = portInterface.getPin(28);
            IOpenBELNONORVoltage VDD = portInterface.getPin(29);

            if (VSS != null)
            { VSS.RegisterAsFixedVoltageSource(this, 0); }

            if (VDD != null)
            { VDD.RegisterAsFixedVoltageSource(this, 1); }

        }

        /// <summary>
        /// Walks logical pins 0 to 29 and maps each through the package. A remote pin is created
        /// only when the mapped port pin exists, is not bound to a peripheral and the logical
        /// number is below 20. Each created pin also registers this component for source and sink
        /// changes and joins the bit-bang list.
        /// </summary>
        private void configureDigitalIO(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {

            myBitBangers = new List<IWireRemotePin>();

            for (int i = 0; i < PINCOUNT_; i++)
            {
                int j = _package.MapArduinoPin(i);

                IOpenBELNONORVoltage p = portInterface.getPin(j);
                if ((p!=null)&& (!boundPeripheralPins.Contains(p)) && (i < pinCodes.Length))
                {
                    myRemotePins[i] = new RemotePinImpl(this, i, pinCodes[i], p,board,false);

                    p.RegisterAsSourceSinkListener(this);

                    this.myBitBangers.Add(myRemotePins[i]);
                }



            }



        }

      

        /// <summary>
        /// A null portInterface means disconnection and only resets the runtime; static analysis
        /// returns before anything is reset. Peripheral shields and UART1 are configured before
        /// configureDigitalIO so that the pins they bind stay out of the bit-bang list. The
        /// connection is opened only after all configuration messages are queued.
        /// </summary>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            //passed in == null if its a case of disconnecting the component....
            if (portInterface == null)
            {
                initialiseRuntime();
                return;
            }
            

            //we are not wiring the pins for real so get out of here.....
            if (errors.IsStaticAnalysis) { return; }

            initialiseRuntime();



            // The stored option is an Arduino number; it is mapped to the package's pin before
            // being sent.
            if ((ptySyncPin.Value != "none"))
            {
                setSyncPin(_package.MapArduinoPin(Convert.ToInt32(ptySyncPin.Value)));
            }


            // Both pins must be set; with only one chosen, no handshake pins are sent.
            if ((ptyHandshakeACKPin.Value != "none")
               & (ptyHandshakeRQPin.Value != "none")
                )
            {
                setHandshakePins(_package.MapArduinoPin(Convert.ToInt32(ptyHandshakeRQPin.Value)), _package.MapArduinoPin(Convert.ToInt32(ptyHandshakeACKPin.Value)));
            }

            //these use the API in a test specific way so i controlled it here nit on hte result
            configureVZShields(portInterface, errors); //need to be before the code that dynamically registers	
            configureUART1(portInterface, errors);

            configureDigitalIO(portInterface, errors);
            
           
         

            //register will count pins and light LEDs
           ConnectToICEShield(portInterface, errors);

           


           
            

          
            connectVDD_VSS(portInterface, errors);


          

        }

        
        private void configureVZShields(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {

            configureSPI(portInterface, errors);
            configureLCD(portInterface, errors);
            configureTFT(portInterface, errors);
            configureT6963(portInterface, errors);
        }

        /// <summary>
        /// Returns a new array holding a followed by b.
        /// </summary>
        private byte[] Merge(byte[] a, byte[] b)
        {
            byte[] c = null;
            c = new byte[(a.Length + b.Length)];
            Array.Copy(a, c, a.Length);
            Array.Copy(b, 0, c, a.Length, b.Length);
            return c;
        }

        /// <summary>
        /// Joins queued messages into one Base64 string. The first message is always taken whatever
        /// its size, and later ones are added while the total stays below 45 bytes. With 20, 20 and
        /// 10 bytes queued, the first two merge into 40 and the third, which would reach 50, waits
        /// for the next packet. An empty queue leaves joined null, which Convert.ToBase64String
        /// rejects with ArgumentNullException.
        /// </summary>
        private String PackNextRequest()
        {
            byte[] joined = null;

            while (this.requestQueue.Count > 0)
            {


                if (joined == null)
                {
                    lock (this.requestQueue)
                    {
                        joined = this.requestQueue.Dequeue();
                    }
                    continue;
                }

                //we havent reached the packet size
                if ((joined.Length + requestQueue.Peek().Length) >= (USB_PACKET_SIZE - 5)) { break; }

                byte[] message = null;

                lock (this.requestQueue)
                {
                    message = this.requestQueue.Dequeue();

                }
                joined = Merge(joined, message);


            }


            return System.Convert.ToBase64String(joined);


        }

        /// <summary>
        /// Marks the component running and opens a new protocol connection bound to this instance.
        /// </summary>
        private void ConnectToICEShield(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            if (errors.IsStaticAnalysis) { return; }

            

            this.IsRunning = true;
            Connection= new ICEShieldProtocol(this);
            
            Connection.Connect();
            

           


        }







        /// <summary>
        /// Thirty logical pins, matching the loop bound in configureDigitalIO.
        /// </summary>
        public override int PinCount
        {
            get { return PINCOUNT_;}
        }

        /// <summary>
        /// Rips up every proxy in the process table before marking the component stopped.
        /// </summary>
        public override void ripUp()
        {
            base.ripUp();
            foreach (PeripheralProxy pp in this.myPeripheralProxiesProcesses)
            {
                if (pp != null)
                { pp.RipUp(); }
            }

            this.IsRunning = false;
        }
        /// <summary>
        /// Set while notifyRegistrationChanged runs, so a change it triggers does not re-enter it.
        /// </summary>
        bool processingCHange = false;

        /// <summary>
        /// Lists the bytes as decimal numbers, each followed by a comma, so {1, 2} gives "1,2,".
        /// </summary>
        private string csv(byte[] bytes)
        {
            string v = "";
            for (int i = 0; i <= (bytes.Length - 1); i++)
            {
                v = v + Convert.ToString(bytes[i]) + ",";

            }
            return v;
        }
         /// <summary>
         /// For each index from 1 to 30 whose entry in myPins is v, notifies the matching remote
         /// pin and adds it back to myBitBangers if it is missing. The Contains check keeps a pin
         /// from being swept twice.
         /// </summary>
         public void notifyRegistrationChanged(IOpenBELNONORVoltage v)
        {
            if (processingCHange) { return; }
            processingCHange = true;

             
            if (v == this) { return; }
            for (int i = 1; i <= PINCOUNT_; i++)
            { 
                if (myPins[i]==v)
                {
                    myRemotePins[i].notifyRegistrationChanged();
                    if (!myBitBangers.Contains(myRemotePins[i]))
                    {
                        myBitBangers.Add(myRemotePins[i]);
                    
                    }
                    
                }
            
            }




            	
              processingCHange = false;
              
		}

         /// <summary>
         /// Explicit interface entry point that forwards to notifyRegistrationChanged.
         /// </summary>
         void IopenBELNONORSourceSinkRegistrationListener.notifyChanged(IOpenBELNONORVoltage v)
         {
             //component has changed - so this is time to restack....?
             notifyRegistrationChanged(v);
         }
       
        #region VBBIO Synchronous Methods

        public void dataSent(int bufferSize)
        {
             
        }

        /// <summary>
        /// Returns this component itself.
        /// </summary>
        public IopenBELNONORInterface GetComponent()
        {
            return this;
        }

        public void registerPinAsSampledAnalogPin(int pin, IOpenBELNONORVoltage v)
        { 
         //already done in the DIO call as its sampled for both...
        }

        public void registerPWMPin(IWireRemotePin pin)
        {
            
        }

        public void unregisterPWMPin(IWireRemotePin pin)
        {
            
        }

        public void AnalogWriteReport(int pin, int value)
        {
            
        }

        public void DigitalWriteReport(int pin, int value)
        {
            
        }

        public void DigitalWrite(int pin, int value)
        {
            
        }

        public void AnalogWrite(int pin, int value)
        {
            
        }

        public void PinMode(int pin, int value)
        {
            
        }

        /// <summary>
        /// Throws NotSupportedException on every read.
        /// </summary>
        public BelnonorIODevice Device
        {
            get { throw new NotSupportedException(); }
        }
         
        #endregion



        public bool IsRunning
        {
            get
            {
                return _running;
            }

            set
            {
                _running = value;
            }
        }

        #region IBelnonorIOConnection Members

        #region IBelnonorIOConnection Members


        /// <summary>
        /// Uses the same packing rule as PackNextRequest (the first message, then others while the
        /// total stays below 45 bytes) but returns the raw bytes, or null when the queue is empty.
        /// </summary>
        public byte[] PackNextRequestArray()
        {
            byte[] joined = null;

            while (this.requestQueue.Count > 0)
            {
                

                if (joined == null)
                {
                    lock (this.requestQueue)
                    {
                        joined = this.requestQueue.Dequeue();
                        continue;
                    }
                    
                }

                //we havent reached the packet size
                if ((joined.Length + requestQueue.Peek().Length) >= (USB_PACKET_SIZE - 5)) { break; }

                byte[] message = null;

                lock (this.requestQueue)
                {
                    message = this.requestQueue.Dequeue();

                }
                joined = Merge(joined, message);
               
            }

            return joined;
        }

        #endregion

        #endregion
        #region BelnonorIOConnection Members



        /// <summary>
        /// Throws NotSupportedException.
        /// </summary>
        public void PulseGenerator(int pin, int dutyMicrosSeconds, int pulseWidthMicrosSeconds)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
