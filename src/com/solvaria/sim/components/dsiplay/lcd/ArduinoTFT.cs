/*
 * Simulates a character display driven through E, RS, R/W and eight data pins, decoding
 * instructions in the style of an HD44780 controller. wirePins registers the part as a sink on
 * those pins. On each falling edge of E, sweepPins assembles a byte (two nibbles in 4-bit mode)
 * and passes it to writeData for characters or writeRegister for instructions, or else drives the
 * address onto the bus for a read. Both writers update an 80-character buffer and the cursor state
 * and set dirty. draw copies the visible window into the text nodes only while dirty is set.
 * dataArrived feeds the same path from a packed byte.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.dsiplay.lcd
{
	[ComVisible(true)]
	public class ArduinoTFT : OpenBELNONORComponent, IDataListener
	{
		/// <summary>
		/// Each instruction code is a single bit; decodeInstruction returns the highest set bit of
		/// a register write, and that bit picks the case in writeRegister.
		/// </summary>
		private const int INSTRUCTION_NONE = 0, INSTRUCTION_CLEAR_DISPLAY = 1, INSTRUCTION_RETURN_HOME = 2, INSTRUCTION_ENTRY_MODE_SET = 4, INSTRUCTION_DISPLAY_ON_OFF_CONTROl = 8, CURSOR_OR_DISPLAY_SHIFT = 16, FUNCTION_SET = 32, SET_CGRAM_ADDRESS = 64, SET_DDRAM_ADDRESS = 128;
		/// <summary>
		/// Field masks within those instructions; writeRegister tests the same bit values.
		/// </summary>
		private const int ID_MASK = 0x02, S_MASK = 0x01, B_MASK = 0x01, C_MASK = 0x02, D_MASK = 0x04, SC_MASK = 0x08, RL_MASK = 0x04, DL_MASK = 0x10, N_MASK = 0x08, F_MASK = 0x04, ADDRESS_MASK = 0x7F;

		IOpenBELNONORVoltage EN;
		IOpenBELNONORVoltage RW;
		IOpenBELNONORVoltage RS;
		IOpenBELNONORVoltage[] BUS = new IOpenBELNONORVoltage[9];
		IopenBELNONORXmlNode myPinout;
		IopenBELNONORProperty ptyDisplayCols;
		/// <summary>
		/// Display RAM: row one at indices 0 to 39 and row two at 40 to 79, written at myCursorPos
		/// and read by draw.
		/// </summary>
		char[] ptyRAM = new char[80 + 1];
		int ptyDisplayLinesValue = 2;
		int ptyDisplayColsValue = 16;
		IopenBELNONORXmlNode[] ptyText;
		IopenVBBSVGFrame ptyTextFrame;
		int GRIDSIZE = 14;
		bool myDataInterface8Bits;
		bool myDataInterface4Bits;
		bool myNumberDisplay2Lines;
		bool myFont5x10;
		/// <summary>
		/// In 4-bit mode, true while the next E strobe carries the high nibble.
		/// </summary>
		bool myHighNibble;
		/// <summary>
		/// myCursorPos stays in 0 to 79, and myDisplayLeft, the first visible column, stays in 0 to
		/// 39.
		/// </summary>
		int myAddress, myCursorPos, myDisplayLeft;
		bool myDisplayOn, myCursorOn, myBlinkOn, myAutoInc, myAutoShift;

		int busNibble;
		bool writeEnabled;
		bool dirty;
		/// <summary>
		/// Starts at 0, so the first propertyChanged always rebuilds.
		/// </summary>
		int prevCols;

		public override void initialise()
		{
			//Add Properties
			ptyDisplayCols = Properties.createProperty("Display Cols");
			ptyDisplayCols.Description = "Number of Columns";
			ptyDisplayCols.Options.AddItem("8");
			ptyDisplayCols.Options.AddItem("10");
			ptyDisplayCols.Options.AddItem("16");
			ptyDisplayCols.Options.AddItem("20");
			ptyDisplayCols.Options.AddItem("32");
			ptyDisplayCols.Options.AddItem("40");
			ptyDisplayCols.Value = "16";
			Properties.add(ptyDisplayCols);
		}

		public override void propertyChanged()
		{
			ptyDisplayColsValue = Convert.ToInt32(ptyDisplayCols.Value);

			if (ptyDisplayColsValue != prevCols)
			{
				initSVGRenderer();
				prevCols = ptyDisplayColsValue;
			}
		}

		private void createDynamicGraphic(IopenVBBSVG svg)
		{
			ptyTextFrame = svg.createFrame();
			// Lines are 2.2 grid units apart, giving y = 77 and 107.8 for the two lines.
			ptyText = new IopenBELNONORXmlNode[ptyDisplayLinesValue + 1];
			string[] sMethods = { "Liquid", "Crystal" };

			for (int i = 0; i <= ptyDisplayLinesValue - 1; i++)
			{
				ptyText[i] = svg.createText((4 * GRIDSIZE), (float)(5 * GRIDSIZE + 7 + (i * 2.2) * GRIDSIZE), "HD44780", 12, "rgb(0,32,0)", sMethods[i]);
				ptyTextFrame.append(ptyText[i]);
			}
		}

		public void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
		{
			float height = (ptyDisplayLinesValue + 2) * GRIDSIZE;
			// Width scales with the column count, for example 16 columns give 170 units.
			float width = 10 * ptyDisplayColsValue + 10;
			pinout.AppendChild(svg.createRectangle(0, 0, width, height, "black", "black"));
			pinout.AppendChild(svg.createRectangle(GRIDSIZE / 2, GRIDSIZE / 2, width - GRIDSIZE, height - GRIDSIZE, "limegreen", "limegreen"));

			int xPos = 0;
			string[] labs = { "E", "RS", "R/W", "D0", "D1", "D2", "D3", "D4", "D5", "D6", "D7" };
			// E, RS and R/W go at x 14, 28 and 42, then an extra step leaves a gap so D0 to D7 run
			// from 70 to 168; pin numbers 1 to 11 match the getPin calls in wirePins.
			for (int i = 0; i <= 10; i++)
			{
				xPos = xPos + GRIDSIZE;
				if (i == 3)
				{
					xPos = xPos + GRIDSIZE;
				}
				pinout.AppendChild(svg.createText((xPos - 4), height + 12, "Courier New", 7, "black", labs[i]));
				pinout.AppendChild(svg.createPinCircle(xPos, height + GRIDSIZE + 4, 3f, i + 1));
			}
		}
		
		public override void initSVGRenderer()
		{
			// The fixed body comes from a resource, and createDynamicGraphic adds the text lines
			// on top.
			String svg = PlatformToolkit.GetStringResource("HD44780.XML");
			myPinout = SVG.createGroup(svg);

			SVG.SetActiveGraphic(myPinout);
			createDynamicGraphic(SVG);
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Transfers stay 8-bit until a FUNCTION_SET selects 4-bit mode.
			myDataInterface4Bits = false;

			EN = portInterface.getPin(1);
			RS = portInterface.getPin(2);
			RW = portInterface.getPin(3);

			// Nothing is registered unless both E and RS are connected; R/W and each data line are
			// optional.
			if (EN != null && RS != null)
			{
				EN.RegisterAsVoltageSink(this);
				RS.RegisterAsVoltageSink(this);
				if (RW != null)
				{
					RW.RegisterAsVoltageSink(this);
				}
				for (int i = 0; i <= 7; i++)
				{
					BUS[i] = portInterface.getPin(i + 4);
					if (BUS[i] != null)
					{
						BUS[i].RegisterAsVoltageSink(this);
					}
				}
			}
		}

		int readBus()
		{
			int result = 0;
			// BUS[7] becomes the top bit and an unconnected line reads as 0, so D7 and D0 high
			// give 0x81.
			for (int i = 7; i >= 0; i--)
			{
				IOpenBELNONORVoltage vBus = BUS[i];
				result = result * 0x02;
				if (vBus != null)
				{
					if (vBus.isHigh())
					{
						result += 1;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Ends a read cycle: stops driving each data line and listens to it again.
		/// </summary>
		private void disableWrite()
		{
			for (int i = 7; i >= 0; i--)
			{
				IOpenBELNONORVoltage vBus = BUS[i];
				if (vBus != null)
				{
					vBus.UnRegisterAsVoltageSource(this);
					vBus.RegisterAsVoltageSink(this);
				}
			}
			writeEnabled = false;
		}

		void writeBus(int value)
		{
			writeEnabled = true;
			// Only D7 to D4 are driven here; the low nibble is first moved up so both halves leave
			// through the same four lines, each line taken from bit 7 as the value shifts left.
			if (myDataInterface4Bits)
			{
				if (!myHighNibble)
				{
					value = value << 4;
				}
				for (int i = 7; i >= 4; i--)
				{
					IOpenBELNONORVoltage vBus = BUS[i];
					if (vBus != null)
					{
						vBus.UnRegisterAsVoltageSink(this);
						if ((value & 0x80) == 0x80)
						{
							vBus.RegisterAsVoltageSource(this, 1.0);
						}
						else
						{
							vBus.RegisterAsVoltageSource(this, 0.0);
						}
					}
					value = value << 1;
				}
			}
			else
			{
				for (int i = 7; i >= 0; i--)
				{
					IOpenBELNONORVoltage vBus = BUS[i];
					if (vBus != null)
					{
						if ((value & 0x80) > 0)
						{
							vBus.RegisterAsVoltageSource(this, 1.0);
						}
						else
						{
							vBus.RegisterAsVoltageSource(this, 0.0);
						}
					}
					value = value << 1;
				}
			}
		}

		public override Boolean draw()
		{
			bool updated;
			if (dirty)
			{
				char[] lineOne = new char[ptyDisplayColsValue + 1];
				char[] lineTwo = new char[ptyDisplayColsValue + 1];
				int i;
				for (i = 0; i <= ptyDisplayColsValue - 1; i++)
				{
					// The window wraps within each 40-character row, so with myDisplayLeft at 38
					// the fourth column reads index 1.
					int charPos = (myDisplayLeft + i) % 40;
					lineOne[i] = ptyRAM[charPos + 0];
					lineTwo[i] = ptyRAM[charPos + 40];
					if (lineOne[i] == '\0')
					{
						lineOne[i] = ' ';
					}
					if (lineTwo[i] == '\0')
					{
						lineTwo[i] = ' ';
					}
				}

				// The second row is shown only in two-line mode.
				if (myNumberDisplay2Lines)
				{
					ptyText[0].Value = new string(lineOne);
					ptyText[1].Value = new string(lineTwo);
				}
				else
				{
					ptyText[0].Value = new string(lineOne);
				}
				dirty = false;
				updated = true;
			}
			else
			{
				updated = false;
			}
			return updated;
		}

		/// <summary>
		/// Stores one character at the cursor, then moves the cursor, and the window too if
		/// auto-shift is on, forward or back with wraparound at 80 and 40.
		/// </summary>
		void writeData(int value)
		{
			try
			{
				ptyRAM[myCursorPos] = (char)value;

				if (myAutoInc)
				{
					myCursorPos = (myCursorPos + 1) % 80;
					if (myAutoShift)
					{
						myDisplayLeft = (myDisplayLeft + 1) % 40;
					}
				}
				else
				{
					if (myAutoShift)
					{
						myDisplayLeft = myDisplayLeft - 1;
						if (myDisplayLeft == -1)
						{
							myDisplayLeft = 39;
						}
					}
					myCursorPos = myCursorPos - 1;
					if (myCursorPos == -1)
					{
						myCursorPos = 79;
					}
				}
				dirty = true;
			}
			catch (Exception)
			{
			}
		}

		private void writeRegister(int value)
		{
			int instruction = decodeInstruction(value);
			switch (instruction)
			{
				case INSTRUCTION_CLEAR_DISPLAY:
				{
					ptyRAM = new char[80 + 1];
					myAddress = 0;
					myDisplayLeft = 0;
					myCursorPos = 0;
					break;
				}
				case INSTRUCTION_RETURN_HOME:
				{
					myAddress = 0;
					myDisplayLeft = 0;
					myCursorPos = 0;
					break;
				}
				case INSTRUCTION_ENTRY_MODE_SET:
				{
					myAutoInc = (value & 0x02) != 0;
					myAutoShift = (value & 0x01) != 0;
					break;
				}
				case INSTRUCTION_DISPLAY_ON_OFF_CONTROl:
				{
					myDisplayOn = (value & 0x04) != 0;
					myCursorOn = (value & 0x02) != 0;
					myBlinkOn = (value & 0x01) != 0;
					break;
				}
				case CURSOR_OR_DISPLAY_SHIFT:
				{
					bool sc = (value & 0x08) != 0;
					if (sc)
					{
						bool rl = (value & 0x04) != 0;
						if (rl)
						{
							// Adding 39 modulo 40 steps back one without going negative, so 0
							// becomes 39.
							myDisplayLeft = (myDisplayLeft + 39) % 40;
						}
						else
						{
							myDisplayLeft = (myDisplayLeft + 1) % 40;
						}
					}
					else
					{
						bool rl = (value & 0x04) != 0;
						if (rl)
						{
							myCursorPos = (myCursorPos + 1) % 80;
						}
						else
						{
							myCursorPos = (myCursorPos + 79) % 80;
						}
					}
					break;
				}
				case FUNCTION_SET:
				{
					// 0x38 selects 8-bit and two lines; 0x28 selects 4-bit, after which the next
					// strobe is taken as a high nibble.
					myDataInterface8Bits = (value & 0x10) != 0;
					myNumberDisplay2Lines = (value & 0x08) != 0;
					myFont5x10 = (value & 0x04) != 0;
					myDataInterface4Bits = !myDataInterface8Bits;
					myHighNibble = myDataInterface4Bits;
					break;
				}
				case SET_CGRAM_ADDRESS:
				{
					break;
				}
				case SET_DDRAM_ADDRESS:
				{
					// Second-row addresses start at 0x40, and subtracting 24 maps them onto the
					// buffer's second half: 0xC0 gives address 64 and cursor 40.
					myAddress = value & ADDRESS_MASK;
					myCursorPos = myAddress;
					if (myAddress >= 40)
					{
						myCursorPos = myCursorPos - 24;
					}
					break;
				}
				default:
				{
					break;
				}
			}
			dirty = true;
		}

		private int decodeInstruction(int value)
		{
			int mask;
			// Scans from bit 7 down: 0x38 returns 0x20, FUNCTION_SET, while 0 ends the loop with
			// mask 0, INSTRUCTION_NONE.
			for (mask = 0x80; mask != 0; mask >>= 1)
			{
				if ((value & mask) != 0)
				{
					return mask;
				}
			}
			return mask;
		}

		/// <summary>
		/// In 4-bit mode the first strobe's bus value is kept and the second strobe's high nibble
		/// is added as the low four bits, so 'A' sent as 0x40 then 0x10 yields 0x41. In 8-bit mode
		/// myHighNibble stays false, so every strobe is a full byte.
		/// </summary>
		private void writeData(int busValue, bool rs)
		{
			if (myHighNibble)
			{
				busNibble = busValue;
				myHighNibble = false;
			}
			else
			{
				if (myDataInterface4Bits)
				{
					busValue = busNibble + (busValue >> 4);
					myHighNibble = myDataInterface4Bits;
				}

				if (rs)
				{
					writeData(busValue);
				}
				else
				{
					writeRegister(busValue);
				}
			}
		}

		public override void sweepPins(Double elapsedTime)
		{
			// E and RS are wired here: wirePins registers no sink without both, so the scheduler
			// never sweeps this part otherwise.
			if (EN.FallingEdge)
			{
				int busValue = readBus();
				bool read = true;
				// With no R/W line, every strobe is a write to the display.
				if (RW != null)
				{
					read = RW.isLow();
				}
				if (read)
				{
					writeData(busValue, RS.isHigh());
				}
				else
				{
					// A read returns myAddress; in 4-bit mode the first strobe sends its high
					// nibble and the second its low nibble.
					if (myHighNibble)
					{
						writeBus(myAddress);
						myHighNibble = false;
					}
					else
					{
						writeBus(myAddress);
						myHighNibble = myDataInterface4Bits;
					}
				}
			}

			// writeEnabled is set only by writeBus, which is reached only when R/W is connected,
			// so RW is not null here; the bus is released when R/W falls.
			if (writeEnabled)
			{
				if (RW.FallingEdge)
				{
					disableWrite();
				}
			}
		}

		public override int PinCount
		{
			get
			{
				return 16;
			}
		}

		/// <summary>
		/// Bit 4 of the packed byte is RS, and the low nibble is moved to the high half, so each
		/// call delivers one nibble as if it were on D4 to D7: 0x14 gives RS high and 0x40.
		/// </summary>
		public byte dataArrived(byte port, object source)
		{
			bool rs = (port & 0x10) != 0;
			port = (byte)((port << 4) & 0xF0);
			writeData((int)port, rs);
			return 0;
		}
		public void dataSent(int bufferSize)
		{

		}
	}

}
