/*
 * Simulates a one-pin serial character LCD. A UART created in wirePins samples the input pin
 * through sweepPins and step, and calls back dataArrived with each received byte. dataArrived
 * handles a terminal-like set of control codes and ESC [ cursor-key sequences, stores printable
 * bytes into lineData at the cursor and sets dirty. draw later copies the first numberOfCols bytes
 * of each line into the SVG text nodes. Line count, columns, baud, bit order and polarity come
 * from properties declared in initialise, and a change in lines or columns rebuilds the graphics.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components.peripherals;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace com.solvaria.sim.components.display.lcd
{
    [ComVisible(true)]
    public class SerialLCD : OpenBELNONORComponent, IDataListener
    {
        /// <summary>
        /// The single receive pin, handed to the UART as its RX line.
        /// </summary>
        internal IOpenBELNONORVoltage myInputPin;
        internal IopenBELNONORXmlNode myPinout;
        /// <summary>
        /// step returns notifyNeverChanges until a successful wirePins sets this.
        /// </summary>
        internal bool myIsWired = false;
        internal double myPeriod = 0.00010416666666666667;
        internal double myElapsedTime = 0.0;
        /// <summary>
        /// Visible columns, 1 to 64. draw decodes this many bytes per line, which never exceeds
        /// charsPerLine.
        /// </summary>
        private int numberOfCols = 20;
        private int numberOfLines = 2;
        /// <summary>
        /// Fixed buffer width: every row is 64 bytes whatever numberOfCols is.
        /// </summary>
        private int charsPerLine = 64;
        private IopenBELNONORXmlNode[] myText;
        private byte[][] lineData;
        /// <summary>
        /// Extra artwork layered over the body when more than three lines are shown.
        /// </summary>
        private IopenVBBSVGFrame myOverlayFrame;
        internal IopenVBBSVGFrame myTextFrame;
        /// <summary>
        /// Deserialiser that owns RX timing and reports each byte through dataArrived.
        /// </summary>
        internal UART myUart;
        private int cursorPos;
        private int cursorLine;
        private int cursorPosBak;
        private int cursorLineBak;
        private bool autoInc;
        private bool dirty;
        /// <summary>
        /// Last byte processed, used to spot '[' right after ESC. The '[' that starts a sequence is
        /// not stored here.
        /// </summary>
        private byte previous;
        /// <summary>
        /// Set after ESC [ so that the next byte is read as a cursor key instead of printed.
        /// </summary>
        private bool specialKey;
        /// <summary>
        /// Set after the home key code so that the one byte following it is dropped.
        /// </summary>
        private bool ignoreNext;
        /// <summary>
        /// Vertical shift for displays with more than three lines: 14 units per line beyond the
        /// first.
        /// </summary>
        private int yOffset;
        private const double DEFAULT_DUTY = 1.0 / 9600.0;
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
        private static string PROPERTY_BAUD = "Baud";
        private static string PROPERTY_ENDIAN = "Endian";
        private static string PROPERTY_STOP = "Stop";
        private static string PROPERTY_INVERTED = "Polarity";
        private static string PROPERTY_LINES = "Lines";
        private static string PROPERTY_COLS = "Cols";
        private static string PROPERTY_ENDIAN_BIG = "Big (Msb First)";
        private static string PROPERTY_ENDIAN_SMALL = "Small (Lsb First)";

        private bool LittleEndian
        {
            get
            {
                // True only if the Endian property reads exactly the LSB-first option. A missing
                // value falls back to MSB first.
                return this.getPropertyValueString(SerialLCD.PROPERTY_ENDIAN, SerialLCD.PROPERTY_ENDIAN_BIG).Equals(SerialLCD.PROPERTY_ENDIAN_SMALL);
            }
        }

        private bool Inverted
        {
            get
            {
                // True when Polarity is "N"; the default "T" gives false.
                return this.getPropertyValueString(SerialLCD.PROPERTY_INVERTED, "T").Equals("N");
            }
        }

        public override int PinCount
        {
            get
            {
                return 1;
            }
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // clear writes to myText, so initSVGRenderer must already have built the text nodes.
            this.clear();
            this.myInputPin = portInterface.getPin(1);
            if (this.myInputPin != null)
            {
                this.myInputPin.RegisterAsVoltageSink(this);
                this.myIsWired = true;
                // Bit order, polarity and baud are read only here, so changes to them take effect
                // at the next wiring. Baud defaults to 9600.
                this.myUart = new UART(this.LittleEndian, this.Inverted);
                this.myUart.RXPin = this.myInputPin;
                this.myUart.Baud = this.getPropertyValueInteger(SerialLCD.PROPERTY_BAUD, 9600);
                // From here on, the UART calls dataArrived for each received byte.
                this.myUart.setListener(this);
            }
            else
            {
                this.myIsWired = false;
            }
        }

        private void clear()
        {
            // Builds numberOfLines rows of 64 spaces and empties each text node. The cursor and
            // its backup go to 0,0 and auto-increment is turned on.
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
            // Clamped at column 63, with no wrap to the next line.
            this.cursorPos = Math.Min(this.cursorPos + 1, this.charsPerLine - 1);
        }

        private void cursorUp()
        {
            this.cursorLine = Math.Max(this.cursorLine - 1, 0);
        }

        private void cursorDown()
        {
            // Clamped at the last line, with no scrolling.
            this.cursorLine = Math.Min(this.cursorLine + 1, this.numberOfLines - 1);
        }

        public virtual byte dataArrived(byte arrived, object source)
        {
            // Drops exactly one byte after the home key sequence and leaves previous unchanged.
            if (this.ignoreNext)
            {
                this.ignoreNext = false;
                return 0;
            }
            if (this.specialKey)
            {
                // Handles the cursor-key codes. Any other byte after ESC [ is swallowed, and
                // specialKey is cleared below either way.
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
                    // Bytes 0 and 1 both clear the whole display.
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
                        // Bytes 7, 8 and 9 all advance to the next multiple of 6. From column 7: 7
                        // + 6 = 13, then 13 minus 13 % 6 (1) gives 12. From column 6 the result is
                        // also 12. The result is capped at 63.
                        this.cursorPos = this.cursorPos + TAB_SPACES;
                        this.cursorPos -= this.cursorPos % TAB_SPACES;
                        this.cursorPos = Math.Min(this.cursorPos, this.charsPerLine - 1);
                        break;
                    case SPECIAL_LineFeed:
                        // Line feed moves down without changing the column, stopping at the last
                        // line.
                        this.cursorLine = Math.Min(this.cursorLine + 1, this.numberOfLines - 1);
                        break;
                    case SPECIAL_shiftLeft:
                    case SPECIAL_shiftRight:
                    case SPECIAL_CarriageReturn:
                        // Bytes 11, 12 and 13 blank the row from the cursor to the end of its 64
                        // bytes, then return to column 0 on the same line. For example, from
                        // column 5 they blank cells 5 to 63.
                        while (this.cursorPos < this.charsPerLine)
                        {
                            this.lineData[this.cursorLine][this.cursorPos++] = 32;
                        }
                        this.cursorPos = 0;
                        break;
                    case SPECIAL_SetAutoShift:
                    case SPECIAL_ClearAutoShift:
                    case SPECIAL_AutoInc:
                    case SPECIAL_AutoDec:
                    case SPECIAL_SaveCursor:
                    case SPECIAL_RestoreCursor:
                    // ESC prints nothing, but it is recorded in previous so that a following '['
                    // starts a key sequence.
                    case SPECIAL_ESCAPED:
                        break;
                    default:
                        // A '[' not preceded by ESC falls through and is printed like any other
                        // byte.
                        if (arrived == SPECIAL_ESCAPED2 && this.previous == SPECIAL_ESCAPED)
                        {
                            this.specialKey = true;
                            // Returns before previous, dirty and specialKey are updated, so the
                            // flag set here survives to the next byte.
                            return 0;
                        }
                        // Stores the byte as received. At column 63 the cursor stops advancing, so
                        // later bytes overwrite that cell.
                        this.lineData[this.cursorLine][this.cursorPos] = arrived;
                        if (this.autoInc)
                        {
                            this.cursorPos = Math.Min(this.cursorPos + 1, this.charsPerLine - 1);
                        }
                        break;
                }
            }
            this.previous = arrived;
            // Every handled byte marks the display dirty, even pure cursor moves; draw does the
            // actual text update.
            this.dirty = true;
            this.specialKey = false;
            // The return value is always 0.
            return 0;
        }

        public override void initialise()
        {
            // Declares the five user-editable properties with their options and defaults: 9600
            // baud, LSB first, polarity T, 2 lines and 20 columns.
            IopenBELNONORProperty property = this.Properties.createProperty(SerialLCD.PROPERTY_BAUD);
            property.Description = "Baud";
            property.Options.AddItem("1200");
            property.Options.AddItem("2400");
            property.Options.AddItem("4800");
            property.Options.AddItem("9600");
            property.Options.AddItem("19200");
            property.Options.AddItem("38400");
            property.Options.AddItem("57600");
            property.Options.AddItem("115200");
            property.Value = "9600";
            this.Properties.@add(property);
            property = this.Properties.createProperty(SerialLCD.PROPERTY_ENDIAN);
            property.Description = "Msb to Lsb or Lsb to Msb";
            property.Options.AddItem(SerialLCD.PROPERTY_ENDIAN_BIG);
            property.Options.AddItem(SerialLCD.PROPERTY_ENDIAN_SMALL);
            // The default here is LSB first. LittleEndian falls back to MSB first only when no
            // value is present.
            property.Value = SerialLCD.PROPERTY_ENDIAN_SMALL;
            this.Properties.@add(property);
            property = this.Properties.createProperty(SerialLCD.PROPERTY_INVERTED);
            property.Description = "Inverted[N] or True[T]";
            property.Options.AddItem("T");
            property.Options.AddItem("N");
            property.Value = "T";
            this.Properties.@add(property);
            property = this.Properties.createProperty(SerialLCD.PROPERTY_LINES);
            property.Description = "Number of display lines";
            property.Options.AddItem("1");
            property.Options.AddItem("2");
            property.Options.AddItem("3");
            property.Options.AddItem("4");
            property.Options.AddItem("5");
            property.Options.AddItem("6");
            property.Options.AddItem("7");
            property.Options.AddItem("8");
            property.Value = "2";
            this.Properties.@add(property);
            property = this.Properties.createProperty(SerialLCD.PROPERTY_COLS);
            property.Description = "Number of Columns";
            property.Options.AddItem("8");
            property.Options.AddItem("10");
            property.Options.AddItem("20");
            property.Options.AddItem("24");
            property.Options.AddItem("32");
            property.Options.AddItem("40");
            property.Options.AddItem("60");
            property.Options.AddItem("64");
            property.Value = "20";
            this.Properties.@add(property);
        }

        public override bool draw()
        {
            // Rebuilds every line's text from lineData only when something changed, and returns
            // true once per batch of changes.
            if (this.dirty)
            {
                for (int line = 0; line < this.numberOfLines; line++)
                {
                    // Shows only the first numberOfCols bytes of each 64-byte row, decoded as
                    // UTF-8.
                    this.myText[line].Value = Encoding.UTF8.GetString(this.lineData[line], 0, this.numberOfCols);
                }
                this.dirty = false;
                return true;
            }
            return false;
        }

        public virtual void dataSent(int bufferSize)
        {
        }

        public override void propertyChanged()
        {
            // Resizes only when the line or column count actually differs; other property changes
            // do nothing here.
            int lines = this.getPropertyValueInteger(SerialLCD.PROPERTY_LINES, 2);
            int cols = this.getPropertyValueInteger(SerialLCD.PROPERTY_COLS, 20);
            if (lines != this.numberOfLines || cols != this.numberOfCols)
            {
                // Lines are clamped to 1–10 and columns to 1–64, which keeps draw's read inside
                // the 64-byte rows.
                this.numberOfLines = Math.Max(Math.Min(lines, 10), 1);
                this.numberOfCols = Math.Max(Math.Min(cols, 64), 1);
                // Rebuilds the graphics at the new size.
                this.initSVGRenderer();
            }
        }

        public virtual void createDynamicGraphic(IopenVBBSVG svg)
        {
            string family = "Courier New";
            // Uses the HD44780 font when it is installed, otherwise Courier New.
            if (PlatformToolkit.IsFontAvailable("HD44780"))
            {
                family = "HD44780";
            }
            this.myTextFrame = svg.createFrame();
            float fontSize = 12f;
            if (this.numberOfCols > 24)
            {
                // Above 24 columns the font shrinks by 1 for every 6 extra columns and switches
                // back to Courier New. For 40 columns this gives 12 - 16/6 ≈ 9.33, floored to 9;
                // for 64 columns it gives 5.
                fontSize = 12f - (this.numberOfCols - 24) / 6f;
                family = "Courier New";
            }
            this.myText = new IopenBELNONORXmlNode[this.numberOfLines];
            for (int line = 0; line < this.numberOfLines; line++)
            {
                // Rows start at y 70 and step 1.3 × 14 = 18.2 units, shifted up by yOffset so that
                // taller displays grow upward.
                this.myText[line] = svg.createDynamicText(50f, 70f + line * 1.3f * 14f - this.yOffset, family, (int)Math.Floor((double)fontSize), "black", "Line Text " + Conversions.ToString(line));
                // Fills each line with underscores, one per visible column, until the first draw.
                this.myText[line].Value = new string('_', this.numberOfCols);
                this.myTextFrame.append(this.myText[line]);
            }
        }

        public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
        {
            float num = (float)(this.numberOfLines + 2) * 14f;
            // Width grows with the column count: 20 columns give 8.5 × 20 + 10 = 180. Height is
            // (lines + 2) × 14.
            float num2 = 8.5f * (float)this.numberOfCols + 10f;
            pinout.AppendChild(svg.createRectangle(0f, 0f, num2, num, "black", "black"));
            pinout.AppendChild(svg.createRectangle(7f, 7f, num2 - 14f, num - 14f, "limegreen", "limegreen"));
            // A single pin line hangs 14 units below the body at x 14.
            pinout.AppendChild(svg.createPinLine(14f, num + 14f, 14f, num, 1));
        }

        public override void initSVGRenderer()
        {
            IopenVBBSVG sVG = this.SVG;
            this.yOffset = 0;
            // Up to three lines use the two-line artwork with no offset.
            if (this.numberOfLines <= 3)
            {
                string body = PlatformToolkit.GetStringResource("Serial2LINE.XML");
                this.myPinout = sVG.createGroup(body);
                sVG.SetActiveGraphic(this.myPinout);
            }
            else
            {
                // For example, 4 lines give a yOffset of 42. The overlay panels are at least 62
                // and 50 units tall, and the whole overlay is moved up by yOffset.
                this.yOffset = 14 * (this.numberOfLines - 1);
                string body2 = PlatformToolkit.GetStringResource("SerialLCD.XML");
                this.myPinout = sVG.createGroup(body2);
                sVG.SetActiveGraphic(this.myPinout);
                this.myOverlayFrame = sVG.createFrame();
                body2 = PlatformToolkit.GetStringResource("SerialLCDTOP.XML");
                this.myOverlayFrame.append(this.SVG.createGroup(body2));
                this.myOverlayFrame.append(this.SVG.createRectangle(45f, 90f, 305f, (float)Math.Max(this.yOffset, 62), "none", "darkvbb"));
                this.myOverlayFrame.append(this.SVG.createRectangle(0f, 90f, 28f, (float)Math.Max(this.yOffset, 50), "none", "rgb(32,128,48)"));
                this.myOverlayFrame.append(this.SVG.createRectangle(371f, 90f, 32f, (float)Math.Max(this.yOffset, 50), "none", "rgb(32,128,48)"));
                this.myOverlayFrame.translate(0f, -this.yOffset);
            }
            // Text nodes are created last, after the artwork and offset are set.
            this.createDynamicGraphic(sVG);
        }

        public override void sweepPins(double elapsedTime)
        {
            // The UART does all pin sampling; this component sees only whole bytes.
            this.myUart.sweepPins(elapsedTime);
        }

        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            if (!this.myIsWired)
            {
                return info.notifyNeverChanges();
            }
            // When wired, the UART's Step result decides the next time step.
            return this.myUart.Step(timeStep);
        }
    }
}
