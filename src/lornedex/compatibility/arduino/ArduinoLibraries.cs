/*
 * Arduino-style library classes for a simulated board: matrix keypad scanning, character LCD
 * control, an SD card mapped onto a host folder, serial ports, a loopback TCP server, servos, SPI,
 * a stepper motor, string helpers, and small LED and button boards. Most classes hold an Arduino
 * instance and drive pins through pinMode, digitalWrite and digitalRead. Some register with the
 * board through RegisterRPCLib or attachEarlyBound, and some expose registration methods that
 * receive a controller, port or timer they need before use. Serial connects a port's streams to a
 * console listener: it echoes writes out and pushes typed text into the input stream.
 * EthernetServer shares four client slots between its accept thread and the sketch's polling
 * calls.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using com.solvaria;
using com.solvaria.sim.components.peripherals;
using com.solvaria.sim.components.uVM;
using com.solvaria.interfaces;
using com.lornedex.apt;
using com.lornedex.driver;
using com.lornedex.driver.display;
using com.lornedex.driver.display.lcd;
using com.lornedex.io;


namespace lornedex.compatibility.arduino
{
	/// <summary>
	/// Scans a key matrix by driving one column LOW at a time and reading every row, then maps the
	/// first hit through mask to a character.
	/// </summary>
	[ComVisible(true)]public class Keypad:ArduRPC
	{
		public Keypad()
		{
		}
		
		internal Arduino parent;
		
		internal sbyte[] rows;
		
		internal sbyte[] cols;
		
		internal bool initialised;
		
		/// <summary>
		/// Last key reported; '\0' means no key is held, and a change away from this value is what
		/// raises an event.
		/// </summary>
		internal char currentKey;
		
		/// <summary>
		/// Checked only for null; any non-null value turns on event raising.
		/// </summary>
		internal string listener;
		
		/// <summary>
		/// Maps a scan index to a character, where index = row * cols.Length + column, so a 4x3 pad
		/// uses all twelve entries.
		/// </summary>
		internal string mask = "123456789*0#";
		
		public Keypad(Arduino parent, sbyte[] rows, sbyte[] cols, int rowCount, int colCount)
		{
			constructor(parent, rows, cols, rowCount, colCount);
		}
		
		public Keypad(Arduino parent, string mask, sbyte[] rows, sbyte[] cols, int rowCount, int colCount)
		{
			constructor(parent, mask, rows, cols, rowCount, colCount);
		}
		
		public virtual void  constructor(Arduino parent, string mask, sbyte[] rows, sbyte[] cols, int rowCount, int colCount)
		{
			this.parent = parent;
			this.rows = rows;
			this.cols = cols;
			this.mask = mask;
            parent.RegisterRPCLib(this);
		}
		
		/// <summary>
		/// This overload keeps the default mask.
		/// </summary>
		public virtual void  constructor(Arduino parent, sbyte[] rows, sbyte[] cols, int rowCount, int colCount)
		{
			this.parent = parent;
			this.rows = rows;
			this.cols = cols;
            parent.RegisterRPCLib(this);
		}
		
		/// <summary>
		/// Runs lazily on the first getKey: row pins get mode 1 and column pins mode 0, and the
		/// flag stops these pinMode calls from repeating on every scan.
		/// </summary>
		private void  initialise()
		{
			if (!initialised)
			{
				for (int i = 0; i < rows.Length; i++)
				{
					parent.pinMode(rows[i], 1);
				}
				for (int i = 0; i < cols.Length; i++)
				{
					parent.pinMode(cols[i], 0);
				}
				initialised = true;
			}
		}
		
		public virtual void  begin()
		{
		}
		
		public virtual void  begin(char[][] keyMap)
		{
		}
		
		
		/// <summary>
		/// Raises "keypadEvent" through the parent's event register with the character as its only
		/// argument; any exception is swallowed so scanning carries on.
		/// </summary>
		private void  invokeListener(char event_Renamed)
		{
			try
			{
				parent.EventRegister.registerEvent("keypadEvent", new object[]{event_Renamed});
			}
			catch (System.Exception e)
			{
			}
		}
		
		public virtual void  addEventListener(string eventHandler)
		{
			this.listener = eventHandler;
		}
		
		public virtual char getKey()
		{
			initialise();
			int pressedKey = - 1;
			int col;
			for (col = 0; col < cols.Length; col++)
			{
				// Only the current column is LOW and the rest are HIGH, so a LOW row can only come
				// from a key in this column.
				for (int j = 0; j < cols.Length; j++)
				{
					if (j == col)
					{
						parent.digitalWrite(cols[j], Arduino.LOW);
					}
					else
					{
						parent.digitalWrite(cols[j], Arduino.HIGH);
					}
				}
				for (int i = 0; i < rows.Length; i++)
				{
					if (parent.digitalRead(rows[i]) == Arduino.LOW)
					{
						pressedKey = i * cols.Length + col;
						break;
					}
				}
				// Stops at the first hit, so with several keys down the lowest column wins, then
				// the lowest row.
				if (pressedKey != - 1)
					break;
			}
			if (pressedKey != - 1)
			{
				// An index past the end of mask returns '\0' without changing currentKey or
				// raising an event.
				if (pressedKey < mask.Length)
				{
					char key = mask[pressedKey];
					if (key != currentKey)
					{
						if (listener != null)
						{
							invokeListener(key);
						}
					}
					currentKey = key;
					return currentKey;
				}
			}
			else
			{
				if (currentKey != 0)
				{
					if (listener != null)
					{
						invokeListener('\u0002');
					}
				}
				currentKey = '\x0000';
			}
			return '\x0000';
		}
		
		
		/// <summary>
		/// State always returns 1, and the HoldTime and DebounceTime setters below discard their
		/// value.
		/// </summary>
		public virtual int State
		{
			get
			{
				return 1;
			}
			
		}
		
		public virtual int HoldTime
		{
			set
			{
			}
			
		}

        public virtual int DebounceTime
		{
			set
			{
			}
			
		}
	}
	#region class LiquidCrystal
	/// <summary>
	/// Keeps a copy of the display-control and entry-mode flags and sends whole command bytes built
	/// by adding flag constants to a command base, so changing one flag resends all of them.
	/// </summary>
	[ComVisible(true)]public class LiquidCrystal : lornedex.compatibility.arduino.PrintFormatter
	{
		private LCDPrinter lcd;
		/// <summary>
		/// Direction value: 2 is what leftToRight sets and 0 is what rightToLeft sets.
		/// </summary>
		private int ptyIncDec = 2;
		private int ptyCursor;
		private int ptyBlink;
		private int ptyDisplayOn = LCDPrinter.DISPLAY_ON;
		private int ptyShiftDisplay;
		
		/// <summary>
		/// prelcd is what the parameterless constructor adopts, so it has to be assigned before
		/// such an instance is built.
		/// </summary>
		public static int[] configPins = null;
		public static LCDPrinter prelcd = null;
		
		public LiquidCrystal()
		{
			lcd = prelcd;
		}
		
		/// <summary>
		/// Builds the LCD from the six pins in the given order, attaches it to the board and
		/// registers this instance through RegisterRPCLib.
		/// </summary>
		public LiquidCrystal(Arduino arduino, int pin1, int pin2, int pin3, int pin4, int pin5, int pin6)
		{
			lcd = arduino.createLCD(new int[]{pin1, pin2, pin3, pin4, pin5, pin6});
			arduino.attachEarlyBound(lcd);
			arduino.RegisterRPCLib(this);
		}
		/// <summary>
		/// The width and row count are ignored; only the printer is started.
		/// </summary>
		public virtual void begin(int len, int row)
		{
			lcd.start();
		}
		
		public virtual void  clear()
		{
			lcd.writeCommand(LCDPrinter.COMMAND_CLEAR_DISPLAY);
		}
		
		public virtual void  home()
		{
			lcd.writeCommand(LCDPrinter.COMMAND_RETURN_HOME);
		}

        /// <summary>
        /// Address is base + 64 per row + column, so row 1, column 3 sends COMMAND_DDRAM_ADDRESS +
        /// 67, narrowed to sbyte.
        /// </summary>
        public virtual void  setCursor(int col, int row)
        {
            lcd.writeCommand((sbyte)(LCDPrinter.COMMAND_DDRAM_ADDRESS + (64 * row) + col));
        }

        public virtual void  write(int c)
		{
			lcd.write((sbyte) c);
		}

        /// <summary>
        /// Bytes go out one at a time, each reinterpreted as sbyte, so values above 127 travel as
        /// negatives with the same bit pattern.
        /// </summary>
        public override void  write(byte[] buf, int offset, int len)
        {
            for (int i = 0; i < len; i++)
			{
				lcd.write((sbyte) buf[offset + i]);
			}
		}
		
		/// <summary>
		/// Entry mode is the sum of the shift flag and the direction value, so both are stored to
		/// allow setting either alone.
		/// </summary>
		private void  writeEntryModeOptions()
		{
			lcd.writeCommand((sbyte) (LCDPrinter.COMMAND_ENTRY_MODE + ptyShiftDisplay + ptyIncDec));
		}


        /// <summary>
        /// Sum of the on/off, cursor and blink flags; each setter below updates one field and
        /// resends all three.
        /// </summary>
        private void  writeDisplayOptions()
		{
			lcd.writeCommand((sbyte) (LCDPrinter.COMMAND_DISPLAY + ptyDisplayOn + ptyCursor + ptyBlink));
		}
		
		public virtual void  cursor()
		{
			ptyCursor = LCDPrinter.DISPLAY_CURSOR_ON;
			writeDisplayOptions();
		}
		
		public virtual void  noCursor()
		{
			ptyCursor = 0;
			writeDisplayOptions();
		}
		
		public virtual void  blink()
		{
			ptyBlink = LCDPrinter.DISPLAY_BLINK_ON;
			writeDisplayOptions();
		}
		
		public virtual void  noBlink()
		{
			ptyBlink = 0;
			writeDisplayOptions();
		}
		
		public virtual void  display()
		{
			ptyDisplayOn = LCDPrinter.DISPLAY_ON;
			writeDisplayOptions();
		}
		
		public virtual void  noDisplay()
		{
			ptyDisplayOn = 0;
			writeDisplayOptions();
		}

        /// <summary>
        /// Sends the raw scroll command, then repeats the current display options.
        /// </summary>
        public virtual void  scrollDisplayLeft()
		{
			lcd.writeCommand(0x18);
			writeDisplayOptions();
		}
		
		public virtual void  scrollDisplayRight()
		{
			lcd.writeCommand(0x1C);
			writeDisplayOptions();
		}
		
		/// <summary>
		/// autoscroll and noAutoscroll also reset direction to 2, so an earlier rightToLeft is
		/// undone.
		/// </summary>
		public virtual void  autoscroll()
		{
			ptyIncDec = 2;
			ptyShiftDisplay = LCDPrinter.ENTRY_MODE_SHIFT_DISPLAY_ON;
			writeEntryModeOptions();
		}
		
		public virtual void  noAutoscroll()
		{
			ptyIncDec = 2;
			ptyShiftDisplay = LCDPrinter.ENTRY_MODE_SHIFT_DISPLAY_OFF;
			writeEntryModeOptions();
		}

        public virtual void  leftToRight()
		{
			ptyIncDec = 2;
            writeEntryModeOptions();
		}
		
		public virtual void  rightToLeft()
		{
			ptyIncDec = 0;
			writeEntryModeOptions();
		}
		
		/// <summary>
		/// Both createChar overloads do nothing; custom glyphs are not stored.
		/// </summary>
		public virtual void  createChar()
		{
		}

        public virtual void  createChar(int c, byte[] bmp)
        {
        }
	}
	#endregion

    #region class Paint
    /// <summary>
    /// Plain holder for a flag byte and red, green and blue components.
    /// </summary>
    [ComVisible(true)]public class Paint
	{
		public sbyte flags;
		public sbyte r;
		public sbyte g;
		public sbyte b;
		public Paint()
		{
		}
	}
	#endregion
	#region class SD
	/// <summary>
	/// Maps card paths onto host paths by prefixing root through plain string concatenation, so
	/// root must end with its own separator: root "/card/" and "log.txt" give "/card/log.txt". Both
	/// begin overloads report success unconditionally.
	/// </summary>
	[ComVisible(true)]public class SD
	{
		internal string root;
		
		public SD()
		{
		}
		
		public SD(string root)
		{
			this.root = root;
		}
		public virtual bool begin()
		{
			return true;
		}
		
		public virtual bool begin(int pin)
		{
			return true;
		}
		
		/// <summary>
		/// Looks at files only; a directory with that name gives false.
		/// </summary>
		public virtual bool exists(string filename)
		{
			return System.IO.File.Exists(root + filename);
		}
		
		/// <summary>
		/// Because exists checks only files, an existing directory still reaches CreateDirectory,
		/// which leaves it in place; any exception gives false.
		/// </summary>
		public virtual bool mkdir(string dir)
		{
			try
			{
				if (!exists(dir))
				{
					System.IO.Directory.CreateDirectory(root + dir);
				}
				return true;
			}
			catch (System.Exception e)
			{
				return false;
			}
		}
		
		/// <summary>
		/// Deletes a directory with all its contents, or else a file. It returns true even when
		/// neither existed and false only when deletion throws.
		/// </summary>
		public virtual bool remove(string dir)
		{
			try
			{
				if (System.IO.Directory.Exists(root + dir))
				{
					System.IO.Directory.Delete(root + dir, true);
				}
				else if (System.IO.File.Exists(root + dir))
				{
					System.IO.File.Delete(root + dir);
				}
				return true;
			}
			catch (System.Exception e)
			{
				return false;
			}
		}
		
		public virtual File open(string filename)
		{
			return open(filename, 1);
		}
		
		/// <summary>
		/// Mode 1 opens an existing file for reading and gives null if it is missing. Any other
		/// mode passes the path to SupportClass.GetFileStream for the output side. Any exception
		/// also gives null.
		/// </summary>
		public virtual File open(string filename, int mode)
		{
			try
			{
				if (mode == 1)
				{
					filename = root + filename;
					if (System.IO.File.Exists(filename))
					{
						return new File(new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read), null);
					}
				}
				else
				{
					return new File(null, SupportClass.GetFileStream(root + filename, true));
				}
			}
			catch (System.Exception e)
			{
			}

			return null;
		}
	}
	#endregion


	#region class Serial
	[ComVisible(true)]
	public partial class Serial : Stream, IopenBELNONORExec
	{
        private com.lornedex.apt.SerialPort serialPort;

        protected PeripheralFactory factory;

        public System.IO.Stream outStream;

        public System.IO.Stream inStream;

	    /// <summary>
	    /// Console-side partner: it receives echoed output, and this object registers with it for
	    /// standard input on construction.
	    /// </summary>
	    private IopenBELNONORExec listener;
        
        protected com.lornedex.apt.Time theTime;
        
        protected com.solvaria.sim.components.peripherals.UART uart;
        
        protected IOpenBELNONORVoltage vTX;
        
        protected IOpenBELNONORVoltage vRX;
        
        protected IopenBELNONORInterface parent;

        /// <summary>
        /// Used as a bit position in the port code built in begin.
        /// </summary>
        private int _portId;
		
		
		
		/// <summary>
		/// An instance built this way has no factory, so begin does nothing and both streams stay
		/// null.
		/// </summary>
		public Serial() : base(null) {}

        public void writeSystemOut(System.String out_Renamed)
        {
            throw new System.NotImplementedException();
        }

        public void writeSystemOut(int out_Renamed)
        {
            throw new System.NotImplementedException();
        }

        public void writeWebResponse(String out_Renamed)
        {
            throw new System.NotImplementedException();
        }

        public void playTone(int frequency)
        {
            throw new System.NotImplementedException();
        }

        public void writeStdOut(String dataToSend)
        {
            throw new System.NotImplementedException();
        }

        public void addStdInListener(IopenBELNONORExec listener)
        {
            throw new System.NotImplementedException();
        }

        public void addStdOutListener(IopenBELNONORExec listener)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveStdOutListener(IopenBELNONORExec listener)
        {
            throw new System.NotImplementedException();
        }
			
		/// <summary>
		/// Registering with the listener here means console input arrives through writeStdIn from
		/// this point on.
		/// </summary>
		public Serial(ISleepController sleeper, IopenBELNONORExec listener, PeripheralFactory factory, com.lornedex.apt.Time theTime, int port)
			: base(sleeper)
		{

			this.listener = listener;
			this.factory = factory;
			this.theTime = theTime;
			
			this._portId = port;
			if (this.listener != null)
			{
                this.listener.addStdInListener(this);
			}
			
		}

        public com.lornedex.apt.SerialPort SerialPort
		{
			get
			{
				return this.serialPort;
			}
		}
		public virtual void  begin(int baud)
		{
			begin((long) baud);
		}
		
		/// <summary>
		/// Each call restarts the port, stopping any existing one first. With both voltage lines
		/// set, the lines are wrapped in a UART at the requested rate; otherwise a numeric code is
		/// built from the port id and a baud value.
		/// </summary>
		public virtual void  begin(long baud)
		{
            if (factory == null)
            {
                //do nothing
            }
            else
            { 
				if (serialPort != null)
					end();
				
				
				if (vTX != null && vRX != null)
				{
					serialPort = factory.createSerialPort(new com.solvaria.sim.components.uVM.UART(vTX, vRX, System.Convert.ToInt32(baud)), System.Convert.ToInt32(baud));
				}
				else
				{
					// Listed rates map to doubling values and any other rate passes through
					// unchanged. Example: port 1 at 9600 gives (1 << 1) + 4096 + 64 = 4162.
					switch ((long) baud)
					{
						
						case 2400: 
							baud = 16;
							break;
						
						case 4800: 
							baud = 32;
							break;
						
						case 9600: 
							baud = 64;
							break;
						
						case 19200: 
							baud = 128;
							break;
						
						case 28800: 
							baud = 256;
							break;
						
						case 33600: 
							baud = 512;
							break;
						
						case 57600: 
							baud = 1024;
							break;
						
						case 115200: 
							baud = 2048;
							break;
						
						default: 
							break;
						
					}

                    serialPort = factory.createSerialPort(null, 0, (1 << _portId) + 4096 + System.Convert.ToInt32(baud));
				}


                // Buffer sizes are set before start so the running port uses them.
                serialPort.InputBufferSize = 2000;
                serialPort.OutputBufferSize = 2000;

                
                // Start failures are swallowed; the streams are still taken from the port, and the
                // input stream is handed to the base class through begin(inStream).
                try
				{
					serialPort.start();
				}
				catch (System.Exception e)
				{
				}
				outStream = serialPort.OutputStream;
				inStream = serialPort.InputStream;
				
				begin(inStream);
			}
		}

        /// <summary>
        /// Polls every 10 ms and returns as soon as the output stream reports zero length; only
        /// when the timeout runs out is Flush called. A timeout of 0 or less skips the loop and
        /// flushes at once.
        /// </summary>
        public override void  flush(int timeoutMillis)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < timeoutMillis)
			{
				if (outStream.Length == 0)
					return;
				SleepControl.Sleep(10);
			}
			outStream.Flush();
		}
		
		public virtual void  end()
		{
			if (serialPort != null)
			{
				serialPort.stop();
			}
		}
		
			
		/// <summary>
		/// Unread bytes are length minus position; -1 means there is no input stream yet or the
		/// stream threw while reporting them.
		/// </summary>
		public override int available()
		{
            if (inStream == null)
            {
                return -1; 
            }

            try
            {
				long available = inStream.Length - inStream.Position;
				return (int) available;
			}
			catch (System.Exception e)
			{
				return - 1;
			}
		}
		
		
		/// <summary>
		/// Each write charges 0.005 of simulated time, echoes the bytes as UTF-8 text to the
		/// listener, then writes and flushes them to the port. Send failures are swallowed so the
		/// caller keeps running.
		/// </summary>
		public override void  write(byte[] data, int offset, int len)
		{
			if (this.theTime != null)
			{
				theTime.consumeTime(0.005);
			}
			if (this.listener != null)
			{
				// This echoes to the listener's console view before sending to the port. The text
				// is decoded as UTF-8 starting at offset.
				string out_Renamed = new string(System.Text.UTF8Encoding.UTF8.GetChars(data, offset, len));
				listener.writeSystemOut(out_Renamed);
			}
			try
			{
				if (outStream != null)
				{
					outStream.Write(data, offset, len);
					outStream.Flush();
				}
			}
			catch (System.Exception e)
			{
			}
		}
		
		public void clear()
        { }

        /// <summary>
        /// Console input goes straight into the input stream, where available counts it. Before
        /// begin, inStream is null; the exception this raises is swallowed and the text is dropped.
        /// </summary>
        public void  writeStdIn(string dataToRecieve)
		{
			try
			{
				
				byte[] databytes = GetBytes(dataToRecieve);
				
				inStream.Write(databytes, 0, databytes.Length);
			}
			catch (System.Exception e)
			{
			}
		}
		
		/// <summary>
		/// Keeps only the low 8 bits of each UTF-16 unit: 'A' gives 0x41 and U+00E9 gives 0xE9, but
		/// U+0101 gives 0x01.
		/// </summary>
		private static byte[] GetBytes(string str)
		{
			int len = str.Length;
			byte[] bytes = new byte[len];
			for (int i = 0; i < len; i++)
			{
				bytes[i] = (byte) str[i];
			}
			return bytes;
		}
	}
	#endregion
	#region class EthernetServer
	/// <summary>
	/// Holds up to four connected clients in a ring shared by the accept thread and the sketch.
	/// Writes go to every client present, and available hands out clients with pending data in
	/// round-robin order.
	/// </summary>
	[ComVisible(true)]public class EthernetServer:PrintFormatter
	{
		internal EthernetClient[] queue;
		internal int port;
		internal ServerService service;

		/// <summary>
		/// Next ring slot for available and the start slot for the accept thread; masking with 3
		/// keeps it in 0..3.
		/// </summary>
		internal int pos = 0;
		
		public EthernetServer()
		{
		}
		
		/// <summary>
		/// Registers with the board; listening only starts in begin.
		/// </summary>
		public EthernetServer(Arduino arduino, int port)
		{
			this.port = port;
			queue = new EthernetClient[4];
			arduino.registerServer(this);
		}
		
		public EthernetServer(int port)
		{
		}
		
		/// <summary>
		/// Empties the slot so the accept thread can reuse it; index must be 0..3.
		/// </summary>
		public virtual void  closeClient(int index)
		{
			queue[index]=null;
		}

        public override void  write(byte[] buf, int offset, int len)
        {
            for (int i = 0; i < 4; i++)
			{
				EthernetClient c = queue[i];
				if (c != null)
				{
					c.write(buf, offset, len);
				}
			}
		}
		
		public virtual void  write(int writeMe)
		{
			for (int i = 0; i < 4; i++)
			{
				EthernetClient c = queue[i];
				if (c != null)
				{
					c.write(writeMe);
				}
			}
		}
		
		public virtual void  write(char writeMe)
		{
			write((int)writeMe);
		}
		
		public virtual void  write(sbyte writeMe)
		{
			write((int)writeMe);
		}
		
		/// <summary>
		/// Drops all current client references and replaces any running service with a new one on
		/// the same port.
		/// </summary>
		public virtual void  begin()
		{
			queue = new EthernetClient[4];
			if (service != null)
			{
				service.quit();
			}
			service = new ServerService(this, this, port);
			service.Start();
		}
		
		/// <summary>
		/// Checks at most four slots starting at pos, and advances pos past every slot it checks,
		/// so the next call starts after the last one looked at. With pos 3, slots 3, 0, 1 and 2
		/// are tried in that order.
		/// </summary>
		public virtual EthernetClient available()
		{
			for(int i=0 ; i<4 ; i++)
			{
				EthernetClient c = queue[pos];
				pos = (pos+1) & 3;
				if(c!=null)
				{
					if(c.available() > 0)
						return c;
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// Stops every client, then the accept thread; the slots keep their references.
		/// </summary>
		public virtual void quit()
		{
			if (queue != null)
			{
				for (int i = 0; i < 4; i++)
				{
					EthernetClient client = queue[i];
					if (client != null)
					{
						client.stop();
					}
				}
			}
			if (service != null)
			{
				service.quit();
			}
		}

        #region class ServerService
		/// <summary>
		/// Accept loop run on its own thread.
		/// </summary>
		internal class ServerService : SupportClass.ThreadClass
		{
			private void  InitBlock(EthernetServer enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private EthernetServer enclosingInstance;
			public EthernetServer Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			internal bool running;
			internal System.Net.Sockets.TcpListener serverSock;
			internal EthernetServer server;
			internal int port;
			
			/// <summary>
			/// begin passes the same server twice: enclosingInstance supplies queue and pos, and
			/// server is handed to each new client.
			/// </summary>
			public ServerService(EthernetServer enclosingInstance, EthernetServer server, int port)
			{
				InitBlock(enclosingInstance);
				this.server = server;
				this.port = port;
			}
			
			public override void  Run()
			{
				try
				{
					// Binds to the loopback address, so only processes on the same machine can
					// connect.
					System.Net.Sockets.TcpListener serverSock = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
					serverSock.Start();
					this.serverSock = serverSock;
					running = true;
					while (running==true)
					{
						System.Net.Sockets.TcpClient clientSock = serverSock.AcceptTcpClient();
						int pos = Enclosing_Instance.pos;
						// Puts the client in the first empty slot, starting at the server's
						// current pos and wrapping with & 3.
						for (int i = 0; i < 4; i++)
						{
							if (Enclosing_Instance.queue[pos] == null)
							{
								Enclosing_Instance.queue[pos] = new EthernetClient(server, clientSock, pos);
								break;
							}
							pos = (pos + 1) & 3;
						}
					}
				}
				catch (System.Exception e)
				{
				}
				System.Console.Out.WriteLine("Exiting Server");
			}
			
			/// <summary>
			/// Stopping the listener makes the blocked AcceptTcpClient throw, which ends Run
			/// through its catch; running is cleared afterwards.
			/// </summary>
			public virtual void  quit()
			{
				try
				{
					serverSock.Stop();
				}
				catch (System.Exception e)
				{
				}
				running = false;
			}
		}
		#endregion
	}
	#endregion
	#region class Servo
	/// <summary>
	/// Forwards power and position commands to a MultiServoController, which has to be supplied
	/// through registerController before attach, detach or write. The pin passed to attach becomes
	/// the controller channel.
	/// </summary>
	[ComVisible(true)]public class Servo
    {
        public Servo()
        {
        }
        public Servo(Arduino arduino)
        {
            arduino.attachEarlyBound(this);
        }
        public virtual void registerController(MultiServoController controller)
        {
            this.controller=controller;
        }
        public virtual void attach(int pin)
        {
            attach(pin, 1000, 2000);
        }
        /// <summary>
        /// Reversed limits are swapped, so attach(p, 2000, 1000) stores 1000 and 2000. A failure to
        /// power the channel is only logged, and the range profile is still sent.
        /// </summary>
        public virtual void attach(int pin, int min, int max)
        {
            if (min > max)
            {
                int tmp=max;
                max=min; min=tmp;
            }
            attached_Renamed_Field=true;
            this.min=min; this.max=max;
            channel=pin;
			bool error = false;
			try
			{
				controller.PowerOn=channel;
			} catch (Exception e)
			{
				error= true;
			}
			if (error)
			{
				Debug.WriteLine("couldnt attach servo check compatibility string has no error code..");
			}
            controller.setPowerProfile("range min="+Convert.ToString(min)+",max="+Convert.ToString(max)+",", pin);
        }
        public virtual bool attached()
        {
            return attached_Renamed_Field;
        }
        public virtual void detach()
        {
            attached_Renamed_Field=false;
            controller.PowerOff=channel;
        }
        public virtual void write(int position)
        {
            this.position=position;
            controller.setPosition(position, channel);
        }
        /// <summary>
        /// Gives back the last value written, not a measured angle.
        /// </summary>
        public virtual int read()
        {
            return position;
        }
        /// <summary>
        /// Maps the pulse width linearly onto 0..180 with integer division. With the default limits
        /// 1000..2000, 1500 gives 180*500/1000 = 90 and 1999 gives 179; widths outside the limits
        /// give angles outside 0..180.
        /// </summary>
        public virtual void writeMicroseconds(int microseconds)
        {
          int pos =  ((180*(microseconds - min))/(max - min));
          write(pos); // convert to degrees
        }
        private MultiServoController controller;
        private int channel;
        private bool attached_Renamed_Field;
        private int position;
        private int min;
        private int max;
    }
    #endregion
    #region class SPI
    /// <summary>
    /// The configuration calls do nothing; only transfer has an effect.
    /// </summary>
    [ComVisible(true)]public class SPI
	{
		
		private lornedex.compatibility.arduino.Arduino parent;
		
		private com.solvaria.interfaces.IOpenBELNONORVoltage pin;
		
		public SPI(lornedex.compatibility.arduino.Arduino arduino, com.solvaria.interfaces.IOpenBELNONORVoltage pin)
		{
			this.parent = arduino;
			this.pin = pin;
		}
        public SPI( ) // added for completeness
        {
        }

        public void begin()
        {
        }
        
        public void end()
        {
        }
        
        public void setBitOrder(int bitOrder)
        {
        }

        public void setBitOrder(byte bitOrder)
        {
        }

        public void setClockDivider(int rate)
        {
        }

        public void setClockDivider(byte rate)
        {
        }

        public int transfer(byte b)
        {
            return transfer((int) b);
        }

        /// <summary>
        /// Sends the low byte of b to every sink on the pin that implements IDataListener, in sink
        /// order. No reply is read, so the result is always -1.
        /// </summary>
        public int transfer(int b)
        {
            if (pin != null)
            {
                for (int i = 0; i < pin.SinkCount; i++)
                {
                    IopenBELNONORInterface sink = pin.getVoltageSink(i);
                    if (sink != null)
                    {
                        if (sink is com.solvaria.interfaces.IDataListener)
                        {
                            ((com.solvaria.interfaces.IDataListener) sink).dataArrived((byte) b, null);
                        }
                    }
                }
            }
            return -1;
        }
    }
    #endregion
    #region class Stepper
    /// <summary>
    /// Drives four pins through an IPortIO using a four-entry phase table and paces the steps with
    /// a Time object. registerPeripheralFactory supplies both, and this must happen before step.
    /// </summary>
    [ComVisible(true)]public class Stepper
    {
        public Stepper()
        {
            //No support for constructor with no arguments
        }


        public Stepper(int steps, int pin1, int pin2, int pin3, int pin4)
        {
        }

        /// <summary>
        /// Records steps per revolution and the four pins in coil order.
        /// </summary>
        public Stepper(Arduino arduino, int steps, int pin1, int pin2, int pin3, int pin4)
        {
            arduino.attachEarlyBound(this);

            this.steps=steps;
            pins=new int[] {pin1, pin2, pin3, pin4};
        }

        public virtual void registerPeripheralFactory(com.lornedex.apt.Time time, IPortIO port)
        {
            theTime=time;
            thePortIO=port;
        }

        public virtual void setSpeed(int speed)
        {
            this.speed=speed;
        }

        public virtual void setSpeed(long position)
        {
            this.speed=(int)position;
        }

        /// <summary>
        /// Moves Math.Abs(steps) steps, forward when steps is positive. Output setup runs once; if
        /// it throws, the flag stays false and setup is tried again on the next call.
        /// </summary>
        public virtual void step(int steps)
        {
            // one-time initialisation
			try
			{
				if (!initialisedOutput)
				{
					for (int i = 0; i < 4; i++)
					{
                        thePortIO.setPinAsOutput(pins[i], Arduino.LOW);
					}
					initialisedOutput=true;
				}
			}
			catch(System.Exception e){}
            if (steps == 0)
            {
                // no steps required
                return;
            }
			try
			{
				// calculate total time to do required number of steps and delay accordingly
				bool forward = steps > 0;
				steps=Math.Abs(steps);
				// Speed is taken as revolutions per minute: speed 60 with 200 steps per revolution
				// gives 200 steps per second and stepTime 1000000/200 = 5000. A product below 60
				// gives 0 steps per second, the division throws, and the catch below leaves the
				// motor unmoved.
				int stepsPerSec=(speed*this.steps)/60;
				long stepTime=1000000/stepsPerSec;
	
				// NOTE: theTime.markTime() and theTime.waitForTimeOut() do not take the
				// time to prepare the individual steps into consideration, hence the 
				// speed calculated and the speed obtained at run-time will differ slightly
				// this should not be a problem as the system is open-loop
                theTime.markTime();
	
				for (int i = 0; i < steps; i++)
				{
					// do one step
					int currentState=phase[position & 3];
					for (int pin = 0 ; pin < 4 ; ++pin)
					{
						// The phase's low bit goes to the first pin, so phase 5 (binary 0101)
						// drives pins 0 and 2 high and pins 1 and 3 low. Each pin number is split
						// into a bit (the low 3 bits) and a port (the rest), so pin 13 becomes bit
						// 5 on port 1.
						thePortIO.setOutputPin((currentState & 1) == 1, pins[pin] & 7, pins[pin] >> 3);
						currentState=currentState>>1;
					}
					theTime.waitForTimeOut(stepTime);
					if (forward)
					{
						position++;
					}
					else
					{
						position--;
					}
				}
			}
			catch(System.Exception e){}
        }


        private const int PORT_SHIFT=3;
        private const int PIN_MASK=(1 << PORT_SHIFT) - 1;
        private int position;
        private int speed;
        private int[] pins;
        private int steps;
        /// <summary>
        /// Neighbouring entries, including 6 back to 5, differ in exactly two pins, and two pins
        /// are high in every phase.
        /// </summary>
        private int[] phase=new int[] {5, 9, 10, 6};
        internal com.lornedex.apt.Time theTime;
        internal IPortIO thePortIO;
        internal bool initialisedOutput;
    }
    #endregion
    #region class StringUtils
    [ComVisible(true)]public class StringUtils
	{
		/// <summary>
		/// Fills exactly len slots, copying str and padding the rest with spaces: "ab" with len 4
		/// gives 'a', 'b', ' ', ' '. A null str leaves chars untouched, and chars must hold at
		/// least len elements.
		/// </summary>
		public static void  toCharArray(string str, char[] chars, int len)
		{
			if (str != null)
			{
				for (int i = 0; i < len; i++)
				{
					if (i < str.Length)
					{
						chars[i] = str[i];
					}
					else
					{
						chars[i] = ' ';
					}
				}
			}
		}
		
		/// <summary>
		/// Each char is narrowed to sbyte, keeping its low 8 bits: 'A' gives 65 and U+00E9 gives
		/// -23.
		/// </summary>
		public static sbyte[] castChars(char[] str)
		{
			int len = str.Length;
			sbyte[] data = new sbyte[len];
			for (int i = 0; i < len; i++)
			{
				data[i] = (sbyte) str[i];
			}
			return data;
		}
		
		public static sbyte[] getBytes(string str)
		{
			int len = str.Length;
			sbyte[] data = new sbyte[len];
			for (int i = 0; i < len; i++)
			{
				data[i] = (sbyte) str[i];
			}
			return data;
		}
		
		/// <summary>
		/// The array is one element longer than the string, so after the copied characters the last
		/// element stays '\0'.
		/// </summary>
		public static char[] getChars(string str)
		{
			int len = str.Length;
			char[] data = new char[len + 1];
			for (int i = 0; i < len; i++)
			{
				data[i] = str[i];
			}
			return data;
		}
		
		/// <summary>
		/// Does nothing.
		/// </summary>
		public static void  reserve(string str, int len){}
		
		public static string setCharAt(string str, int index, int newVal)
		{
			return setCharAt(str, index, (sbyte) newVal);
		}
		
		public static string setCharAt(string str, int index, char newVal)
		{
			return setCharAt(str, index, (sbyte) newVal);
		}

        /// <summary>
        /// Int32.Parse throws on empty, non-numeric or out-of-range text.
        /// </summary>
        public static int toInt(string str)
        {
            return System.Int32.Parse(str);
        }
		
		/// <summary>
		/// Converts through the SupportClass byte helpers, replaces one position and converts back.
		/// Any failure, such as an index past the end, returns the original string.
		/// </summary>
		public static string setCharAt(string str, int index, sbyte newVal)
		{

			try
			{
				sbyte[] chars = SupportClass.ToSByteArray(SupportClass.ToByteArray( str ));
				chars[index] = newVal;
                return new string(SupportClass.ToCharArray(SupportClass.ToByteArray(chars)));
			}
			catch (System.Exception e)
			{
				return str;
			}
		}

	}
	#endregion
	#region class Style
	
	/// <summary>
	/// The static constructor creates three shared instances once, with style 0, 1 and 2; the
	/// public constructor accepts any other value as well.
	/// </summary>
	[ComVisible(true)]public class Style
	{
		internal int style;
		[SuppressMessage("Microsoft.Design", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
		static Style()
		{
            STYLE_FILL = new Style(0);
            STYLE_STROKE = new Style(1);
            STYLE_FILL_AND_STROKE = new Style(2);
		}
        public Style(int s)
        {
            this.style = s;
        }
        #region fields
        public static Style STYLE_FILL;
		public static Style STYLE_STROKE;
		public static Style STYLE_FILL_AND_STROKE;
        #endregion
    }
    #endregion
    #region class ubyte
    [ComVisible(true)]public class ubyte
	{
		
	}
	#endregion
	#region class BELNONOR00001
	/// <summary>
	/// Drives four LEDs on separate pins; the bit constants select which LED each bit of the Leds
	/// value controls.
	/// </summary>
	[ComVisible(true)]public class BELNONOR00001
	{
		public const int RED_BIT = 0x001;
		public const int GREEN_BIT = 0x002;
		public const int YELLOW_BIT = 0x004;
		public const int BLUE_BIT = 0x008;
		
		internal Arduino arduino;
		
		internal sbyte _pinRed;
		
		internal sbyte _pinGreen;
		
		internal sbyte _pinBlue;
		
		internal sbyte _pinYellow;
		
		public BELNONOR00001(Arduino arduino, int red, int green, int yellow, int blue)
		{
			this.arduino = arduino;
			this._pinRed = (sbyte) red;
			this._pinGreen = (sbyte) green;
			this._pinBlue = (sbyte) blue;
			this._pinYellow = (sbyte) yellow;
		}
		
		/// <summary>
		/// All four pins get mode 0.
		/// </summary>
		public virtual void  init()
		{
            arduino.pinMode(_pinRed, 0);
            arduino.pinMode(_pinGreen, 0);
            arduino.pinMode(_pinBlue, 0);
            arduino.pinMode(_pinYellow, 0);
		}
		
		/// <summary>
		/// Each pin receives its masked bit value rather than 0 or 1: value 10 (binary 1010) writes
		/// 8 to blue, 2 to green and 0 to yellow and red.
		/// </summary>
		public virtual int Leds
		{
			set
			{
                arduino.digitalWrite(_pinBlue, value & BLUE_BIT);
                arduino.digitalWrite(_pinGreen, value & GREEN_BIT);
                arduino.digitalWrite(_pinYellow, value & YELLOW_BIT);
                arduino.digitalWrite(_pinRed, value & RED_BIT);
			}
			
		}
		
		public virtual void  redOn()
		{
			arduino.digitalWrite(_pinRed, 1);
		}
		
		public virtual void redOff()
		{
            arduino.digitalWrite(_pinRed, 0);
		}
		
		public virtual void  greenOn()
		{
            arduino.digitalWrite(_pinGreen, 1);
		}
		
		public virtual void greenOff()
		{
            arduino.digitalWrite(_pinGreen, 0);
		}
		
		public virtual void yellowOn()
		{
            arduino.digitalWrite(_pinYellow, 1);
		}
		
		public virtual void yellowOff()
		{
            arduino.digitalWrite(_pinYellow, 0);
		}
		
		public virtual void blueOn()
		{
            arduino.digitalWrite(_pinBlue, 1);
		}
		
		public virtual void blueOff()
		{
            arduino.digitalWrite(_pinBlue, 0);
		}
	}
	#endregion
	#region class BELNONOR00003
	[ComVisible(true)]public class BELNONOR00003
	{
		internal Arduino arduino;
		
		internal sbyte _pin;
		
		public BELNONOR00003(Arduino arduino, int pin)
		{
			this.arduino = arduino;
			this._pin = (sbyte) pin;
		}
		
		/// <summary>
		/// The single pin gets mode 1.
		/// </summary>
		public virtual void  init()
		{
            arduino.pinMode(_pin, 1);
		}
		
		/// <summary>
		/// True while the pin reads LOW.
		/// </summary>
		public virtual bool On
		{
			get
			{
				return arduino.digitalRead(_pin) == Arduino.LOW;
			}
			
		}
	}
	#endregion
}
