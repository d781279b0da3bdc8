/*
 * Simulates a three-pin serial LCD with chip-select, clock and data lines that shows two text
 * lines. sweepPins builds each byte most-significant-bit first while CS is low, then hands it to
 * dataArrived, which feeds decode2S. decode2S keeps a small mode state (reset, command,
 * write-string), stores printable bytes into lineData at the cursor and updates that line's SVG
 * text node at once. draw only reports and clears the dirty flag. initSVGRenderer must run before
 * wirePins, because wirePins calls clear, and clear writes to the text nodes that
 * createDynamicGraphic builds.
 */
using com.solvaria;
using com.solvaria.interfaces;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace com.solvaria.sim.components.display.lcd
{
    [ComVisible(true)]
    public class SPILCD : OpenBELNONORComponent
    {
        /// <summary>
        /// Chip-select pin (pin 1). A falling edge starts a new transfer, and a low level enables
        /// clocking in sweepPins.
        /// </summary>
        internal IOpenBELNONORVoltage myCS;
        /// <summary>
        /// Clock pin (pin 2). Each rising edge while CS is low samples one bit from mySDI.
        /// </summary>
        internal IOpenBELNONORVoltage myCLK;
        /// <summary>
        /// Serial data input (pin 3), read as one bit per rising clock edge.
        /// </summary>
        internal IOpenBELNONORVoltage mySDI;
        internal IopenBELNONORXmlNode myPinout;
        /// <summary>
        /// True only when all three pins were found and registered in wirePins.
        /// </summary>
        internal bool myIsWired = false;
        /// <summary>
        /// Number of bits shifted into dataIn for the current byte. It stays between 0 and 7
        /// between edges, and reaching 8 delivers the byte.
        /// </summary>
        private int bitIn;
        /// <summary>
        /// Byte being assembled, most significant bit first.
        /// </summary>
        private int dataIn;
        /// <summary>
        /// Decoder state for decode2S. It is MODE_RESET (0) at first, MODE_COMMAND (1) after a sync
        /// byte, or LCD2S_WRITE_STRING (128) after the write-string command. It returns to 0 on
        /// each CS falling edge.
        /// </summary>
        private int mode;
        private int command;
        /// <summary>
        /// Line count and buffer width. Each row holds 64 bytes, but only the first 26 are put into
        /// a text node.
        /// </summary>
        private int numberOfLines = 2;
        private int charsPerLine = 64;
        private IopenBELNONORXmlNode[] myText;
        /// <summary>
        /// One row of bytes per display line, indexed [line][column] and filled with spaces by
        /// clear.
        /// </summary>
        private byte[][] lineData;
        internal IopenVBBSVGFrame myTextFrame;
        private int cursorPos;
        private int cursorLine;
        private int cursorPosBak;
        private int cursorLineBak;
        private bool autoInc;
        /// <summary>
        /// Set by decode2S for every byte handled in write-string mode; draw reads it and resets
        /// it.
        /// </summary>
        private bool dirty;
        private int previous;
        private bool specialKey;
        private bool ignoreNext;
        /// <summary>
        /// Sync byte. Received in any mode, it puts the decoder into command mode.
        /// </summary>
        private const int LCD2S_SYNCH = 245;
        private const int LCD2S_BACKLIGHT_ON = 40;
        /// <summary>
        /// Command byte that switches to write-string mode. The same value is also used as that
        /// mode's number.
        /// </summary>
        private const int LCD2S_WRITE_STRING = 128;
        private const int MODE_RESET = 0;
        private const int MODE_COMMAND = 1;
        private const int TAB_SPACES = 6;
        private const int SPECIAL_PrintChar = 0;
        private const int SPECIAL_clear = 1;
        private const int SPECIAL_Home = 2;
        private const int SPECIAL_CursorLeft = 3;
        private const int SPECIAL_CursorRight = 4;
        private const int SPECIAL_CursorUp = 5;
        private const int SPECIAL_CursorDown = 6;
        private const int SPECIAL_DeleteEnd = 7;
        private const int SPECIAL_Backspace = 8;
        private const int SPECIAL_Tab = 9;
        private const int SPECIAL_LineFeed = 10;
        private const int SPECIAL_shiftLeft = 11;
        private const int SPECIAL_shiftRight = 12;
        private const int SPECIAL_CarriageReturn = 13;
        private const int SPECIAL_SetAutoShift = 14;
        private const int SPECIAL_ClearAutoShift = 15;
        private const int SPECIAL_AutoInc = 16;
        private const int SPECIAL_AutoDec = 17;
        private const int SPECIAL_SaveCursor = 18;
        private const int SPECIAL_RestoreCursor = 19;
        private const int SPECIAL_ESCAPED = 27;
        private const int SPECIAL_ESCAPED2 = 91;
        private const int SPECIALKEY_HOME = 49;
        private const int SPECIALKEY_ARROWUP = 65;
        private const int SPECIALKEY_ARROWDOWN = 66;
        private const int SPECIALKEY_ARROWRIGHT = 67;
        private const int SPECIALKEY_ARROWLEFT = 68;

        public override int PinCount
        {
            get
            {
                // The three pins are CS, CLK and SDI.
                return 3;
            }
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // clear writes into myText, so createDynamicGraphic (called from initSVGRenderer) must
            // have run before wiring.
            this.clear();
            this.myCS = portInterface.getPin(1);
            this.myCLK = portInterface.getPin(2);
            this.mySDI = portInterface.getPin(3);
            // Registers as a sink only if every pin resolved. If any pin is missing, none are
            // registered.
            if (this.myCS != null && this.myCLK != null && this.mySDI != null)
            {
                this.myCS.RegisterAsVoltageSink(this);
                this.myCLK.RegisterAsVoltageSink(this);
                this.mySDI.RegisterAsVoltageSink(this);
                this.myIsWired = true;
            }
            else
            {
                this.myIsWired = false;
            }
        }

        private void clear()
        {
            // Each row starts as 64 spaces (byte 32) and its text node is emptied. The cursor and
            // its backup go to 0,0 and auto-increment is turned back on.
            this.lineData = new byte[this.numberOfLines][];
            for (int line = 0; line < this.numberOfLines; line++)
            {
                byte[] array = new byte[this.charsPerLine];
                for (int pos = 0; pos < this.charsPerLine; pos++)
                {
                    array[pos] = 32;
                }
                this.lineData[line] = array;
                this.myText[line].Value = "";
            }
            this.cursorPos = 0;
            this.cursorLine = 0;
            this.cursorPosBak = 0;
            this.cursorLineBak = 0;
            this.autoInc = true;
        }

        private void home()
        {
            this.cursorLine = 0;
            this.cursorPos = 0;
        }

        private void cursorLeft()
        {
            this.cursorPos = Math.Max(this.cursorPos - 1, 0);
        }

        private void cursorRight()
        {
            // Stops at the last column (63) and does not wrap to the next line.
            this.cursorPos = Math.Min(this.cursorPos + 1, this.charsPerLine - 1);
        }

        private void cursorUp()
        {
            this.cursorLine = Math.Max(this.cursorLine - 1, 0);
        }

        private void cursorDown()
        {
            this.cursorLine = Math.Min(this.cursorLine + 1, this.numberOfLines - 1);
        }

        private void decodeGeneric(byte arrived)
        {
            if (this.ignoreNext)
            {
                this.ignoreNext = false;
                return;
            }
            if (this.specialKey)
            {
                switch (arrived)
                {
                    case SPECIALKEY_HOME:
                        this.home();
                        this.ignoreNext = true;
                        break;
                    case SPECIALKEY_ARROWUP:
                        this.cursorUp();
                        break;
                    case SPECIALKEY_ARROWDOWN:
                        this.cursorDown();
                        break;
                    case SPECIALKEY_ARROWRIGHT:
                        this.cursorRight();
                        break;
                    case SPECIALKEY_ARROWLEFT:
                        this.cursorLeft();
                        break;
                }
            }
            else
            {
                switch (arrived)
                {
                    case SPECIAL_PrintChar:
                    case SPECIAL_clear:
                        this.clear();
                        break;
                    case SPECIAL_Home:
                        this.home();
                        break;
                    case SPECIAL_CursorLeft:
                        this.cursorLeft();
                        break;
                    case SPECIAL_CursorRight:
                        this.cursorRight();
                        break;
                    case SPECIAL_CursorUp:
                        this.cursorUp();
                        break;
                    case SPECIAL_CursorDown:
                        this.cursorDown();
                        break;
                    case SPECIAL_DeleteEnd:
                    case SPECIAL_Backspace:
                    case SPECIAL_Tab:
                        this.cursorPos = this.cursorPos + TAB_SPACES;
                        this.cursorPos -= this.cursorPos % TAB_SPACES;
                        this.cursorPos = Math.Min(this.cursorPos, this.charsPerLine - 1);
                        break;
                    case SPECIAL_LineFeed:
                        this.cursorLine = Math.Min(this.cursorLine + 1, this.numberOfLines - 1);
                        break;
                    case SPECIAL_shiftLeft:
                    case SPECIAL_shiftRight:
                    case SPECIAL_CarriageReturn:
                        this.cursorPos = 0;
                        break;
                    case SPECIAL_SetAutoShift:
                    case SPECIAL_ClearAutoShift:
                    case SPECIAL_AutoInc:
                    case SPECIAL_AutoDec:
                    case SPECIAL_SaveCursor:
                    case SPECIAL_RestoreCursor:
                    case SPECIAL_ESCAPED:
                        break;
                    default:
                        if (arrived == SPECIAL_ESCAPED2 && this.previous == SPECIAL_ESCAPED)
                        {
                            this.specialKey = true;
                            return;
                        }
                        this.lineData[this.cursorLine][this.cursorPos] = arrived;
                        if (this.autoInc)
                        {
                            this.cursorPos = Math.Min(this.cursorPos + 1, this.charsPerLine - 1);
                        }
                        this.myText[this.cursorLine].Value = Encoding.UTF8.GetString(this.lineData[this.cursorLine], 0, 26);
                        break;
                }
            }
            this.previous = arrived;
            this.dirty = true;
            this.specialKey = false;
        }

        private void decode2S(int arrived)
        {
            // The sync byte is checked before the mode switch, so it restarts command mode even in
            // the middle of a string. For example, clocking in 1111 0101 gives 245.
            if (arrived == LCD2S_SYNCH)
            {
                this.mode = MODE_COMMAND;
                return;
            }
            // In MODE_RESET every byte except sync is ignored.
            switch (this.mode)
            {
                case MODE_COMMAND:
                    // Any other command byte leaves the decoder in command mode, waiting for 128
                    // or another sync.
                    if (arrived == LCD2S_WRITE_STRING)
                    {
                        this.mode = LCD2S_WRITE_STRING;
                    }
                    break;
                case LCD2S_WRITE_STRING:
                    // Set before the switch so that bytes which only move the cursor also cause a
                    // redraw.
                    this.dirty = true;
                    switch (arrived)
                    {
                        // Bytes 8, 9, 10 and 12 move the cursor or clear the display instead of
                        // printing. Every other byte, including other control codes, is stored as
                        // a character.
                        case SPECIAL_Backspace:
                            this.cursorLeft();
                            break;
                        case SPECIAL_Tab:
                            this.cursorRight();
                            break;
                        case SPECIAL_LineFeed:
                            // Line feed also returns to column 0. It stops at the last line, so
                            // text already on that line gets overwritten.
                            this.cursorLine = Math.Min(this.cursorLine + 1, this.numberOfLines - 1);
                            this.cursorPos = 0;
                            break;
                        case SPECIAL_shiftRight:
                            // Byte 12 blanks both lines and leaves the cursor at 0,0.
                            this.clear();
                            this.home();
                            break;
                        default:
                            // Stores the byte at the cursor and then advances. At column 63 the
                            // cursor stays put, so later bytes overwrite that cell.
                            this.lineData[this.cursorLine][this.cursorPos] = (byte)arrived;
                            if (this.autoInc)
                            {
                                this.cursorPos = Math.Min(this.cursorPos + 1, this.charsPerLine - 1);
                            }
                            // Only columns 0 to 25 of the changed line are decoded into its text
                            // node. Bytes past column 25 are kept but not shown, and bytes above
                            // 127 are not valid single-byte UTF-8.
                            this.myText[this.cursorLine].Value = Encoding.UTF8.GetString(this.lineData[this.cursorLine], 0, 26);
                            break;
                    }
                    break;
            }
        }

        public virtual void dataArrived(int arrived)
        {
            // Called once for each completed 8-bit frame from sweepPins; all decoding goes through
            // decode2S.
            this.decode2S(arrived);
        }

        public override void initialise()
        {
        }

        public override bool draw()
        {
            // Returns true once per batch of changes. The text nodes were already updated as bytes
            // arrived, so this only signals that the graphic changed.
            bool dirty = this.dirty;
            this.dirty = false;
            return dirty;
        }

        public virtual void dataSent(int bufferSize)
        {
        }

        public override void propertyChanged()
        {
        }

        public virtual void createDynamicGraphic(IopenVBBSVG svg)
        {
            this.myTextFrame = svg.createFrame();
            this.myText = new IopenBELNONORXmlNode[this.numberOfLines];
            for (int num = 0; num < this.numberOfLines; num++)
            {
                // Lines sit at x 14 and y 14 and 28, one 14-unit row apart, inside the 7-unit
                // inset of the static body.
                this.myText[num] = svg.createText(14f, (float)((num + 1) * 14), "Courier New", 8, "black", "Line Text " + Conversions.ToString(num));
                this.myTextFrame.append(this.myText[num]);
            }
        }

        public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
        {
            // Height is two rows more than the text: (2 + 2) * 14 = 56. Width is fixed at 210.
            float num = (float)(this.numberOfLines + 2) * 14f;
            float num2 = 210;
            pinout.AppendChild(svg.createRectangle(0f, 0f, num2, num, "black", "black"));
            // Green face inset 7 units on every side of the black frame.
            pinout.AppendChild(svg.createRectangle(7f, 7f, num2 - 14f, num - 14f, "limegreen", "limegreen"));
            // Pins 1 to 3 (CS, CLK, SDI) sit 28 units apart below the body at y = 56 + 28 = 84,
            // with their labels at y 70.
            pinout.AppendChild(svg.createPinCircle(14f, num + 28f, 2f, 1));
            pinout.AppendChild(svg.createPinCircle(42f, num + 28f, 2f, 2));
            pinout.AppendChild(svg.createPinCircle(70f, num + 28f, 2f, 3));
            pinout.AppendChild(svg.createText(7f, num + 14f, "Courier New", 8, "black", "CS"));
            pinout.AppendChild(svg.createText(35f, num + 14f, "Courier New", 8, "black", "CLK"));
            pinout.AppendChild(svg.createText(63f, num + 14f, "Courier New", 8, "black", "SDI"));
        }

        public override void initSVGRenderer()
        {
            IopenVBBSVG sVG = this.SVG;
            this.myPinout = sVG.createGroup();
            // Builds the static body first, then the text nodes that clear and decode2S write to.
            this.createStaticGraphic(sVG, this.myPinout, true);
            sVG.SetActiveGraphic(this.myPinout);
            this.createDynamicGraphic(sVG);
        }

        public override void sweepPins(double elapsedTime)
        {
            // A new CS assertion throws away any partial byte and returns the decoder to
            // MODE_RESET, so every transfer must begin with a sync byte.
            if (this.myCS.FallingEdge)
            {
                this.bitIn = 0;
                this.dataIn = 0;
                this.mode = 0;
            }
            if (this.myCS.isLow())
            {
                // Bits are sampled only while CS stays low; clock edges with CS high are ignored.
                if (this.myCLK.RisingEdge)
                {
                    // Shifts left and then adds the SDI bit, so the first bit clocked in ends up
                    // as bit 7.
                    this.dataIn <<= 1;
                    if (this.mySDI.isHigh())
                    {
                        this.dataIn++;
                    }
                    this.bitIn++;
                    // After 8 bits the byte is delivered and the counters restart, so several
                    // bytes can follow within one CS-low period.
                    if (this.bitIn == 8)
                    {
                        this.dataArrived(this.dataIn);
                        this.dataIn = 0;
                        this.bitIn = 0;
                    }
                }
            }
        }

        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // This component has no timed behaviour of its own; all input is handled edge by edge
            // in sweepPins.
            return info.notifyNeverChanges();
        }
    }
}
