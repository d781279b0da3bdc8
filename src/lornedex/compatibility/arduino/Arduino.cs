/*
 * Provides an Arduino-style runtime on top of the BelnonorDUO board. Sketch subclasses override
 * the setup and loop hooks, and Run calls them in a fixed order until the runtime stops, then
 * shuts peripherals and servers down through quit. Peripherals created before a peripheral factory
 * exists are queued in earlyBound and wired up once setPeripheralFactory runs. Port registers such
 * as PORTB and DDRD are emulated by mapping each register bit to a simulated pin number. A
 * PLC-style rung API passes one accumulator, scanValue, between calls and keeps timer states in a
 * dictionary, alongside Arduino-compatible constants and math, bit, character and string helpers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.lornedex.driver.display.lcd;
using com.solvaria.interfaces;
using solvaria.alriTor.boards;
using com.solvaria.sim.components.peripherals;
using com.solvaria.sim.components.shields;
using com.lornedex.apt;

namespace lornedex.compatibility.arduino {
   [ComVisible(true)]
   public class Arduino:BelnonorDUO {
      /// <summary>
      /// Pixel colour-order and datastream-speed flags, combined by callers and separated again
      /// with the two mask constants.
      /// </summary>
      public const int  NEO_RGB   =   0;		///< Transmit as R,G,B
      public const int  NEO_GRB   =   1;		///< Transmit as G,R,B
      public const int  NEO_BRG   =   4;		///< Transmit as B,R,G
		
      public const int  NEO_COLMASK = 1;		///< Color bitmask
      public const int  NEO_KHZ800 = 2;		///< 800 KHz datastream
      public const int  NEO_SPDMASK = 2;		///< Datastream speed bitmask

      /// <summary>
      /// Divider selectors for the SPI clock; the numeric codes do not follow the divider order, so
      /// use the names rather than comparing values.
      /// </summary>
      public const int  SPI_CLOCK_DIV4 = 0x00;
      public const int  SPI_CLOCK_DIV16 = 0x01;
      public const int  SPI_CLOCK_DIV64 = 0x02;
      public const int  SPI_CLOCK_DIV128 = 0x03;
      public const int  SPI_CLOCK_DIV2 = 0x04;
      public const int  SPI_CLOCK_DIV8 = 0x05;
      public const int  SPI_CLOCK_DIV32 = 0x06;	
      /// <summary>Digital pins by their board names (setupPLC).</summary>
      public const int  D3 = 3;
      public const int  D4 = 4;
      public const int  D5 = 5;
      public const int  D6 = 6;
      public const int  D7 = 7;
      public const int  D8 = 8;
      public const int  D9 = 9;
      public const int  D10 = 10;
      public const int  D11 = 11;
      public const int  D12 = 12;
		
      /// <summary>
      /// Register and memory offsets in the display coprocessor's address space, exposed so
      /// sketches can use them by name.
      /// </summary>
      public const int            RAM_PIC    = 0x0000; //   [32kb text / picture memory]
      public const int            RAM_CHR    = 0x1000; //   [32kb character memory]
      public const int            RAM_PAL    = 0x2000; //   [16k palette ram]
      public const int            IDENT      = 0x2800; //   Identifier ('V3' in ascii)
      public const int            REV        = 0x2801; //   Revision number
      public const int            FRAME      = 0x2802; //   Frame counter
      public const int            VBLANK     = 0x2803; //   VBLANK line
      public const int            SCROLL_X   = 0x2804; //   BG horizontal scroll (auto invert))
      public const int            SCROLL_Y   = 0x2806; //   BG vertical scroll (auto invert)
      public const int            JK_MODE    = 0x2808; //   Set RIOT mode for IO ports
      public const int            J1_RESET   = 0x2809; //   J1 CPU Control
      public const int            SPR_DISABLE= 0x280A; //   Disable sprites
      public const int            SPR_PAGE   = 0x280B; //   Sprite page on 32
      public const int            IOMODE     = 0x280C; //   Device IO mode
      public const int            BG_COLOR   = 0x280E; //   BG color update initial render by hand
      public const int            SAMPLE_L   = 0x2810; //   Left audio channel
      public const int            SAMPLE_R   = 0x2812; //   Right audio channel
      public const int            MODULATOR  = 0x2814; //   AM modulation / polyphony
      public const int            SCREENSHOT_Y= 0x281E;//   Screenshot scanline
      public const int            PALETTE16A = 0x2840; //   Palette
      public const int            PALETTE16B = 0x2860; //   Palette
      public const int            PALETTE4A  = 0x2880; //   Sprite palette column 1
      public const int            PALETTE4B  = 0x2888; //   Sprite palette column 2
      public const int            COMM       = 0x2890; //   J1 komm registers
      public const int            COLLISION  = 0x2900; //   Sprite collision map (read clears)
      public const int            VOICES     = 0x2A00; //   128 byte voice memory
      public const int            J1_CODE    = 0x2B00; //   J1 Program data
      public const int            SCREENSHOT = 0x2C00; //   Screenshot memory (read only)
      public const int            RAM_SPR    = 0x3000; // Sprite control memory
      public const int            RAM_SPRPAL = 0x3800; // Sprite palette memory
      public const int            RAM_SPRIMG = 0x4000; // Sprite image memory

      /// <summary>
      /// Interrupt 0 and interrupt 1 are fixed to digital pins 2 and 3; setPeripheralFactory looks
      /// up their voltage objects and attachInterrupt switches them to input.
      /// </summary>
      private const int            INTERRUPT0_PIN = 2;
      private const int            INTERRUPT1_PIN = 3;

      public const int FILE_READ = 1;
      public const int FILE_WRITE = 2;		
		
      private int adcChannels;
      /// <summary>
      /// Analog pin names start at 100 so mapAnalogPins can tell them from digital pin numbers and
      /// translate them; A4 (104) becomes pin 18.
      /// </summary>
      public const int A0 = 100;
      public const int A1 = 101;
      public const int A2 = 102;
      public const int A3 = 103;
      public const int A4 = 104;
      public const int A5 = 105;
      public const int A6 = 106;
      public const int A7 = 107;
	
      public const int A8 = 108;
      public const int A9 = 109;
      public const int A10 = 110;
      public const int A11 = 111;
      public const int A12 = 112;
      public const int A13 = 113;
      public const int A14 = 114;
      public const int A15 = 115;

      public const int UDP_TX_PACKET_MAX_SIZE = 24;
		

      /// <summary>
      /// Keypad states as char codes; NO_KEY and KEY_IDLE share the value 0.
      /// </summary>
      public const char NO_KEY = '\0';
      public const char KEY_IDLE = '\0';
      public const char KEY_PRESSED = (char)1;
      public const char KEY_RELEASED = (char)2;
      public const char KEY_HOLD = (char)3;

      /// <summary>
      /// OUTPUT is 0 and INPUT is 1, the same values as LOW and HIGH, so a mode and a level cannot
      /// be told apart by value alone.
      /// </summary>
      public const int HIGH = 0x1;
      public const int LOW  = 0x0;
      public const int OUTPUT = 0x0;
      public const int ANALOG_OUTPUT = 0x400;
      public const int INPUT = 0x1;
      public const int INPUT_PULLUP = 0x1;
      public const int CHANGE = 2;
      public const int RISING = 3;
      public const int FALLING = 4;
      public const int BIN = 2;
      public const int OCT = 8;
      public const int DEC = 10;
      public const int HEX = 16;
      public const int LED_BUILTIN = 13;
		

      public ZalraTro ZalraTro;
      public NorroTo NorroTo;	
      public SD SD;
      EthernetServer server_;
      public EthernetUDP udpServer_;

      public Ethernet Ethernet = new Ethernet();
      public EEPROM EEPROM;
      public Wire Wire;
      public SPI SPI;
      private bool dirtyGraphics = false;

      internal LCDPrinter  lcd = null;
      internal InterruptListener interrupt0 = null;
      internal InterruptListener interrupt1 = null;
      internal IOpenBELNONORVoltage interrupt0Pin;
      internal IOpenBELNONORVoltage interrupt1Pin;
      private static List<Object> configHints;
      private String root;
      /// <summary>
      /// Accumulator shared by the PLC rung methods: an input method loads it, the logic methods
      /// combine it with more inputs, and the output and timer methods read or rewrite it.
      /// </summary>
      private int scanValue;
      /// <summary>
      /// Per-timer state for timerOn, timerOff and timerPulse, keyed by the timer-state number the
      /// sketch passes in, because the sketch's own long cannot be written back.
      /// </summary>
      private Dictionary<long, long> timerStarts = new Dictionary<long, long>();
      public int EOL_ = 0;
      public Arduino()
     : base() {
         configHints = new List<Object>();
      }

      /// <summary>
      /// Factory-style helpers let sketch code write Keypad(...) or LiquidCrystal(...) as in
      /// Arduino while the created object receives this runtime as its owner.
      /// </summary>
      public Keypad Keypad(sbyte[] rows,
         sbyte[] cols,
         int rowCount,
         int colCount) {
         return new Keypad(this,rows, cols, rowCount, colCount);
      }

      public Keypad Keypad(String mask, sbyte[] rows,
                              sbyte[] cols,
                              int rowCount,
                              int colCount) {
         return new Keypad(this,mask, rows, cols, rowCount, colCount);
      }

      public LiquidCrystal LiquidCrystal(int E,int RS,int D4,int D5,int D6,int D7) {
         return new LiquidCrystal(this,E,RS,D4,D5,D6,D7);
      }

      /**
      * override me with port specific mapping
      */
      public virtual int LookupPin(String RB) {
         // Returning -1 means the name is not recognised; subclasses map port-specific pin names
         // to numbers.
         return -1;
      }
      /// <summary>
      /// Copies the first len characters of s into c. An index beyond the string or the array
      /// throws, and the exception is swallowed, so the copy stops there and the partly filled
      /// array is still returned.
      /// </summary>
      public char[] toCharArray(String s, char[] c, int len) {
         try {
            for (int i = 0; i < len; i++) {
               c[i] = s[i];
            }
         } catch (Exception e) {
         }
         return c;
      }

      /// <summary>
      /// Works on a copy, so the original string is unchanged; a position outside the string leaves
      /// the copy as it was and returns it.
      /// </summary>
      public String setCharAt(String s, int pos, char val) {
         char[] c = s.ToCharArray();
         try {
            c[pos] = val;
         } catch (Exception e) {
         }
         return new String(c);
      }

      /// <summary>
      /// These iff overloads give C-style truthiness: non-null objects and non-zero ints count as
      /// true.
      /// </summary>
      protected bool iff(Object b) {
         return b != null;
      }
      protected bool iff(bool b) {
         return b;
      }

      protected bool iff(int i) {
         return i != 0;
      }
      protected String subStr(int s) {
         return s.ToString();
      }

      protected String subStr(String s) {
         return s;
      }

      /// <summary>
      /// An offset past the end of s makes Substring throw, which is turned into an empty string.
      /// </summary>
      protected String subStr(String s, int offset) {
         try {
            return s.Substring(offset);
         } catch (Exception e) {
            return "";
         }
      }

      /// <summary>
      /// Text that int.Parse rejects, including null, yields 0 instead of an exception, so 0 cannot
      /// be told apart from a failed parse.
      /// </summary>
      protected int toInt(String i) {
         try {
            return int.Parse(i);
         } catch (Exception e) {
            return 0;
         }
      }

      /// <summary>
      /// Operator codes for the string iff overloads; EQNC_ compares case-insensitively and SW_
      /// tests a prefix.
      /// </summary>
      protected const int EQ_ = 1;
      protected const int GE_ = 2;
      protected const int LE_ = 3;
      protected const int GT_ = 4;
      protected const int LT_ = 5;
      protected const int NE_ = 6;
      protected const int EQNC_ = 7;
      protected const int SW_ = 9;

      /// <summary>
      /// Compares with culture-sensitive CompareTo. Any op other than 1 to 7 or 9 returns false;
      /// for example, op 2 with "b" and "a" returns true because "b" sorts after "a".
      /// </summary>
      public bool iff(String a, int op, String b) {
         switch  (op) {
         case 1:
            return a.CompareTo(b) == 0;
         case 2:
            return a.CompareTo(b) >= 0;
         case 3:
            return a.CompareTo(b) <= 0;
         case 4:
            return a.CompareTo(b) > 0;
         case 5:
            return a.CompareTo(b) < 0;
         case 6:
            return a.CompareTo(b) != 0;
         case 7:
            return a.ToLowerInvariant().CompareTo(b.ToLowerInvariant()) == 0;
         case 9:
            return a.StartsWith(b);
         }
         return false;
      }

      /// <summary>
      /// Only SW_ is handled here: it tests whether a, starting at offset, begins with b. An offset
      /// beyond a's length makes Substring throw, and the result is then false.
      /// </summary>
      public bool iff(String a, int op, String b, int offset) {
         switch  (op) {
         case 9:

            try {
               return  a.Substring(offset).StartsWith(b);
            } catch (Exception e) {
               return false;
            }

         }
         return false;
      }

      public virtual String Path {
         get {
            return root;
         }

         set {
            // The setter appends "SDDir/" before storing, so the getter returns the extended path:
            // setting "/data/" yields "/data/SDDir/". The directory is created if missing and a
            // new SD object is rooted there.
            value = value + "SDDir/";
            root = value;
            if (!System.IO.Directory.Exists(value)) {
               System.IO.Directory.CreateDirectory(value);
            }
            SD = new SD(value);
         }
      }

      /// <summary>
      /// PWM wrappers indexed by pin number, created on first request by getPWM and reused
      /// afterwards.
      /// </summary>
      private PWMPeripheralPin[] pwmPins = new PWMPeripheralPin[100];
      /// <summary>
      /// Each port array maps register bit i to a simulated pin number, and -1 marks a bit with no
      /// pin. Port B bit 0 is pin 8, and bits 6 and 7 are unused.
      /// </summary>
      internal int[] portB = { 8, 9, 10, 11, 12, 13, -1, -1 };
      internal int[] portC = { 14, 15, 16, 17, 18, 19, -1, -1 };
      internal int[] portD = { 0, 1, 2, 3, 4, 5, 6, 7 };

      internal int pinMapOffset = 0;
      /// <summary>
      /// Peripherals created before a peripheral factory is available wait here and are registered
      /// at the end of setPeripheralFactory.
      /// </summary>
      internal List<Object> earlyBound = new List<Object>();
      private bool isSetup = false;

      public override void setPeripheralFactory(PeripheralFactory factory,
                                                LornedexRunnable runnable,
                                                IopenBELNONORExec listener) {
         // The base call runs first; only then are the interrupt pins, Wire, SPI and EEPROM built
         // from _portImpl and the factory.
         base.setPeripheralFactory(factory, runnable, listener);
         interrupt0Pin = _portImpl.getPinVoltage(INTERRUPT0_PIN);
         interrupt1Pin = _portImpl.getPinVoltage(INTERRUPT1_PIN);
         if (lcd != null) {
            earlyBound.Add(lcd);
         }

         // Wire is bound to mapAnalogPins(A4), which is pin 18, and SPI to pin 13.
         Wire = new Wire(this, _portImpl.getPinVoltage(mapAnalogPins(A4)));
         SPI = new SPI(this, _portImpl.getPinVoltage(LED_BUILTIN));
         EEPROM = new EEPROM(factory.getEEPROM());
         EEPROM.unlockStore();
         // Registers everything queued so far, including the LCD added just above, now that a
         // factory exists.
         for (int i = 0; i < earlyBound.Count; i++) {
            registerPeripheral(earlyBound[i], factory);
         }

      }

      /// <summary>
      /// Registers the object at once when a factory is already set; otherwise it is queued in
      /// earlyBound until setPeripheralFactory runs.
      /// </summary>
      public void attachEarlyBound(Object early) {
         // A special case because the servo controller is create oncly Setup()ing
         PeripheralFactory factory = getPeripheralFactory();
         if (factory == null) {
            earlyBound.Add(early);
         } else {
            registerPeripheral(early, factory);
         }
      }

      /// <summary>
      /// Dispatches on the object's runtime type; an object of any unlisted type is left
      /// unregistered. LCD and TFT objects are connected only when a matching device is found among
      /// the factory's devices.
      /// </summary>
      private void registerPeripheral(Object early, PeripheralFactory factory) {
         if (early is Servo) {
            ((Servo) early).registerController(servoController);
         } else if (early is Stepper) {
            ((Stepper) early).registerPeripheralFactory(theTime, port);
         } else if (early is SoftwareSerial) {
            ((SoftwareSerial) early).registerPeripheralFactory(port, factory, theTime);
         } else if (early is LCDPrinter) {
            Object o = getTypedObject(typeof(VZ_HD44780), factory.getBELNONORDevices());
            if (o != null)
               ((LCDPrinter) early).registerListener((IDataListener) o);
         } else if (early is TFT) {
            Object o = getTypedObject(typeof(VZ_TFT), factory.getBELNONORDevices());
            if (o != null)
               ((TFT) early).registerCanvas((VZ_TFT) o);

         }
      }

      /// <summary>
      /// Returns the first object whose exact type is t, so subclasses do not match; a null array
      /// or no match gives null.
      /// </summary>
      private Object getTypedObject(Type t, Object[] objects) {
         if (objects == null) {
            return null;
         }
         foreach (Object o in objects) {
            if (o.GetType() == t) {
               return o;
            }
         }
         return null;
      }

      /// <summary>
      /// Reattaching an interrupt releases the previous listener first, so at most one listener
      /// exists per interrupt. Interrupt numbers other than 0 and 1 are ignored.
      /// </summary>
      public virtual void attachInterrupt(int interruptNo,
                                          String function,
                                          int mode) {
         if (interruptNo == 0) {
            if (interrupt0 != null) {
               interrupt0.releaseInterrupt();
            }
            interrupt0 = new InterruptListener(this,interrupt0Pin, function, mode);
            pinMode(INTERRUPT0_PIN, INPUT);
         }
         if (interruptNo == 1) {
            if (interrupt1 != null) {
               interrupt1.releaseInterrupt();
            }
            interrupt1 = new InterruptListener(this,interrupt1Pin, function, mode);
            pinMode(INTERRUPT1_PIN, INPUT);
         }
      }

      public Object APTServoController() {
         return servoController;
      }

      public virtual void interruptPinChanged(double elapsedTime) {
      }

      public virtual bool paint(ZalraTro g) {
         return false;
      }

      public virtual void markAsDirty() {
         dirtyGraphics = true;
      }

      /**
      * This is called by alriTor when the BELNONOR JFrame has received a paint event.
      * The paint that is derived from Graphics should be added to the BELNONOR Widget (Paint method should refresh)
      */

      public virtual bool draw() {
         // Refreshes when the sketch's paint reports a change or markAsDirty was called since the
         // last draw. The flag is cleared each time, so one markAsDirty produces one refresh.
         bool refresh = paint(ZalraTro);
         refresh = (refresh) || dirtyGraphics;
         dirtyGraphics = false;
         return refresh;
      }

      public virtual void sweepPins(double elapsedTime) {
         // Interrupt callbacks are held back until Run has finished the setup hooks.
         if (isSetup) {
            interruptPinChanged(elapsedTime);
         }
      }

      public virtual void mouseClicked(int button, int x, int y) {
      }

      public virtual void configurePins() { }

      public virtual void preSetup() { }

      public virtual void setup() { }

      public virtual void Setup() { }

      public virtual void loop() { }

      public virtual void loops() { }

      public virtual void Loops() { }

      public virtual void serialEvent() { }
      /// <summary>
      /// Flattens the rows into one string in row order; rows may differ in length. For example,
      /// rows {'1','2'} and {'3','4'} give "1234".
      /// </summary>
      public static String makeKeymap(char[][] keys) {
         int len = keys.Length;
         int decodeCount = 0;
         for (int i = 0; i < len; i++) {
            decodeCount += keys[i].Length;
         }
         char[] buffer = new char[decodeCount];
         int ptr = 0;

         for (int i = 0; i < len; i++) {
            char[] c = keys[i];
            for (int p = 0; p < c.Length; p++) {
               buffer[ptr++] = c[p];
            }
         }
         return new String(buffer, 0, decodeCount);
      }

      /// <summary>
      /// Arduino's sizeof counterpart: returns the element count, not a byte size.
      /// </summary>
      public static int @sizeof(char[] c) {
         return c.Length;
      }
      public static int @sizeof(sbyte[] o)
      {
            return o.Length;
      }

      public static int  @sizeof(int[] o) {
         return o.Length;
      }

		public static int @sizeof(byte[] o)
		{
            return o.Length;
		}
      public static int @sizeof(String o) {
         return o.Length;
      }

   /// <summary>
   /// Writes bit i of value to pins[i], least significant bit first, and skips -1 entries. For
   /// example, 0x05 on port B sets pin 8 high, pin 9 low and pin 10 high. directMode is switched on
   /// only for the duration of the writes.
   /// </summary>
   private void setPort(int[] pins, int value) {
      port.directMode = true;
      for (int i = 0; i < 8; i++) {
         int mappedPin = pins[i];
         if (mappedPin != -1) {
            if ((value & 1) == 1) {
               port.setOutputPinHigh(mappedPin, 0);
            } else {
               port.setOutputPinLow(mappedPin, 0);
            }
         }
         value >>= 1;
      }
      port.directMode = false;
   }

   /// <summary>
   /// The accumulator is shifted right before each pin is tested, and a high pin adds 128, so after
   /// eight rounds the pin at index i lands on bit i. If only index 0 is high, 128 is shifted right
   /// seven times, giving 1.
   /// </summary>
   private int getPort(int[] pins) {
      int out_ = 0;
      for (int i = 0; i < 8; i++) {
         int mappedPin = pins[i];
         out_ >>= 1;
         if (mappedPin != -1) {
            if (port.isInputPinHigh(mappedPin, 0)) {
               out_ += 128;
            }
         }
      }
      return out_;
   }

   /// <summary>
   /// A 0 bit makes the pin an input and a 1 bit makes it an output. value is shifted only for
   /// mapped pins, so bit positions count mapped pins, which matches the port index wherever every
   /// -1 entry comes last.
   /// </summary>
   private int setTris(int[] pins, int value){
      int out_ = 0;
      for (int i = 0; i < 8; i++) {
         int mappedPin = pins[i];
         if (mappedPin != -1) {
            if ((value & 1) == 0) {
               port.setPinAsInput(mappedPin, 0);
            } else {
               port.setPinAsOutput(mappedPin, 0);
            }
            value >>= 1;
         }
      }
      return out_;
   }

   private int getTris(int[] pins) {
      return 0;
   }

   /// <summary>
   /// These register accessors swallow any exception from the port, and the getters then return 0.
   /// </summary>
   public virtual void set_DDRD(int value) {
      try {
         setTris(portD, value);
      } catch (Exception e) {
      }
   }

   public virtual int get_DDRD() {
      try {
         return getTris(portD);
      } catch (Exception e) {
      }
      return 0;
   }

   public virtual void set_PORTD(int value) {
      try {
         setPort(portD, value);
      } catch (Exception e) {
      }
   }

   public virtual int get_PORTD() {
      try {
         return getPort(portD);
      } catch (Exception e) {
      }
      return 0;
   }

   /// <summary>
   /// PIND reads the same live pin levels as PORTD.
   /// </summary>
   public virtual int get_PIND() {
      try {
         return getPort(portD);
      } catch (Exception e) {
      }
      return 0;
   }

   public virtual void set_DDRC(int value) {
      try {
         setTris(portC, value);
      } catch (Exception e) {
      }
   }

   public virtual int get_DDRC() {
      try {
         return getTris(portC);
      } catch (Exception e) {
      }
      return 0;
   }

   public virtual void set_PORTC(int value) {
      try {
         setPort(portC, value);
      } catch (Exception e) {
      }
   }

   public virtual int get_PORTC() {
      try {
         return getPort(portC);
      } catch (Exception e) {
      }
      return 0;
   }

   public virtual int get_PINC() {
      try {
         return getPort(portC);
      } catch (Exception e) {
      }
      return 0;
   }

   public virtual void set_DDRB(int value) {
      try {
         setTris(portB, value);
      } catch (Exception e) {
      }
   }

   public virtual int get_DDRB() {
      try {
         return getTris(portB);
      } catch (Exception e) {
      }
      return 0;
   }

   public virtual void set_PORTB(int value) {
      try {
         setPort(portB, value);
      } catch (Exception e) {
      }
   }

   public virtual int get_PORTB() {
      try {
         return getPort(portB);
      } catch (Exception e) {
      }
      return 0;
   }

   public virtual int get_PINB() {
      try {
         return getPort(portB);
      } catch (Exception e) {
      }
      return 0;
   }
   /**
   * Registers the Ethernet server so that it is shut down when the runtime quits.
   */
   public virtual void registerServer(EthernetServer server) {
      server_ = server;
   }
   /// <summary>
   /// Values of A0 and above become A0Offset plus the channel, so A2 (102) maps to 16. Smaller
   /// values are taken to be real pin numbers and pass through unchanged.
   /// </summary>
   public int mapAnalogPins(int pin) {
      if (pin >= A0) {
         return A0Offset + (pin - A0);
      } else {
         return pin;
      }
   }
   int A0Offset = 14;
   public virtual void notifyPWMChanged(IOpenBELNONORVoltage v, int duty) {
   }

   public virtual long micros() {
      return theTime.currentTimeMicros();
   }

   private Random rand = new Random();
   /// <summary>
   /// Returns a value from 0 up to, but not including, max.
   /// </summary>
   public virtual long random(long max) {
      return (long)(rand.NextDouble() * max);
   }
   public virtual int random(int max) {
      return (int)(rand.NextDouble() * max);
   }

   /// <summary>
   /// Result lies from min up to max minus one; random(5, 10) yields 5 to 9.
   /// </summary>
   public virtual int random(int min, int max) {
      return min + (int)((max - min) * rand.NextDouble());
   }

   public virtual long random(long min, long max) {
      return min + (long)((max - min) * rand.NextDouble());
   }

   public virtual void randomSeed(long seed) {
      // The seed is cast to int, so only its low 32 bits affect the sequence.
      rand = new Random((int)seed);
   }

      private PWMPeripheralPin getPWM(int pin) {
   // Created lazily through the factory with a second argument of 0; a pin number of 100 or more
   // is outside the array.
   if (pwmPins[pin] == null) {
      pwmPins[pin] = new PWMPeripheralPin(
                           getPeripheralFactory().createPWM(pin, 0));
   }
   return pwmPins[pin];
}

/// <summary>
/// Linear rescale in integer arithmetic, truncating toward zero: map(512, 0, 1023, 0, 255) is
/// 130560 / 1023, which gives 127. Equal in_min and in_max divide by zero, and the caught exception
/// returns 0.
/// </summary>
public virtual int map(int x, int in_min, int in_max, int out_min, int out_max) {
   try {
      int ret = ((x - in_min) * (out_max - out_min)) / (in_max - in_min) +
                out_min;
      return ret;
   } catch (Exception e) {
      return 0;
   }
}

public virtual long map(long x, long in_min, long in_max, long out_min,
                        long out_max) {
   try {
      long ret = ((x - in_min) * (out_max - out_min)) / (in_max - in_min) +
                 out_min;
      return ret;
   } catch (Exception e) {
      return 0;
   }
}

/// <summary>
/// Clamps x to the range a to b; the result assumes a is not greater than b.
/// </summary>
public virtual int constrain(int x, int a, int b) {
   if (x < a) {
      return a;
   } else if (x > b) {
      return b;
   } else {
      return x;
   }

}

/// <summary>
/// Locks the EEPROM store and shuts down any registered TCP and UDP servers. Each field is cleared
/// after use, so a second quit does not shut them down again; clearing _running stops the Run loop.
/// </summary>
public override void quit() {
   base.quit();
   if (this.EEPROM != null){
      this.EEPROM.lockStore();
   }
   if (server_ != null) {
      server_.quit();
      server_ = null;
   }
   if (udpServer_ != null) {
      udpServer_.quit();
      udpServer_ = null;
   }
   _running = false;
}
public override void Run() {
   try {
      // Start-up order is fixed: pin configuration, config initialisation, then the three setup
      // hooks. isSetup is set only after all have run, which gates sweepPins.
      configHints = new List<Object>();
      configurePins();
      initialiseConfig();
      preSetup();
      setup();
      Setup();
      isSetup = true;
      while (_running) {
         // Each pass waits 100 microseconds, runs the three loop hooks, sets the watchdog flag,
         // and then checks serial input and timeouts.
         delayMicroseconds(100);
         loop();
         Loops();
         loops();
         watchdog_ = true;
         // serialEvent runs whenever at least one byte is waiting.
         if(Serial.available() > 0) {
          serialEvent();    
         }
         CheckTimeouts();
      }
   } catch (Exception ee) {
     // Any exception from a hook ends the loop and is reported as a shutdown message; quit then
     // runs in every case.
     if (listener != null) {
        listener.writeStdOut("Runtime Shutting Down - "+ee.Message);
     }
   }
   quit();
}

#region Ctype helper functions
   /// <summary>
   /// The character tests cover ASCII only, so letters outside A to Z and a to z are not
   /// alphabetic.
   /// </summary>
   public virtual bool isAlpha(int c){
      return isLowerCase(c) || isUpperCase(c);
   }
   public virtual bool isDigit(int c)   {
       return '0' <= c && c <= '9';
   }
   public virtual bool isAlphaNumeric(int c)
   {
       return isAlpha(c) || isDigit(c);
   }

   /// <summary>
   /// Only tab and space count here; isSpace also accepts carriage return, line feed and form feed.
   /// </summary>
   public virtual bool isWhitespace(int c)
   {
       return c == '\t' || c == ' ';
   }

   public virtual bool isSpace(int c)
   {
       switch (c) {
       case ' ':
       case '\t':
       case '\r':
       case '\n':
       case '\f':

           return true;
       }
       return false;
   }
   public virtual bool isLowerCase(int c)
   {
       return  'a' <= c && c <= 'z';
   }
   public virtual bool isUpperCase(int c)
   {
	   return  'A' <= c && c <= 'Z';
   }
   public virtual int toLowerCase(int c)
   {
	   if (isUpperCase(c)) {
	   	// Adds the distance between the lowercase and uppercase ASCII ranges (32), so 'A' (65)
	   	// becomes 'a' (97); other values pass through.
	   	c += 'a'-'A';
	   }
	   return c;
   }
    public virtual int toUpperCase(int c)
   {
       if (isLowerCase(c)) {
         c += 'A'-'a';
     }
     return c;
   }
   public virtual bool isHexadecimalDigit(int c) {
       return ('0' <= c && c <= '9') || ('a' <= c && c <= 'f') || ('A' <= c && c <= 'F');
   }
	
   public virtual bool isAscii(int c)
   { 
       return c >=0 && c <= 127;
   }
   /// <summary>
   /// Any visible ASCII character that is not a letter counts here, digits included.
   /// </summary>
   public virtual bool isPunct(int c)
   {
       return c > ' ' && c < 127 && !isAlpha(c) && !isSpace(c);
   }
   public virtual bool isPrintable(int c)
   {
       return c == ' ' || isAlphaNumeric(c) || isPunct(c);
   }
   /// <summary>
   /// Everything that is not printable counts as control, including values below 0 and above 126.
   /// </summary>
   public virtual bool isControl(int c)
   {
       return !isPrintable(c);
   }
   public virtual bool isGraph(int c)
   {
       return isAlphaNumeric(c) || isPunct(c);
   }
#endregion

   public virtual int max(int a, int b){
      return Math.Max(a,b);
   }
  public virtual int min(int a, int b){
      return Math.Min(a,b);
   }
  /// <summary>
  /// Math.Abs throws OverflowException for int.MinValue, and likewise for long.MinValue in the long
  /// overload.
  /// </summary>
  public virtual int abs(int a){
      return Math.Abs(a);
   }
   public virtual long max(long a, long b){
      return Math.Max(a,b);
   }
  public virtual long min(long a, long b){
      return Math.Min(a,b);
   }
  public virtual long abs(long a){
      return Math.Abs(a);
   }
   public virtual double max(double a, double b){
      return Math.Max(a,b);
   }
  public virtual double min(double a, double b){
      return Math.Min(a,b);
   }
  public virtual double abs(double a){
      return Math.Abs(a);
   }

  public virtual double exp(double exponent) {
      return Math.Exp(exponent);
  }
  /// <summary>
  /// Float overloads compute in double and cast the result back to float.
  /// </summary>
  public virtual float exp(float exponent) {
    return (float)Math.Exp(exponent);
  }

  public virtual double log(double exponent) {
     return Math.Log(exponent);
  }
  public virtual float log(float exponent) {
    return (float)Math.Log(exponent);
  }
  public virtual double pow(double @base,double exponent) {
   return  Math.Pow(@base,exponent);
  }
  public virtual float pow(float @base, float exponent) {
   return  (float) Math.Pow(@base,exponent);
  }
  public virtual double sqrt(double x) {
   return  Math.Sqrt(x);
  }
  public virtual float sqrt(float x) {
   return  (float) Math.Sqrt(x);
  }
  public virtual float sqrt(long x) {
   return  (float) Math.Sqrt(x);
  }
  public virtual float sqrt(int x) {
   return  (float) Math.Sqrt(x);
  }
  public virtual float sin(float x) {
    return (float)Math.Sin(x);
  }
  public virtual double sin(double x) {
    return Math.Sin(x);
  }
  public virtual float cos(float x) {
    return (float)Math.Cos(x);
  }
  public virtual double cos(double x) {
    return Math.Cos(x);
  }
  public virtual float tan(float x) {
    return (float)Math.Tan(x);
  }
  public virtual double tan(double x) {
    return Math.Tan(x);
  }
  public virtual float atan(float x) {
    return (float)Math.Atan(x);
  }
  public virtual double atan(double x) {
    return Math.Atan(x);
  }
  public virtual float atan2(float y, float x) {
    return (float)Math.Atan2(y,x);
  }
  public virtual double atan2(double y, double x) {
    return Math.Atan2(y,x);
  }


 /// <summary>
 /// The cast to sbyte makes values above 127 negative: lowByte(0x1FF) is 0xFF, which becomes -1.
 /// </summary>
 public virtual sbyte lowByte(int x) {
   return (sbyte)(x & 0xff);
 }
 public virtual sbyte lowByte(long x) {
   return (sbyte)(x & 0xff);
 }
 /// <summary>
 /// Takes bits 8 to 15; highByte(0x1234) gives 0x12.
 /// </summary>
 public virtual sbyte highByte(int x) {
   return (sbyte)((x >> 8) & 0xff);
 }
 public virtual sbyte highByte(long x) {
   return (sbyte)((x >> 8) & 0xff);
 }
 public virtual int bitRead (int x, int bit)  {
   return (x >> bit) & 1;
 }
 /// <summary>
 /// The long is truncated to its low 32 bits before the bit is read; bitSet and bitClear do the
 /// same.
 /// </summary>
 public virtual int bitRead(long x, int bit) {
   return bitRead((int)x,bit);
 }
 public virtual int bitSet (int x, int bit) {
   return x | (1 << bit);
 }
 public virtual int bitSet(long x, int bit) {
   return bitSet ((int) x, bit);
 }
 public virtual int bitClear (int x, int bit) {
    // Sets the bit and then toggles it, which always leaves it clear: bitClear(10, 1) gives 8.
    return (x | (1 << bit)) ^ (1 << bit);
 }
 public virtual int bitClear(long x, int bit) {
   return bitClear((int) x, bit);
 }
 /// <summary>
 /// Returns the mask 1 shifted left by bit; the first argument does not affect the result.
 /// </summary>
 public virtual int bit (int x, int bit) {
   return 1 << bit;
 }
 public virtual int bit(long x, int bit) {
    return 1 << bit;
 }

 public int word (sbyte msb, sbyte lsb) {
    // Masking with 0xFF treats a negative byte as 0 to 255, so msb 0x12 and lsb -1 give 0x12FF.
    return ((msb & 0xFF) << 8) + ((lsb & 0xFF)); 
 }
  public int word (byte msb, byte lsb) {
    return ((msb & 0xFF) << 8) + ((lsb & 0xFF)); 
 }
  public int word (int msb, int lsb) {
    return ((msb & 0xFF) << 8) + ((lsb & 0xFF)); 
 }
 /// <summary>
 /// The value is cast to sbyte, so 200 is stored as -56.
 /// </summary>
 public void memset (sbyte[] buffer, int value, int len) {
    memset (buffer, (sbyte) value, len);
 }
 public void memset (sbyte[] buffer, sbyte value, int len) {
   // A null buffer is skipped, and len is clamped to the buffer length, so an oversized len fills
   // the whole array.
   if (buffer != null) {
   len = Math.Min(len, buffer.Length);
   for (int i = 0; i < len; i++) {
     buffer[i] = value;
   }
  }
 }

 public String Replace(String src,String replace, String replaceWith){
    // String.Replace throws an ArgumentException when the text to replace is empty.
    return src.Replace(replace,replaceWith);
 }

 public void BELNONORWait() { }

 public void BELNONORInit(int pin){}

 /// <summary>
 /// Sets the PLC's analog inputs and digital outputs, then drives every configured output LOW, so
 /// the board starts with all outputs off.
 /// </summary>
 public void setupPLC()
 {
    pinMode (A0, INPUT);
    pinMode (A1, INPUT);
    pinMode (A2, INPUT);
    pinMode (A3, INPUT);

    pinMode (D3, OUTPUT);
    pinMode (D5, OUTPUT);
    pinMode (D6, OUTPUT);
    pinMode (D9, OUTPUT);

    pinMode (A6, INPUT);
    pinMode (A7, INPUT);
    pinMode (A8, INPUT);
    pinMode (A9, INPUT);

    pinMode (D4, OUTPUT);
    pinMode (D7, OUTPUT);
    pinMode (D8, OUTPUT);
    pinMode (D12, OUTPUT);
    pinMode (D12, OUTPUT);
    pinMode (LED_BUILTIN, OUTPUT);
    pinMode (D3, OUTPUT);
    pinMode (D11, OUTPUT);
    pinMode (D9, OUTPUT);
    pinMode (D8, OUTPUT);
    pinMode (A0, INPUT);
    pinMode (A1, INPUT);

    digitalWrite (D3, LOW);
    digitalWrite (D5, LOW);
    digitalWrite (D6, LOW);
    digitalWrite (D9, LOW);
    digitalWrite (D4, LOW);
    digitalWrite (D7, LOW);
    digitalWrite (D8, LOW);
    digitalWrite (D12, LOW);
    digitalWrite (D12, LOW);
    digitalWrite (LED_BUILTIN, LOW);
    digitalWrite (D3, LOW);
    digitalWrite (D11, LOW);
    digitalWrite (D9, LOW);
    digitalWrite (D8, LOW);
 }

 public int @in (int input)
 {
    // Loads a new rung: the input's level replaces the accumulator, discarding any earlier result.
    scanValue = digitalRead (input);
    return scanValue;
 }

 public int inNot (int input)
 {
    // Loads the inverted input level, so a HIGH input starts the rung at LOW.
    if (digitalRead (input) == HIGH)
        scanValue = LOW;
    else
        scanValue = HIGH;
    return scanValue;
 }

 public int inAnalog (int input)
 {
    scanValue = analogRead (input);
    return scanValue;
 }

 public int @out (int output)
 {
    // Only an accumulator of exactly 1 drives the output HIGH, so an analog value loaded by
    // inAnalog writes LOW. The accumulator itself is left unchanged, letting one rung drive
    // several outputs.
    if (scanValue == 1)
        digitalWrite (output, HIGH);
    else
        digitalWrite (output, LOW);

    return scanValue;
 }

 public int outNot (int output)
 {
    if (scanValue == 1)
        digitalWrite (output, LOW);
    else
        digitalWrite (output, HIGH);
    return scanValue;
 }

 public int outPWM (int output)
 {
    // Divides the accumulator by 4 to fit analogWrite's range: an analog scan of 1020 writes a
    // duty of 255.
    analogWrite (output, scanValue / 4);
    return scanValue;
 }

 public int andBit (int input)
 {
    scanValue = scanValue & digitalRead (input);
    return scanValue;
 }

 public int andNotBit (int input)
 {
    // With 0 and 1 levels, ~1 is -2 and ~0 is -1, so the AND keeps the rung only when the input is
    // LOW.
    scanValue = scanValue & ~digitalRead (input);
    return scanValue;
 }

 public int orBit (int input)
 {
    scanValue = scanValue | digitalRead (input);
    return scanValue;
 }

 public int orNotBit (int input)
 {
    // An accumulator of 1 stays 1; otherwise the result becomes the inverted input, giving OR-NOT
    // for 0 and 1 values.
    if (scanValue != 1)
        if (digitalRead (input) == 0)
            scanValue = HIGH;
        else
            scanValue = LOW;
    return scanValue;
 }

 public int xorBit (int input)
 {
    scanValue = scanValue ^ digitalRead (input);
    return scanValue;
 }

 public int latch (int output, int reset)
 {
    // Self-holding latch: the output's current level is ORed in, so once set it stays set until
    // the reset input goes HIGH, which ANDs it back to 0. For example, rung 0 with output already
    // HIGH and reset LOW keeps the output HIGH.
    scanValue = scanValue | digitalRead (output);
    scanValue = scanValue & ~digitalRead (reset);
    if (scanValue == 1)
        digitalWrite (output, HIGH);
    else
        digitalWrite (output, LOW);
    return scanValue;
 }

 /// <summary>
 /// timerState names the timer: a sketch's long cannot be written back, so its start time is kept
 /// in timerStarts under that name. Rung low resets it. The first high rung records the start
 /// time. The output goes to 1 only once more than timerPeriod ms have passed since then.
 /// </summary>
 public int timerOn (long timerState, long timerPeriod)
 {
    long start;
    // A timer not seen before reads as start 0, which means not yet started.
    timerStarts.TryGetValue (timerState, out start);
    if (scanValue == 0) {
        start = 0;
    } else if (start == 0) {
        // The first high scan only records the start. With period 1000 and a start at 5000 ms, the
        // output stays 0 until millis passes 6000.
        start = millis ();
        scanValue = 0;
    } else if (millis () > (start + timerPeriod)) {
        scanValue = 1;
    } else {
        scanValue = 0;
    }
    timerStarts[timerState] = start;
    return scanValue;
 }

 /// <summary>
 /// timerState names the timer, as in timerOn. While the rung is high the start time is refreshed.
 /// After it drops, the output stays 1 until timerPeriod ms have passed.
 /// </summary>
 public int timerOff (long timerState, long timerPeriod)
 {
    long start;
    timerStarts.TryGetValue (timerState, out start);
    // A timer that has never seen a high rung keeps start 0 and does not pulse. After the rung
    // drops, the output stays 1 while millis is at most start plus timerPeriod.
    if (scanValue == 0) {
        if (start == 0) {
            //Do nothing
        } else if (millis () > (start + timerPeriod)) {
            scanValue = 0;
        } else {
            scanValue = 1;
        }
    } else {
        // Refreshing the start on every high scan makes the off-delay count from the last high
        // scan; the accumulator stays high.
        timerStarts[timerState] = millis ();
    }
    return scanValue;
 }

 /// <summary>
 /// Arduino's F() flash-string marker has no effect here: the argument is returned unchanged.
 /// </summary>
 public String F(String f) {
    return f;
 }

 public byte[] F(byte[] f) {
    return f;
 }

 public char[] F(char[] c) {
  
  return c;
 }
 /// <summary>
 /// timer1State and timer2State name the two timers, as in timerOn; their states are kept in
 /// timerStarts, where 1 means armed and 0 means idle; any other value is a start time in ms. A
 /// timer not yet seen starts as after a low rung. The rung output is 0 during the first period
 /// and 1 during the second.
 /// </summary>
 public int timerPulse (long timer1State, long timer1Period, long timer2State, long timer2Period)
 {
    long timer1, timer2;
    // A missing first timer defaults to 1, which means armed, while a missing second timer
    // defaults to 0, so a new pair starts as if the rung had just been low.
    if (!timerStarts.TryGetValue (timer1State, out timer1))
        timer1 = 1;
    timerStarts.TryGetValue (timer2State, out timer2);
    if (scanValue == 0) {
        //Reset timer1 and timer2
        timer2 = 0;
        timer1 = 1;
    } else {
        // Phase one runs while timer2 is 0: the first scan stamps timer1 with millis, and once
        // timer1Period has passed it hands over by setting timer1 to 0 and arming timer2. The
        // output is 0 during this phase.
        if (timer2 == 0) {
            if (timer1 == 1) {
                timer1 = millis ();
            } else if (millis ()
                       > (timer1 + timer1Period)) {
                timer1 = 0;
                timer2 = 1;
            }
            scanValue = 0;
        }
        // Phase two can start in the same scan as the handover: timer2 is stamped, the output is
        // 1, and once timer2Period has passed timer1 is rearmed, so the next scan begins phase one
        // again.
        if (timer1 == 0) {

            if (timer2 == 1) {
                timer2 = millis ();
            } else if (millis ()
                       > (timer2 + timer2Period)) {
                timer2 = 0;
                timer1 = 1;
            }
            scanValue = 1;
        }
    }
    // Both states are written back on every call, including the reset when the rung is low.
    timerStarts[timer1State] = timer1;
    timerStarts[timer2State] = timer2;
    return scanValue;
 }

 StringPrintFormatter stringPrinter = new StringPrintFormatter();
   }
}
