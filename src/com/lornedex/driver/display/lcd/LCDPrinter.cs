using System;
using com.lornedex.io;
using com.solvaria.interfaces;
using lornedex;
namespace com.lornedex.driver.display.lcd
{
	/// <summary> Implementation of an LCD driver class.
	/// 
	/// Extend to use an LCD panel class (with write(Byte) and clear() methods.
	/// 
	/// </summary>
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LCDPrinter
	{
		
		
		/// <summary>clears the display and returns to the home position </summary>
		public const sbyte CLEAR = 1;
		
		/// <summary>returns the cursor to the home position </summary>
		public const sbyte HOME = 2;
		
		/// <summary>used to clear the lcd and set to DDRAM address 0 </summary>
		public const sbyte COMMAND_CLEAR_DISPLAY = 1;
		
		/// <summary>returns the display to the original position and sets the DDRAM
		/// address to zero
		/// </summary>
		public const sbyte COMMAND_RETURN_HOME = 2;
		
		/// <summary>enters the cursor move direction and whether the display is shifted
		/// when DDRAM is read or written to.
		/// </summary>
		public const sbyte COMMAND_ENTRY_MODE = 4;
		
		/// <summary>sets the display ON or OFF and whether the cursor is blinking </summary>
		public const sbyte COMMAND_DISPLAY = 8;
		
		/// <summary>either move the cursors position or the display one character </summary>
		public const sbyte COMMAND_SHIFT_SETTING = 16;
		
		/// <summary>sets the interface characteristics </summary>
		public const sbyte COMMAND_FUNCTION_SET = 32;
		
		/// <summary>the cgram address command. </summary>
		public const sbyte COMMAND_CGRAM_ADDRESS = 64;
		
		
		/// <summary> instructions to set the interface type</summary>
		public const sbyte INTERFACE_8_BIT = 16;
		public const sbyte INTERFACE_4_BIT = 0;
		
		
		/// <summary>instructions to set the number of lines being used</summary>
		public const sbyte DISPLAY_LINES_2 = 8;
		public const sbyte DISPLAY_LINES_1 = 0;
		
		
		/// <summary>whether to turn on the displayshift</summary>
		public const sbyte ENTRY_MODE_SHIFT_DISPLAY_ON = 1;
		public const sbyte ENTRY_MODE_SHIFT_DISPLAY_OFF = 0;
		
		
		/// <summary>increase or decrease the Display RAM Address.</summary>
		public const sbyte ENTRY_MODE_INCREMENT = 2;
		public const sbyte ENTRY_MODE_DECREMENT = 0;
		
		
		/// <summary>Turn the display ON or OFF.</summary>
		public const sbyte DISPLAY_ON = 4;
		public const sbyte DISPLAY_OFF = 0;
		
		
		/// <summary>Turn on the cursor or turn it off.</summary>
		public const sbyte DISPLAY_CURSOR_ON = 2;
		public const sbyte DISPLAY_CURSOR_OFF = 0;
		
		
		/// <summary>Turn on the cursors blinking, or off</summary>
		public const sbyte DISPLAY_BLINK_ON = 1;
		public const sbyte DISPLAY_BLINK_OFF = 0;
		
		
		/// <summary>Shift the display or the cursor one space.</summary>
		public const sbyte SHIFT_DISPLAY = 8;
		public const sbyte SHIFT_CURSOR = 0;
		
		
		/// <summary>shift the cursor right or left.</summary>
		public const sbyte SHIFT_RIGHT = 4;
		public const sbyte SHIFT_LEFT = 0;
		
		/// <summary>the pins on the LCD display</summary>
		public const int PIN_RS = 0;
		
		public const int PIN_EN = 1;
		public const int PIN_RW = 2;
		public const int PIN_D0 = 3;
		public const int PIN_D1 = 4;
		public const int PIN_D2 = 5;
		public const int PIN_D3 = 6;
		public const int PIN_D4 = 7;
		public const int PIN_D5 = 8;
		public const int PIN_D6 = 9;
		public const int PIN_D7 = 10;
		
		
		
		/// <summary>the ddram address command. </summary>
		public static byte COMMAND_DDRAM_ADDRESS = 128;
		public static LCDPrinter printer;
		
		internal System.String lastString = null;
		
		/// <summary>an interface to the hardware </summary>
		internal IPortIO io;
		
		/// <summary>
		/// Logical LCD pin index (PIN_RS..PIN_D7) mapped to a pin number on port 0. -1 marks an
		/// unconnected line, and writes to it are skipped.
		/// </summary>
		internal int[] pins;
		/// <summary>
		/// interface4bit is only set once start() has switched the display to 4-bit mode.
		/// interface4BitMode records the pin layout chosen by SetupPins.
		/// </summary>
		internal bool interface4bit;
		internal bool interface4BitMode;
		private IDataListener listener = null;
		private LornedexRunnable _runnable;
		
		/// <summary> Constructor which takes in a list of connected pins.
		/// 
		/// Constructor which takes in a list of connected pins.
		/// 
		/// </summary>
		public LCDPrinter(LornedexRunnable runnable)
		{
			_runnable = runnable;
			// Both the "PORT" and "LCDPrinter.PINS" config entries must exist with these types, or
			// the casts throw.
			io = (IPortIO)runnable.LornedexConfig.GetConfig("PORT");
			SetupPins((int[])runnable.LornedexConfig.GetConfig("LCDPrinter.PINS"));
		}
		
		public LCDPrinter(LornedexRunnable runnable, int[] connectedPins)
		{
			_runnable = runnable;
			io = (IPortIO)runnable.LornedexConfig.GetConfig("PORT");
			SetupPins(connectedPins);
		}
		/// <summary>
		/// Sets up the pin mapping
		/// </summary>
		/// <param name="connectedPins"></param>
		public void SetupPins(int[] connectedPins)
		{
			// Seven pins are RS, EN, RW, D4-D7. Six pins omit RW. Any other length is used as the
			// full 11-entry table as given. D0-D3 become -1 in the short forms because 4-bit mode
			// drives only D4-D7.
			if (connectedPins.Length == 7)
			{
				interface4BitMode = true;
				pins = new int[11];
				pins[0] = connectedPins[0];
				pins[1] = connectedPins[1];
				pins[2] = connectedPins[2];
				pins[3] = - 1;
				pins[4] = - 1;
				pins[5] = - 1;
				pins[6] = - 1;
				pins[7] = connectedPins[3];
				pins[8] = connectedPins[4];
				pins[9] = connectedPins[5];
				pins[10] = connectedPins[6];
			}
			else if (connectedPins.Length == 6)
			{
				interface4BitMode = true;
				pins = new int[11];
				pins[0] = connectedPins[0];
				pins[1] = connectedPins[1];
				pins[2] = - 1;
				pins[3] = - 1;
				pins[4] = - 1;
				pins[5] = - 1;
				pins[6] = - 1;
				pins[7] = connectedPins[2];
				pins[8] = connectedPins[3];
				pins[9] = connectedPins[4];
				pins[10] = connectedPins[5];
			}
			else
			{
				// The caller's array is kept by reference, so later changes to it affect the
				// mapping. Fewer than 11 entries leave the higher indexes ignored by the bounds
				// checks.
				pins = connectedPins;
			}
		}
		
		private int PinAsOutput
		{
			set
			{
				if (io != null)
				{
					// Indexes past the table and -1 entries are skipped. Every pin is on port 0.
					if (value < pins.Length)
					{
						value = pins[value];
						if (value != - 1)
						{
							io.setPinAsOutput(value, 0);
						}
					}
				}
			}
			
		}
		
		public virtual void  registerListener(IDataListener listener)
		{
			this.listener = listener;
		}
		
		
		/// <summary> High speed digitalWrite mimic to the IO interface.
		/// 
		/// </summary>
		/// <param name="pin">: an arduino pin representation
		/// 
		/// </param>
		/// <param name="value">: the value to put on the pin.
		/// 
		/// </param>
		private void  digitalWrite(int pin, bool value)
		{
			// digitalWrite uses setOutputPin while setPin uses setPin. Both silently skip unmapped
			// pins.
			if (pin < pins.Length)
			{
				pin = pins[pin];
				if (pin != - 1)
				{
					io.setOutputPin(value, pin, 0);
				}
			}
		}
		
		/// <summary> Sets one of the mapped pins to a value.
		/// 
		/// </summary>
		/// <param name="pin">: the pin
		/// 
		/// </param>
		/// <param name="bool">: value the value of the pin
		/// 
		/// </param>
		private void  setPin(int pin, bool value)
		{
			if (pin < pins.Length)
			{
				pin = pins[pin];
				if (pin != - 1)
				{
					io.setPin(value, pin, 0);
				}
			}
		}
		
		/// <summary> Starts and sets the initial program/modes of the LCD.
		/// 
		/// </summary>
		public virtual void  start()
		{
			// Any exception during initialisation is swallowed, so a missing io or pin table
			// leaves the display uninitialised with no error.
			try
			{
				PinAsOutput = PIN_EN;
				PinAsOutput = PIN_RS;
				PinAsOutput = PIN_RW;
				
				// Waits of 16, 5 and 1 are passed to delay, and the two 8-bit function-set
				// commands must be sent before the mode choice.
				this._runnable.delay(16);
				
				writeCommand((sbyte) (COMMAND_FUNCTION_SET | INTERFACE_8_BIT));
				
				this._runnable.delay(5);
				writeCommand((sbyte) (COMMAND_FUNCTION_SET | INTERFACE_8_BIT));
				
				this._runnable.delay(1);
				// interface4bit is set only after the 4-bit function-set command, so that command
				// still goes out through the 8-bit path of writeLCD.
				if (interface4BitMode)
				{
					writeCommand((sbyte) (COMMAND_FUNCTION_SET | INTERFACE_4_BIT | DISPLAY_LINES_2));
					interface4bit = true;
				}
				else
				{
					writeCommand((sbyte) (COMMAND_FUNCTION_SET | INTERFACE_8_BIT | DISPLAY_LINES_2));
				}
				// This 4-bit function-set is sent in 4-bit mode only, after the mode-specific command.
				if (interface4bit)
					writeCommand((sbyte) (COMMAND_FUNCTION_SET | INTERFACE_4_BIT | DISPLAY_LINES_2));
				writeCommand((sbyte) (COMMAND_DISPLAY | DISPLAY_ON | DISPLAY_CURSOR_OFF | DISPLAY_BLINK_OFF));
				writeCommand((sbyte) COMMAND_CLEAR_DISPLAY);
				writeCommand((sbyte) (COMMAND_ENTRY_MODE | ENTRY_MODE_SHIFT_DISPLAY_OFF | ENTRY_MODE_INCREMENT));
			}
			catch (System.Exception)
			{
			}
		}
        
		/// <summary> Writes the command to the LCD.
		/// 
		/// </summary>
		/// <param name="command">: the command to write to the display.
		/// 
		/// </param>
		public virtual void  writeCommand(sbyte command)
		{
			// Without a listener the command is clocked onto the pins with RS low. With a listener
			// only nibbles are reported: two in 4-bit mode, or just the high nibble otherwise.
			if (listener == null)
			{
				digitalWrite(PIN_RS, false);
				writeLCD(command & 0xFF);
			}
			else
			{
				if (interface4bit)
				{
					// The uint cast makes the shift logical, so for command 0x28 this gives 0x02
					// and then 0x08.
					listener.dataArrived((byte) (((int)((uint) command >> 4)) & 0x0F), this);
					listener.dataArrived((byte) (command & 0x0F), this);
				}
				else
				{
					listener.dataArrived((byte) (((int)((uint) command >> 4)) & 0x0F), this);
				}
			}
		}
		
		/// <summary> Writes an actual character or data to the display RAM.
		/// 
		/// </summary>
		/// <param name="data">: the data to write to the display.
		/// 
		/// </param>
		public virtual void  write(sbyte data)
		{
			if (listener == null)
			{
				digitalWrite(PIN_RS, true);
				writeLCD(data & 0xFF);
			}
			else
			{
				if (interface4bit)
				{
					// Bit 0x10 marks data (RS high). For 'A' (0x41) this gives 0x14 and then 0x11.
					listener.dataArrived((byte) (0x10 | (((int)((uint) data >> 4)) & 0x0F)), this);
					listener.dataArrived((byte) (0x10 | (data & 0x0F)), this);
				}
				else
				{
					listener.dataArrived((byte) (0x10 | (((int)((uint) data >> 4)) & 0x0F)), this);
				}
			}
		}
		
		/// <summary> Write a byte to the LCD pins.
		/// Any virtual LCD (which use the IPrintStream interface) will override this
		/// method.
		/// 
		/// </summary>
		/// <param name="">: value
		/// 
		/// </param>
		private void  writeLCD(int value)
		{
			// In 4-bit mode the high nibble goes out on D4-D7 first, then the low nibble. EN falls
			// after each nibble and rises again between them.
			if (interface4bit)
			{
				setPin(PIN_EN, true);
				
				var temp = value >> 4;
				// Index 7 is PIN_D4, so the four loop steps put bits 0-3 of temp on D4..D7.
				for (var i = 7; i <= PIN_D7; i++)
				{
					setPin(i, (temp & 0x01) == 1);
					temp = temp >> 1;
				}
				
				setPin(PIN_EN, false);
				setPin(PIN_EN, true);
				
				temp = value;
				for (var i = 7; i <= PIN_D7; i++)
				{
					setPin(i, (temp & 0x01) == 1);
					temp = temp >> 1;
				}
				
				setPin(PIN_EN, false);
			}
			else
			{
				setPin(PIN_EN, true);
				
				// Index 3 is PIN_D0, so the eight steps put bits 0-7 on D0..D7, least significant
				// first.
				for (var i = 3; i <= PIN_D7; i++)
				{
					setPin(i, (value & 0x01) == 1);
					value = value >> 1;
				}
				
				setPin(PIN_EN, false);
			}
		}
		
		/// <summary> A test method.
		/// 
		/// </summary>
		/// <param name="print">: what to display on the LCD panel.
		/// 
		/// </param>
		public virtual void  println(System.String print)
		{
			// This forwards to the static printer, unless it is this same instance.
			if (printer != null && printer != this)
			{
				printer.println(lastString);
				printer.println(print);
				lastString = print;
			}
		}
	}
}
