/*
 * Simulates a graphic LCD controller driven over an 8-bit data bus and control pins, keeping a
 * 1024-byte video memory that is painted onto a 128 by 64 monochrome bitmap. wirePins must run
 * first: it looks up and registers the pins, after which sweepPins watches the chip-select, read
 * and write strobes on each sweep. A write strobe with CD high goes to processCommand, and one
 * with CD low goes to processData, which either queues parameter bytes in dataStack for the next
 * command or, in auto-write mode, stores them straight into video memory. Read strobes put queued
 * status and data bytes from outStack onto the bus. Setting the address pointer to 0 repaints the
 * bitmap, and drawDirect or drawDirect2 scale that bitmap onto the host graphics.
 */
using System;
using System.Drawing;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.display.lcd
{
    /// <summary>
    /// Simulated controller component whose bitmap is created lazily by the first drawDirect or
    /// drawDirect2 call, so painting does nothing before that.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class T6963 : OpenBELNONORComponent
    {
        // Commands:

        // set cursor pointer
        private const int CMD_SETCURSOR = 33;
        // set offset register
        private const int CMD_SetOffsetRegister = 34;
        //Set Address Pointer
        private const int CMD_SetAddressPointer = 36;
        //Set Text Home Address
        private const int CMD_SetTextHomeAddress = 64;
        //Set Text Area
        private const int CMD_SetTextArea = 65;
        //Set Graphic Home Address
        private const int CMD_SetGraphicHomeAddress = 66;
        //Set Graphic Area
        private const int CMD_SetGraphicArea = 67;
        //Mode Set - OR
        private const int CMD_ORMode = 128;
        //Mode Set - XOR
        private const int CMD_XORMode = 129;
        //Mode Set - AND
        private const int CMD_ANDMode = 131;
        //Text Attribute Mode Set - OR
        private const int CMD_TextAttributeMode = 132;
        //Mode Set - Internal CG ROM
        private const int CMD_InternalCGROM = 128;
        //Mode Set - External CG RAM
        private const int CMD_ExternalCGRAM = 136;
        //Display Mode - Display Off
        private const int CMD_DisplayOff = 144;
        //Display Mode - Cursor on, blink off
        private const int CMD_CursorOnBlinkOff = 146;
        //Display Mode - Cursor on, blink on
        private const int CMD_CursorOnBlinkOn = 147;
        //Display Mode - Text on, Graphics off
        private const int CMD_TextOnGraphicOff = 148;
        //Display Mode - Text off, graphics on
        private const int CMD_TextOffGraphicOn = 152;
        //Display Mode - Text on, graphics on
        private const int CMD_TextOnGraphicOn = 150;         // 144 + 6
        //Data auto write
        private const int CMD_DataAutoWrite = 176;
        //Data auto read
        private const int CMD_DataAutoRead = 177;
        //Data autoreset
        private const int CMD_DataAutoReset = 178;
        //Data write and increment
        private const int CMD_DataWriteAndInc = 192;
        //Data read and increment
        private const int CMD_DataReadAndInc = 193;
        //Data write and decrement
        private const int CMD_DataWriteAndDec = 194;
        //Data read and decrement
        private const int CMD_DataReadAndDec = 195;
        //Data Write only
        private const int CMD_DataWriteOnly = 196;
        //Data Read Only
        private const int CMD_DataReadOnly = 197;
        //Screen Peek
        private const int CMD_ScreenPeak = 224;
        //Screen Copy
        private const int CMD_ScreenCopy = 232;
        /// <summary>
        /// The sixteen bit commands form two runs: 240 plus n clears bit n and 248 plus n sets bit
        /// n, each applied to the byte at the address pointer.
        /// </summary>
        private const int CMD_BitClear0 = 240;
        private const int CMD_BitClear1 = 241;
        private const int CMD_BitClear2 = 242;
        private const int CMD_BitClear3 = 243;
        private const int CMD_BitClear4 = 244;
        private const int CMD_BitClear5 = 245;
        private const int CMD_BitClear6 = 246;
        private const int CMD_BitClear7 = 247;
        private const int CMD_BitSet0 = 248;
        private const int CMD_BitSet1 = 249;
        private const int CMD_BitSet2 = 250;
        private const int CMD_BitSet3 = 251;
        private const int CMD_BitSet4 = 252;
        private const int CMD_BitSet5 = 253;
        private const int CMD_BitSet6 = 254;
        private const int CMD_BitSet7 = 255;



        /// <summary>
        /// Pin numbers on the component package, passed to the port interface in wirePins; the data
        /// pins D0 to D7 are numbered 7 to 14 in order, and PinCount reports 20.
        /// </summary>
        public int CD = 4, RD = 5, WR = 6, CE = 15, RST = 16, D0 = 7, D1 = 8, D2 = 9, D3 = 10, D4 = 11, D5 = 12, D6 = 13, D7 = 14;

        // The pinout. Loaded from the XML file...
        private IopenBELNONORXmlNode myPinout;
        /// <summary>
        /// Data bus lines indexed by bit: DataPort[0] is D0, the least significant bit in readPort
        /// and writePort.
        /// </summary>
        private IOpenBELNONORVoltage[] DataPort = new IOpenBELNONORVoltage[8];

        /// <summary>
        /// Control lines looked up in wirePins; sweepPins reads CE, RD, WR and CD on each sweep.
        /// </summary>
        private IOpenBELNONORVoltage pinCD, pinRD, pinWR, pinCE, pinRST;

        // ensure that we are only in input or output mode for whole of a read/write cycle of the 8 data pins
        // sweepPins might be better done checking for active transitions of any of the pins that change the direction of the port...
        private System.Collections.Generic.List<IOpenBELNONORVoltage> allPins = null;
        /// <summary>
        /// Tracks the bus direction so setupAsInput and setupAsOutput only re-register the pins
        /// when the direction actually changes.
        /// </summary>
        private bool portIsInput = false;
        /// <summary>
        /// Parameter bytes written with CD low before a command; processCommand reads entries 0 and
        /// 1, then resets stackPos to 0, and bytes beyond the tenth are dropped.
        /// </summary>
        private int[] dataStack = new Int32[10];
        private int stackPos = 0;


        /// <summary>
        /// Address and area registers, each set by its command from two parameter bytes, low byte
        /// first.
        /// </summary>
        private int homeAddress = 0;
        private int graphicArea = 0;

        private int textHomeAddress = 0;
        private int textArea = 0;
        private bool textOn = false;
        private bool graphicOn = false;
        /// <summary>
        /// Byte offset into videoRAM used by every data write, read and bit command; writes outside
        /// 0 to 1023 are ignored.
        /// </summary>
        private int addressPointer = 0;

        /// <summary>
        /// Auto-write mode stores each data byte directly at the address pointer instead of
        /// queueing it; autoIndex counts those bytes and the mode ends after 1024.
        /// </summary>
        private bool autoWrite = false;
        private bool autoRead = false;
        private int autoIndex = 0;

        // our screen
        private IBitmap screenBitmap = null;
        // videomemory should be 1Kb...
        private byte[] videoRAM = new Byte[1024];
        // compare this to videoRAM to detect changes..
        private byte[] _previousVideoRAM = new Byte[1024];


        /// <summary>
        /// Set by each repaint of the bitmap and cleared by draw, so draw returns true once after
        /// one or more repaints.
        /// </summary>
        private bool dirty = false;

        /// <summary>
        /// Bytes waiting for read strobes: entry 0 goes out on the next RD falling edge and entry 1
        /// then moves down; outStackIndex counts how many remain.
        /// </summary>
        private int[] outStack = new int[2];
        private int outStackIndex = 0;

        private int cursorY;
        private int cursorX;

        private int offsetRegister;

        /// <summary>
        /// Values that the OR, XOR and AND mode-set commands store in drawMode.
        /// </summary>
        private const int DRAWMODE_OR = 0;
        private const int DRAWMODE_XOR = 1;
        private const int DRAWMODE_AND = 2;
        private const int DRAWMODE_TEXT = 3;
        private int drawMode;
        /// <summary>
        /// Colours created together with the bitmap in createGraphics: clear bits paint
        /// screenColor, set bits paint blackColor.
        /// </summary>
        private IColor screenColor = null;
        private IColor blackColor = null;
        /// <summary>
        /// Owner passed when registering pins as sinks or sources; it defaults to this instance and
        /// can be replaced through Parent.
        /// </summary>
        private IopenBELNONORInterface _parent;
        /// <summary>
        /// True while refreshBitmap is painting pixels inside the bitmap lock.
        /// </summary>
        private bool isdrawing;
        /// <summary>
        /// Last base64 snapshot sent through notify, so unchanged video memory is not sent twice.
        /// </summary>
        String _previousMessage = "";
        public T6963()
        {
            _parent = this;
        }

        /// <summary>
        /// Disposes the bitmap and clears the reference, so the next drawDirect or drawDirect2 call
        /// builds a new one through createGraphics.
        /// </summary>
        public override void ripUp()
        {
            base.ripUp();
            if (screenBitmap != null)
            {
                screenBitmap.Dispose();
            }
            screenBitmap = null;
        }

        /// <summary>
        /// Set this before wirePins, because the pins are registered with whatever owner _parent
        /// holds at that moment.
        /// </summary>
        public IopenBELNONORInterface Parent
        {
            set
            {
                _parent = value;
            }
        }

        /// <summary>
        /// Loads the component's SVG outline from an embedded resource and makes it the active
        /// graphic.
        /// </summary>
        public override void initSVGRenderer()
        {
            string svg = PlatformToolkit.GetStringResource("GraphicLCD.XML");
            // initialise the pinout for rendering
            this.myPinout = SVG.createGroup(svg);
            SVG.SetActiveGraphic(this.myPinout);
        }

        /// <summary>
        /// Clears the flag as it reports it, so a second call returns false until refreshBitmap
        /// runs again.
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

        public override void propertyChanged()
        {

        }
        public override void initialise()
        {
        }
        /// <summary>
        /// Returns false at the first byte that differs between video memory and the snapshot taken
        /// at the last repaint.
        /// </summary>
        private bool IsIdentical()
        {
            for (int offset = 0; offset < 1024; offset++)
            {
                if (_previousVideoRAM[offset] != videoRAM[offset])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Snapshots video memory, sends a base64 copy through notify when one is given and it
        /// differs from the last sent, then repaints all 8192 pixels under the bitmap lock. Nothing
        /// happens until the bitmap exists.
        /// </summary>
        private void refreshBitmap(IInfinityViewerNotification notify)
        {
            if (screenBitmap != null)
            {
                System.Array.Copy(videoRAM, 0, _previousVideoRAM, 0, 1024);
                if (notify != null)
                {
                    // When reached from sweepPins, notify is null and this step is skipped.
                    String current = Convert.ToBase64String(videoRAM);
                    if (current != _previousMessage)
                    {
                        notify.BELNONOR2Infinity(current);
                        this._previousMessage = current;
                    }
                }
                lock (screenBitmap)
                {
                    isdrawing = true;

                    for (int offset = 0; offset < 1024; offset++)
                    {
                        int currentByte = videoRAM[offset];
                        // Each row is 16 bytes of 8 pixels, so 128 pixels wide; for offset 17, y
                        // is 17 / 16 = 1 and x is 136 & 127 = 8.
                        int y = offset / 16;
                        int x = (offset * 8) & 127;
                        for (int pixel = 0; pixel < 8; pixel++)
                        {
                            // Bit 7 is the leftmost pixel; the byte shifts left so each bit
                            // reaches bit 7 in turn, and a set bit draws black.
                            if ((currentByte & 0x80) == 0x80)
                            {
                                screenBitmap.SetPixel(x + pixel, y, blackColor);
                            }
                            else
                            {
                                screenBitmap.SetPixel(x + pixel, y, screenColor);
                            }
                            currentByte = currentByte << 1;
                        }
                    }
                    dirty = true;
                    isdrawing = false;
                }
            }

        }
        /// <summary>
        /// Stores one byte at the address pointer without moving it; callers move the pointer. An
        /// out-of-range pointer or any exception leaves memory unchanged.
        /// </summary>
        private void writePixelData(int data)
        {
            try
            {
                // Locks on the bitmap when one exists, otherwise on video memory itself, so writes
                // made before the first draw still reach video memory.
                lock ((object)screenBitmap ?? videoRAM)
                {
                    if (addressPointer >= 0 && addressPointer < 1024)
                    {

                        videoRAM[addressPointer] = (byte)data;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Adds a critical error and registers nothing unless all thirteen pins are wired;
        /// otherwise registers the control lines as sinks, collects every pin in allPins and resets
        /// the write timing and auto-write state.
        /// </summary>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            if (!portInterface.isAllWiredPins(new Int32[] { CD, RD, WR, CE, RST, D0, D1, D2, D3, D4, D5, D6, D7 }))
            {
                errors.addCriticalError("T696C all pins need to be wired");
                return;
            }

            allPins = new System.Collections.Generic.List<IOpenBELNONORVoltage>();

            pinCD = portInterface.getPin(CD); pinRD = portInterface.getPin(RD); pinWR = portInterface.getPin(WR);
            pinCE = portInterface.getPin(CE);
            pinRST = portInterface.getPin(RST);

            if (pinCD != null)
            {
                pinCD.RegisterAsVoltageSink(_parent);
                allPins.Add(pinCD);
            }
            if (pinRD != null)
            {
                pinRD.RegisterAsVoltageSink(_parent);
                allPins.Add(pinRD);
            }
            if (pinWR != null)
            {
                pinWR.RegisterAsVoltageSink(_parent);
                allPins.Add(pinWR);
            }
            if (pinCE != null)
            {
                pinCE.RegisterAsVoltageSink(_parent);
                allPins.Add(pinCE);
            }
            if (pinRST != null)
            {
                pinRST.RegisterAsVoltageSink(_parent);
                allPins.Add(pinRST);
            }

            DataPort[0] = portInterface.getPin(D0);
            DataPort[1] = portInterface.getPin(D1);
            DataPort[2] = portInterface.getPin(D2);
            DataPort[3] = portInterface.getPin(D3);
            DataPort[4] = portInterface.getPin(D4);
            DataPort[5] = portInterface.getPin(D5);
            DataPort[6] = portInterface.getPin(D6);
            DataPort[7] = portInterface.getPin(D7);


            for (int pin = 0; pin < 8; pin++)
            {
                if (DataPort[pin] != null)
                {
                    allPins.Add(DataPort[pin]);
                }
            }
            // Forcing portIsInput false makes setupAsInput run its loop and register all eight
            // data lines as sinks; left true, it would skip them.
            portIsInput = false;
            setupAsInput();
            totalElapsedTime = 0;
            minWriteTime = double.MaxValue;
            totalData = 0;
            autoWrite = false;
            stackPos = 0;
        }

        /// <summary>
        /// Null until wirePins succeeds.
        /// </summary>
        public System.Collections.Generic.List<IOpenBELNONORVoltage> RegisteredPins
        {
            get
            {
                return allPins;
            }
        }
        /// <summary>
        /// Returns 0.1 whatever the elapsed time or step info.
        /// </summary>
        public override double step(double elapsed, IopenBELNONORStepInfo info)
        {
            // this is just for running the screen's own animation, i.e. redraw every n seconds
            return 0.1;
        }
        /// <summary>
        /// markRisingEdge holds the time of the last WR rising edge and minWriteTime the shortest
        /// gap seen between two of them; totalData counts auto-written bytes.
        /// </summary>
        private double totalElapsedTime = 0;
        private double markRisingEdge = 0;
        private double minWriteTime = 0;
        private double totalData = 0;

        /// <summary>
        /// Responds only while CE is low. RD edges take priority: a falling edge drives the bus and
        /// a rising edge returns it to input, and WR is examined only in a sweep with no RD edge.
        /// </summary>
        public override void sweepPins(double elapsedTime)
        {
            // do not respond to any commands unless we are selected

            if (pinCE.isLow())
            {
                // we do nothing if we are not selected
                // any command
                if (pinRD.FallingEdge)
                {
                    // initialise to output mode
                    if (outStackIndex == 0)
                    {
                        // Status. (BIT7 (Command Execution Capability bit) and BIT6(Data Auto Read Write Capability bit))
                        setupAsOutput(CMD_BitSet7);
                    }
                    else
                    {
                        // With nothing queued the bus carries status 255; after a read command,
                        // the first read strobe returns that status and the second returns the
                        // queued memory byte.
                        setupAsOutput(outStack[0]);
                        outStack[0] = outStack[1];
                        outStackIndex--;
                    }
                }
                else if (pinRD.RisingEdge)
                {
                    // reset everything...
                    setupAsInput();
                }
                else
                {
                    // Only the rising edge of WR latches a byte; the falling edge does nothing.
                    if (pinWR.FallingEdge)
                    {
                        // probably not used anyway...
                    }
                    else if (pinWR.RisingEdge)
                    {
                        // The first gap is measured from time 0, since markRisingEdge starts at 0.
                        double time = elapsedTime - markRisingEdge;
                        if (time < minWriteTime)
                        {
                            minWriteTime = time;
                        }
                        markRisingEdge = elapsedTime;

                        // write - see diagrams...
                        int value = readPort();
                        // CD high marks a command byte, CD low a data byte.
                        if (pinCD.isHigh())
                        {

                            processCommand(null, value);
                        }
                        else
                        {
                            processData(value);
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Combines the first two parameter bytes, low byte first: data bytes 0x00 then 0x02 give
        /// 0x0200, which is 512.
        /// </summary>
        private int readInt16()
        {
            return dataStack[0] + (dataStack[1] << 8);
        }
        /// <summary>
        /// Queues two bytes for the next two read strobes: the status value 255 first, then the
        /// video memory byte at the address pointer.
        /// </summary>
        private void writeDataAcess()
        {
            outStack[1] = videoRAM[addressPointer];
            outStack[0] = CMD_BitSet7;
            outStackIndex = 2;
        }

        /// <summary>
        /// Setting the bit and then XORing it clears it whatever its prior state: data 0xFF with
        /// bit 3 gives 0xFF ^ 0x08 = 0xF7.
        /// </summary>
        private int clearBit(int data, int bit)
        {
            // (msb,msb-1...bit to zero....lsb)
            return ((data | (1 << bit)) ^ (1 << bit));
        }

        private int setBit(int data, int bit)
        {
            return (data | (1 << bit));
        }
        /// <summary>
        /// Shifts right before each pin and adds 128 for a high line, so D0 ends in bit 0 and D7 in
        /// bit 7; only D0 high gives 128 &gt;&gt; 7 = 1.
        /// </summary>
        private int readPort()
        {
            int result = 0;
            for (int pin = 0; pin < 8; pin++)
            {
                result = result >> 1;
                if (DataPort[pin].isHigh())
                {
                    result += 128;
                }
            }
            return result;
        }

        /// <summary>
        /// Drives the lines least significant bit first, bit n of val onto DataPort[n].
        /// </summary>
        private void writePort(int val)
        {
            for (int pin = 0; pin < 8; pin++)
            {
                DataPort[pin].BooleanVoltage = ((val & 1) == 1);
                val = val >> 1;
            }
        }

        /// <summary>
        /// Turns each data line from a source into a sink; does nothing when the port is already
        /// input.
        /// </summary>
        private void setupAsInput()
        {
            if (!portIsInput)
            {
                for (int pin = 0; pin < 8; pin++)
                {
                    DataPort[pin].UnRegisterAsVoltageSource(_parent);
                    DataPort[pin].RegisterAsVoltageSink(_parent);
                }
                portIsInput = true;
            }
        }

        /// <summary>
        /// Turns each data line into a source driving bit n of val, least significant bit first;
        /// when the port is already output nothing changes, so val is not driven.
        /// </summary>
        private void setupAsOutput(int val)
        {
            if (portIsInput)
            {
                for (int pin = 0; pin < 8; pin++)
                {
                    DataPort[pin].UnRegisterAsVoltageSink(_parent);
                    DataPort[pin].RegisterAsVoltageSource(_parent, (val & 1));
                    val = val >> 1;
                }
                portIsInput = false;
            }
        }

        public override int PinCount { get { return 20; } }

        /// <summary>
        /// Outside auto-write a data byte is only queued; it takes effect when the next command
        /// reads dataStack.
        /// </summary>
        public void processData(int value)
        {
            if (autoWrite)
            {
                this.totalData++;
                dataStack[0] = value;
                // not sure how this works...
                // should be a data write command here...
                writePixelData(value);

                // we are still writing...
                // so we need to inc the cursor...
                addressPointer++;
                // After 1024 bytes the mode ends and later data bytes queue again; the pointer is
                // not wrapped, so bytes past the end of memory are ignored by writePixelData.
                autoIndex++;
                if (autoIndex == 1024)
                {
                    autoWrite = false;
                }
            }
            else
            {
                // add to the stack...
                if (stackPos < dataStack.Length)
                {
                    // Bytes past the tenth are dropped until the next command resets stackPos.
                    dataStack[stackPos] = value;
                    stackPos++;
                }
            }
        }
        /// <summary>
        /// Runs one command using the parameters already in dataStack; any exception from a case is
        /// swallowed, and the parameter queue is cleared afterwards either way.
        /// </summary>
        public void processCommand(IInfinityViewerNotification notify, int command)
        {
            try
            {
                switch (command)
                {
                    case CMD_SETCURSOR:
                        cursorX = dataStack[0];
                        cursorY = dataStack[1];
                        break;
                    case CMD_SetOffsetRegister:
                        offsetRegister = dataStack[0];
                        break;
                    case CMD_SetAddressPointer:
                        addressPointer = readInt16();
                        // Setting the pointer to 0 is the only trigger that repaints the bitmap
                        // from video memory.
                        if (addressPointer == 0)
                        {
                            this.refreshBitmap(notify);
                        }
                        break;
                    case CMD_SetTextHomeAddress:
                        textHomeAddress = readInt16();
                        break;
                    case CMD_SetTextArea:
                        textArea = readInt16();
                        break;
                    case CMD_SetGraphicHomeAddress:
                        homeAddress = readInt16();
                        break;
                    case CMD_SetGraphicArea:
                        graphicArea = readInt16();
                        break;

                    case CMD_ORMode:
                        drawMode = DRAWMODE_OR;
                        break;
                    case CMD_XORMode:
                        drawMode = DRAWMODE_XOR;
                        break;
                    case CMD_ANDMode:
                        drawMode = DRAWMODE_AND;
                        break;
                    // These commands change no state here; of the display-mode commands only
                    // text-off, graphics-on updates the flags.
                    case CMD_TextAttributeMode:
                        break;

                    case CMD_DisplayOff:
                        break;
                    case CMD_CursorOnBlinkOff:
                        break;
                    case CMD_CursorOnBlinkOn:
                        break;
                    case CMD_TextOnGraphicOn:
                        break;
                    case CMD_TextOnGraphicOff:
                        break;
                    case CMD_TextOffGraphicOn:
                        textOn = false; graphicOn = true;
                        break;

                    // Bytes written after this go straight to memory until 1024 have been stored
                    // or an auto-reset arrives.
                    case CMD_DataAutoWrite:
                        autoWrite = true;
                        autoIndex = 0;
                        break;
                    case CMD_DataAutoRead:
                        autoRead = true;
                        autoIndex = 0;
                        break;
                    case CMD_DataAutoReset:
                        autoRead = false;
                        autoWrite = false;
                        break;

                    // Write commands store dataStack[0], the first queued byte, then step the
                    // pointer by one or leave it.
                    case CMD_DataWriteAndInc:
                        this.writePixelData(dataStack[0]);
                        addressPointer++;
                        break;
                    case CMD_DataWriteAndDec:
                        this.writePixelData(dataStack[0]);
                        addressPointer--;
                        break;

                    // The status and current byte are queued before the pointer moves, so the byte
                    // read is the one at the old address.
                    case CMD_DataReadAndInc:
                        writeDataAcess();
                        addressPointer++; ;
                        break;
                    case CMD_DataReadAndDec:
                        writeDataAcess();
                        addressPointer--;
                        break;

                    case CMD_DataWriteOnly:
                        this.writePixelData(dataStack[0]);
                        break;
                    case CMD_DataReadOnly:
                        this.writeDataAcess();
                        break;

                    case CMD_ScreenPeak:
                        break;

                    case CMD_ScreenCopy:
                        break;

                    // Each bit command reads the byte at the address pointer, changes one bit and
                    // writes it back without moving the pointer.
                    case CMD_BitClear0:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 0));
                        break;
                    case CMD_BitClear1:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 1));
                        break;
                    case CMD_BitClear2:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 2));
                        break;
                    case CMD_BitClear3:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 3));
                        break;
                    case CMD_BitClear4:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 4));
                        break;
                    case CMD_BitClear5:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 5));
                        break;
                    case CMD_BitClear6:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 6));
                        break;
                    case CMD_BitClear7:
                        this.writePixelData(this.clearBit(this.videoRAM[this.addressPointer], 7));
                        break;

                    case CMD_BitSet0:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 0));
                        break;

                    case CMD_BitSet1:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 1));
                        break;
                    case CMD_BitSet2:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 2));
                        break;
                    case CMD_BitSet3:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 3));
                        break;
                    case CMD_BitSet4:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 4));
                        break;
                    case CMD_BitSet5:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 5));
                        break;
                    case CMD_BitSet6:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 6));
                        break;
                    case CMD_BitSet7:
                        this.writePixelData(this.setBit(this.videoRAM[this.addressPointer], 7));
                        break;


                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }
            // Runs even after an exception, so each command consumes all queued parameters.
            stackPos = 0;
        }



        /// <summary>
        /// Draws at 2.1 times zoom, offset by 40 and 87 times zoom; at zoom 1 the 128 by 64 bitmap
        /// becomes 268 by 134 pixels at (x + 40, y + 87).
        /// </summary>
        public bool drawDirect2(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        {
            if (screenBitmap == null)
            {
                createGraphics(g);
            }
            // need to call refreshBitmap on repaint (not here - duh!)
            double pixelscale = zoom * 2.1;
            int xoffset = (int)(40 * zoom);
            int yoffset = (int)(87 * zoom);
            // The lock keeps this draw from overlapping a repaint in refreshBitmap.
            lock (screenBitmap)
            {
                g.DrawImage(screenBitmap, x + xoffset, y + yoffset, (int)((pixelscale * 128)), (int)((pixelscale * 64)));
            }
            return true;
        }

        /// <summary>
        /// Creates the 128 by 64 bitmap and clears it to the screen colour; CMD_BitSet7 supplies
        /// 255 as the alpha argument.
        /// </summary>
        private void createGraphics(IGraphics g)
        {
            screenBitmap = g.createBitmap(128, 64);

            screenColor = g.FromArgb(CMD_BitSet7, 120, 154, 13);
            blackColor = g.FromArgb(CMD_BitSet7, 0, 0, 0);
            IGraphics screen = g.createGraphicsFromImage(this.screenBitmap);
            screen.Clear(this.screenColor);
            screen.Dispose();
        }
        /// <summary>
        /// Draws at 0.75 times zoom with both offsets 56 times zoom, so at zoom 2 the bitmap is 192
        /// by 96 at (x + 112, y + 112); orientation -99 draws at full zoom with no offset.
        /// </summary>
        public override bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        {
            if (screenBitmap == null)
            {
                createGraphics(g);
            }
            // need to call refreshBitmap on repaint (not here - duh!)
            double pixelscale = zoom * 0.75;
            int xoffset = (int)(56 * zoom);
            int yoffset = xoffset;
            if (orientation == -99)
            {
                pixelscale = zoom;
                xoffset = 0;
                yoffset = 0;
            }
            lock (screenBitmap)
            {
                g.DrawImage(screenBitmap, x + xoffset, y + yoffset, (int)((pixelscale * 128)), (int)((pixelscale * 64)));
            }
            return true;
        }
    }
}
