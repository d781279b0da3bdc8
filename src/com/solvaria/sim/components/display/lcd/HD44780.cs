using System;

namespace com.solvaria.sim.components.display.lcd
{
	/// <summary>
	/// A note on the X/Y co-ordinate system and Size.
	/// OpenBELNONOR assumes that a component (in its unrotated state) will span from x=0 to x=width-1, and from y=0 to y=height-1.
	/// In order to implement the components rotation functionality, OpenBELNONOR will draw the component at twice its size, and 
	/// perform a rotably only copy when drawing to the screen.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class HD44780 : OpenBELNONORComponent, global::com.solvaria.interfaces.IDataListener
	{
		private const int INSTRUCTION_NONE = 0;
		private const int INSTRUCTION_CLEAR_DISPLAY = 1;
		private const int INSTRUCTION_RETURN_HOME = 2;
		private const int INSTRUCTION_ENTRY_MODE_SET = 4;
		private const int INSTRUCTION_DISPLAY_ON_OFF_CONTROl = 8;
		private const int CURSOR_OR_DISPLAY_SHIFT = 16;
		private const int FUNCTION_SET = 32;
		private const int SET_CGRAM_ADDRESS = 64;
		private const int SET_DDRAM_ADDRESS = 128;
		private const int ID_MASK = 2;
		private const int S_MASK = 1;
		private const int B_MASK = 1;
		private const int C_MASK = 2;
		private const int D_MASK = 4;
		private const int SC_MASK = 8;
		private const int RL_MASK = 4;
		private const int DL_MASK = 16;
		private const int N_MASK = 8;
		private const int F_MASK = 4;
		private const int ADDRESS_MASK = 127;

		private global::com.solvaria.interfaces.IOpenBELNONORVoltage VO = null;
		private global::com.solvaria.interfaces.IOpenBELNONORVoltage EN = null;
		private global::com.solvaria.interfaces.IOpenBELNONORVoltage RW = null;
		private global::com.solvaria.interfaces.IOpenBELNONORVoltage RS = null;
		private global::com.solvaria.interfaces.IOpenBELNONORVoltage[] BUS = new com.solvaria.interfaces.IOpenBELNONORVoltage[8];

		/// <summary>
		/// DDRAM is modelled as two lines of 40 characters: line j starts at index 40 * j, so index
		/// 40 is the first cell of the second line.
		/// </summary>
		private char[] ptyRAM = new char[80];
		private bool myDataInterface8Bits = false;
		private bool myDataInterface4Bits = false;
		private bool myNumberDisplay2Lines = false;
		private bool myFont5x10 = false;
		private bool myHighNibble = false;
		private int myAddress = 0;
		private int myCursorPos = 0;
		private int myDisplayLeft = 0;
		private bool myDisplayOn = false;
		private bool myCursorOn = false;
		private bool myBlinkOn = false;
		private bool myAutoInc = false;
		private bool myAutoShift = false;
		private int busNibble;
		private bool writeEnabled = false;

		protected global::com.solvaria.interfaces.IopenBELNONORXmlNode myPinout;
		protected global::com.solvaria.interfaces.IopenBELNONORProperty ptyDisplayCols = null;

		// The reason why ptyDisplayColsValue and ptyDisplayLinesValue
		// are defined separately from the actual property is that we want to check if the user changed the value,
		// and if so select a new svg
		private int ptyDisplayColsValue = 16;
		private int ptyDisplayLinesValue = 2;
		private int GRIDSIZE = 14;
		protected int draw_x = 0;
		protected int draw_y = 0;
        private global::com.solvaria.interfaces.IopenVBBSVGFrame ptyTextFrame = null;
		/// <summary>
		/// 
		/// </summary>
		public HD44780()
		{
		}
		private bool dirty = false;
		private int prevCols = 0;

		//-------------------------------------------------------------------------

		private global::com.solvaria.interfaces.IBitmap[] bitmapRom = null;
		private global::com.solvaria.interfaces.IBitmap canvas = null;
		private global::com.solvaria.interfaces.IFont fFont = null;
		private global::com.solvaria.interfaces.IGraphics gCanvas = null;
		private global::com.solvaria.interfaces.IImageProperties alphaBlend = null;
		private global::com.solvaria.interfaces.IColor colorTransparent = null;
		private global::com.solvaria.interfaces.IColor backColor = null;
		private global::com.solvaria.interfaces.IBrush backRect = null;
		private double previousVO = 0;

		//-------------------------------------------------------------------------
		// Read in character bitmaps for ROM B.
		private global::com.solvaria.interfaces.IBitmap createBitmap(com.solvaria.interfaces.IGraphics g, global::com.solvaria.interfaces.IBitmap parent, int index)
		{
			int w = 18;
			int h = 24; 
			global::com.solvaria.interfaces.IBitmap result = g.createBitmap(w, h);

			// The ROM sheet holds 32 glyphs per row, each 18 by 24 pixels. Glyph 65 is copied from
			// x = 18, y = 48.
			int ox = w * (index % 32);
			int oy = h * (index / 32);
	
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					result.SetPixel(x, y,parent.GetPixel(ox + x, oy + y));
				}
			}
			return result;
		}
		//-------------------------------------------------------------------------

		private void initialiseGraphics(com.solvaria.interfaces.IGraphics g)
		{
			fFont = g.createFont("Arial", 10);
			global::com.solvaria.interfaces.IBitmap hd44780bitmap = g.createBitmap(PlatformToolkit.GetImageResource("HD44780.png"));
			
			canvas = g.createBitmap(300,74);
			gCanvas = g.createGraphicsFromImage(canvas);
			backColor = gCanvas.FromArgb(108, 140, 43);
			backRect = gCanvas.createSolidBrush(backColor);
			colorTransparent = gCanvas.ColorTransparent;
			gCanvas.Clear(colorTransparent);

			// Initialise bitmap rom B
			bitmapRom = new global::com.solvaria.interfaces.IBitmap[MASK_BIT_8];
			for (int i = 0; i < MASK_BIT_8; i++)
			{
				bitmapRom[i] = createBitmap(gCanvas, hd44780bitmap, i);
			}
		}

		//-------------------------------------------------------------------------

		private void drawCanvas(global::com.solvaria.interfaces.IGraphics g)
		{
			// Since we only require to modify the image when a change is registered,
			// We can store a bitmap and reused it for each draw cycle.
			// This also means that any 3rd dimension draw operations may be performed
			// on the global::com.solvaria.interfaces.IBitmap interface for free.
			// (and without haveing to understand much or anything about the specific display device)
			global::com.solvaria.interfaces.IBitmap hugeSyncLock = canvas;
			// The canvas is locked while it is redrawn so that drawDirect never copies a
			// half-drawn frame from it.
			lock (hugeSyncLock)
			{
	
			
				g.Clear(colorTransparent);
				
				double cellwidth = 0;
				int cellheight = 0;
				int x = 0;
				int yoffset = 0;
				switch (ptyDisplayColsValue)
				{
					case 8:
						// For 8 and 10 columns this is integer division (140 / 9 = 15). For 16
						// columns and above it is a double (280.0 / 17 ≈ 16.47), so cells stay
						// evenly spread.
						cellwidth = 140 / (ptyDisplayColsValue + 1);
						cellheight = 35;
						x = 30;
						break;
					case 10:
						cellwidth = 200 / (ptyDisplayColsValue + 1);
						cellheight = 35;
						x = 30;
						break;
					case 16:
						cellwidth = 280.0 / (ptyDisplayColsValue + 1);
						cellheight = 35;
						x = 30;
						break;
					case 20:
						cellwidth = 270.0 / (ptyDisplayColsValue + 1);
						cellheight = 35;
						x = 30;
						break;
					case 32:
						cellwidth = 290.0 / (ptyDisplayColsValue + 1);
						cellheight = 35;
						x = 20;
						break;
					case 40:
						yoffset = 5;
						cellwidth = 290.0 / (ptyDisplayColsValue + 1);
						cellheight = 32;
						x = 16;
						break;
				}
				
				int w = (int)cellwidth-1;
				int h = 1;
				// In one-line mode only the first 40 cells are drawn; the second line stays hidden
				// until FUNCTION_SET enables it.
				if (myNumberDisplay2Lines == true)
				{
					h = 2;
				}
				
				for (int i = 0; i < ptyDisplayColsValue; i++)
				{
					for (int j = 0; j < h; j++)
					{
						// The display window wraps within its 40-character line. With
						// myDisplayLeft = 38, columns 0, 1 and 2 show cells 38, 39 and 0.
						int d = (myDisplayLeft + i)%40;
						// Cells start 17 pixels in. With 16 columns, column 2 starts at (int)(2 *
						// 16.47 + 17) = 49.
						int xp = (int)(i * cellwidth + 17);
						int yp = j * cellheight + yoffset;
						// The value named x is passed as the height of the cell background and of
						// the glyph.
						g.FillRectangle(backRect, xp, yp, w, x);
						// The stored character is used directly as the glyph index into bitmapRom,
						// so every value written must be below the ROM size.
						char index =ptyRAM[d + 40 * j];
						g.DrawImage(bitmapRom[index], xp, yp, w, x);
					}
				}
			}
		}

		//-------------------------------------------------------------------------
		protected bool _isSchematic = false;
		public override bool drawDirect(global::com.solvaria.interfaces.IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
		{
			// This primarily for Visual Basic6 which is only able to interact with a handle, and not a full fledged
			// graphics context like other languages (such as Java).
			if (gCanvas == null)
			{
				// Graphics resources are created lazily on the first draw, because a graphics
				// context is only available here.
				initialiseGraphics(g);
			}
			
			drawCanvas(gCanvas);
			
			// Set display location
				int a = 29;
				int b = 112;
				int cols = ptyDisplayColsValue;
				// The horizontal position of the glyph area depends on the column count; the 16
				// and 20 column displays keep a = 29.
				switch (cols)
				{
					case 8:
						a = 100;
						break;
					case 10:
						a = 70;
						break;
					case 32:
						a = 20;
						break;
				}
				a = a + draw_x;
				b = b + draw_y;
			
			// Don't need to worry too much about orientation as we should always be vertical
			
			// Due to the limitations in dealing with threads, and drawing concurrently, we are forced
			// to copy from the canvas (we can not simply draw to the canvas when requested to,
			// as the component may well be mid way though a frame from the canvas.
			global::com.solvaria.interfaces.IBitmap hugeSyncLock = canvas;
			lock (hugeSyncLock)
			{
				// Recalculate the ColorMatrix if required
				if (VO != null)
				{
					// The matrix is rebuilt only when VO changes, or on the first draw.
					if (alphaBlend == null || VO.Voltage != previousVO)
					{
						previousVO = VO.Voltage;
						// This colour matrix scales only alpha, to model contrast on VO. A VO of
						// 0.5 gives alpha 1.0, while 0 or 1 gives 1 - 1.4 * 0.5 = 0.3.
						float[][] data = {new float[]{1, 0, 0, 0, 0}, new float[]{0, 1, 0, 0, 0}, new float[]{0, 0, 1, 0, 0},
							new float[]{0, 0, 0, (float)(1 - 1.4 * Math.Abs(0.5 - previousVO)), 0},
							new float[]{0, 0, 0, 0, 1}};
						alphaBlend = g.createImageProperties(data);
					}

					global::com.solvaria.interfaces.IRectangle destRect = g.createRectangle(x + (int)(zoom * a), y + (int)(zoom * b), (int)(300*zoom), (int)(74*zoom));
					g.DrawImage(canvas, destRect, 0, 0, canvas.Width ,canvas.Height , alphaBlend);
				}
				else
				{
					g.DrawImage(canvas, x + (int)(zoom * a), y + (int)(zoom * b), (int)(300*zoom), (int)(74*zoom));
				}
			}
			
			return true;
		}

		//-------------------------------------------------------------------------

		public override void initialise()
		{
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

		//-------------------------------------------------------------------------

		public override void propertyChanged()
		{
			// The value always comes from the fixed option list, so the parse sees one of 8, 10,
			// 16, 20, 32 or 40. The SVG is reloaded only when the count actually changes.
			ptyDisplayColsValue = int.Parse(ptyDisplayCols.Value);
			if (ptyDisplayColsValue != prevCols)
			{
				initSVGRenderer();
				prevCols = ptyDisplayColsValue;
			}
		}
		//-------------------------------------------------------------------------

		public override void initSVGRenderer()
		{
			string myHull = PlatformToolkit.GetStringResource("HD44780.XML");
			myPinout = SVG.createGroup(myHull);	
			SVG.SetActiveGraphic(myPinout);
        }

		//-------------------------------------------------------------------------

		public override void wirePins(global::com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, global::com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			// Data 4 bit mode has not been implemented yet
			myDataInterface4Bits = false;
			EN = portInterface.getPin(1);
			RS = portInterface.getPin(2);
			RW = portInterface.getPin(3);
			VO = portInterface.getPin(12);
			// Without EN and RS no pin is registered at all, and sweepPins returns early while EN
			// is null.
			if (EN != null && RS != null)
			{
				EN.RegisterAsVoltageSink(this);
				RS.RegisterAsVoltageSink(this);
				if (RW != null)
				{
					RW.RegisterAsVoltageSink(this);
				}
				for (int i = 0; i < 8; i++)
				{
					// The data bus D0 to D7 sits on pins 4 to 11, and VO is on pin 12.
					BUS[i] = portInterface.getPin(i + 4);
					if (BUS[i] != null)
					{
						BUS[i].RegisterAsVoltageSink(this);
					}
				}
			}
		}

		//-------------------------------------------------------------------------

		public override void ripUp()
		{
			base.ripUp();
		}

		//-------------------------------------------------------------------------

		private int readBus()
		{
			// BUS[7] is read first and ends up as the most significant bit. An unconnected or low
			// line counts as 0.
			int o = 0;
			for (int i = 7; i >= 0; i--)
			{
				global::com.solvaria.interfaces.IOpenBELNONORVoltage bus = BUS[i];
				o = o << 1;
				if (bus != null && bus.isHigh())
				{
					o = o + 1;
				}
			}
			return o;
		}

		//-------------------------------------------------------------------------

		private void disableWrite()
		{
			for (int i = 7; i >= 0; i--)
			{
				global::com.solvaria.interfaces.IOpenBELNONORVoltage bus = BUS[i];
				if (bus != null)
				{
					// The LCD stops driving the bus and goes back to listening on every connected
					// line.
					bus.UnRegisterAsVoltageSource(this);
					bus.RegisterAsVoltageSink(this);
				}
			}
			writeEnabled = false;
		}

		//-------------------------------------------------------------------------

		private void writeBus(int value)
		{
			writeEnabled = true;
			if (myDataInterface4Bits)
			{
				if (!myHighNibble)
				{
					value = value << 4;
				}
				for (int i = 7; i >= 0; i--)
				{
					global::com.solvaria.interfaces.IOpenBELNONORVoltage bus = BUS[i];
					if (bus != null)
					{
						bus.UnRegisterAsVoltageSink(this);
						if ((value & 128) == 128)
						{
							bus.RegisterAsVoltageSource(this, 1);
						}
						else
						{
							bus.RegisterAsVoltageSource(this, 0);
						}
					}
					value = value << 1;
				}
				return;
			}
			// Each pin is driven from the top bit of value, shifting left each time, so BUS[7]
			// receives bit 7.
			for (int i = 7; i >= 0; i--)
			{
				global::com.solvaria.interfaces.IOpenBELNONORVoltage bus = BUS[i];
				if (bus != null)
				{
					if ((value & 128) == 128)
					{
						bus.RegisterAsVoltageSource(this, 1);
					}
					else
					{
						bus.RegisterAsVoltageSource(this, 0);
					}
				}
				value = value << 1;
			}
		}

		//-------------------------------------------------------------------------

		public override bool draw()
		{
			if (dirty)
			{
				dirty = false;
				return true;
			}
			return false;
		}

		//-------------------------------------------------------------------------

		private void writeData(int value)
		{
			try
			{
				ptyRAM[myCursorPos] = (char) value;
				if (myAutoInc)
				{
					// The cursor wraps within the 80-cell RAM in both directions: incrementing
					// from 79 gives 0 and decrementing from 0 gives 79. The shift wraps within 0
					// to 39.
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
			catch (Exception e)
			{
			}
		}

		//-------------------------------------------------------------------------

		private void writeRegister(int value)
		{
			// Instructions are decoded by their highest set bit, so 0x38 decodes as FUNCTION_SET.
			// A value of 0 decodes to INSTRUCTION_NONE and falls through to default.
			switch (decodeInstruction(value))
			{
				case INSTRUCTION_CLEAR_DISPLAY:
					ptyRAM = new char[80];
					myAddress = 0;
					myDisplayLeft = 0;
					myCursorPos = 0;
					break;
				case INSTRUCTION_RETURN_HOME:
					myAddress = 0;
					myCursorPos = 0;
					myDisplayLeft = 0;
					break;
				case INSTRUCTION_ENTRY_MODE_SET:
					myAutoInc = (value & C_MASK) != 0;
					myAutoShift = (value & 1) != 0;
					break;
				case INSTRUCTION_DISPLAY_ON_OFF_CONTROl:
					myDisplayOn = (value & D_MASK) != 0;
					myCursorOn = (value & C_MASK) != 0;
					myBlinkOn = (value & 1) != 0;
					break;
				case CURSOR_OR_DISPLAY_SHIFT:
					if ((value & SC_MASK) != 0)
					{
						if ((value & RL_MASK) != 0)
						{
							// Adding 39 modulo 40 steps left by one without going negative: 0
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
						if ((value & RL_MASK) != 0)
						{
							myCursorPos = (myCursorPos + 1) % 80;
						}
						else
						{
							myCursorPos = (myCursorPos + 79) % 80;
						}
					}
					break;
				case FUNCTION_SET:
					myDataInterface8Bits = (value & DL_MASK) != 0;
					myNumberDisplay2Lines = (value & N_MASK) != 0;
					myFont5x10 = (value & F_MASK) != 0;
					myDataInterface4Bits = !myDataInterface8Bits;
					// After switching to 4-bit mode, the next bus transfer is taken as the high
					// nibble.
					myHighNibble = myDataInterface4Bits;
					break;
				case SET_CGRAM_ADDRESS:
					// We are not implementing CGRAM in this emulator
					break;
				case SET_DDRAM_ADDRESS:
					// Addresses 40 (decimal) and above are shifted down by 24. Address 0x40 (64),
					// the start of the second line, therefore maps to RAM index 40.
					myAddress = value & ADDRESS_MASK;
					myCursorPos = myAddress;
					if (myAddress >= 40)
					{
						myCursorPos = myCursorPos - 24;
					}
					break;
				default:
					// No instruction found!
					break;
			}
			// Every instruction marks the display dirty, including ones that change nothing.
			dirty = true;
		}

		//-------------------------------------------------------------------------

		private int decodeInstruction(int value)
		{
			int i = 128;
			while (i > 0)
			{
				if ((value & i) != 0)
				{
					return i;
				}
				i = i >> 1;
			}
			return i;
		}
		private void writeData(int busValue,bool rs)
		{
			// In 4-bit mode the first transfer is kept whole as the high nibble. The second
			// transfer's upper four bits are added as the low nibble, so 0x40 followed by 0x10
			// gives 0x41.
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

		//-------------------------------------------------------------------------
		public override void sweepPins(double elapsedTime)
		{
            if (EN == null)
                return;
            // The enable line (EN) is read when high, the data is either read in or written out depending
            // on the state of the RS pin. Data bits start at 1 when highNibble is true, and then 0 to 7 for 8 bits.
            // To simplify, busValue is a byte.
            if (EN.FallingEdge)
			{
				// read nibble
				int busValue = readBus();
				bool writeMode = true;
				if (RW != null)
				{
					// If RW is not connected, every transfer is treated as a write to the LCD.
					writeMode = RW.isLow();
				}
				if (writeMode)
				{
					writeData(busValue, RS.isHigh());
				}
				else
				{
					if (myHighNibble)
					{
						// write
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
			// The bus is released on the falling edge of RW after a read.
			if (writeEnabled)
			{
				if (RW.FallingEdge)
				{
					disableWrite();
				}
			}
		}

		//-------------------------------------------------------------------------


		public override int PinCount
		{
			get
			{
				return 16;
			}
		}

		// This needs some examination, the HD44780 is an embedded type output device, it continually receives
		// the same byte, about once every 10 milliseconds. Therefore we limit the source of new data to
		// to be the keyboard driver, so that the screen doesn't Flash like crazy.
		public byte dataArrived(byte port, object source)
		{
			// Bit 4 of port selects RS. The low nibble is moved into the upper four bits and fed
			// in as a single nibble, so 0x15 gives RS high and a nibble of 0x50.
			bool rs = (port & 16) != 0;
			port = (byte) ((port * 16) & 0xF0);
			writeData(port, rs);
			return 0;
		}


		public void dataSent(int bufferSize)
		{
		}
	}
}
