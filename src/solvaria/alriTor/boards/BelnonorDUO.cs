/*
 * Simulates a microcontroller board for sketch-style programs, offering Arduino-like pin, timing,
 * tone, pulse, serial, character, math and bit helpers on top of a simulator port, clock, ADC and
 * PWM objects. Almost nothing hardware-facing works until setPeripheralFactory has run with a
 * port. That call copies the analog pin offset and channel count from recognised board packages,
 * creates the ADC reader, clock, Serial and servo controller, and replays peripherals queued by
 * attachEarlyBound. Pin calls first translate A0..A15 to physical pins through mapAnalogPins and
 * then act only on wired pins. Delays wait on the shared clock and then call CheckTimeouts, which
 * ends a timed tone. pulseIn and notifyVoltageChanged share a set of pulse fields that together
 * form a two-step edge state machine.
 */
using System;
using System.Collections.Generic;
using System.Text;
using lornedex;
using lornedex.target;
using lornedex.compatibility.arduino;
using lornedex.io;
using com.lornedex.driver.display.lcd;
using solvaria.alriTor.io;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.lornedex.apt;
using com.lornedex.aptDummy;
using com.solvaria.sim.components.peripherals;
using com.solvaria.sim.components.uVM;
using com.solvaria.sim.components.uVM.containers;
using Serial = solvaria.alriTor.io.Serial;

namespace solvaria.alriTor.boards
{
    // board dependent classes should implement the runnable
    /// <summary>
    /// The BelnonorDUO class is analogous to the Arduino whose class the it extends. In order to provide
    /// greater package selectability it is reimplemented from the ground up and is no longer extended
    /// from the lornedexCompatibility.arduino.Arduino file directly.
    /// </summary>
    public class BelnonorDUO : LornedexRunnable, IopenBELNONORUserComponent, IOpenBELNONORVoltageChangeListener
    {
        /// <summary>
        /// Durations expressed as fractions of a second: millis and analogRead charge the simulated
        /// clock in multiples of microsecond, and tone turns a millisecond count into a clock
        /// offset with millisecond.
        /// </summary>
        public const double millisecond = .001;
        public const double nanoSecond = .000000001;
        public const double microsecond = .000001;


        public int EOL_; // standard Serial End of line - allow client redefinitions of termination chars


        /// <summary>
        /// Physical pin number of analog input A0, used by mapAnalogPins and analogRead; the
        /// default 14 equals the first entry of portC and is replaced from the device package when
        /// setPeripheralFactory recognises the board type.
        /// </summary>
        private int A0Offset = 14;
        /// <summary>
        /// Number of ADC channels taken from the device package; it stays 0 for unrecognised
        /// factories, in which case analogRead's channel check lets only channel 0 through.
        /// </summary>
        private int adcChannels;

        /// <summary>
        /// Logical analog pin ids start at 100 so mapAnalogPins can treat any pin of 100 or more as
        /// analog; for example A3 (103) maps to A0Offset + 3, which is 17 with the default offset.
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
        protected MultiServoController servoController;
        protected internal IopenBELNONORExec listener;
        protected ADCReader adc;
        protected LocalPortImplementation _portImpl;
        protected Time theTime;
        private System.Random rand = new System.Random();
        /// <summary>
        /// Cache of PWM wrappers indexed by physical pin number, filled lazily by getPWM; pin
        /// numbers must be below 100 to fit.
        /// </summary>
        private PWMPeripheralPin[] pwmPins = new PWMPeripheralPin[100];

        /// <summary>
        /// Gates sweepPins, so interruptPinChanged is only forwarded while this flag is true.
        /// </summary>
        private bool isSetup = false;
        private bool dirtyGraphics = false;

        internal int pinMapOffset = 0;

        internal IOpenBELNONORVoltage interrupt0Pin = null;
        internal IOpenBELNONORVoltage interrupt1Pin = null;

        /// <summary>
        /// Port tables for setPort, getPort and setTris: slot i carries bit i of the port value,
        /// and -1 marks a bit with no pin behind it.
        /// </summary>
        internal int[] portB = { 8, 9, 10, 11, 12, 13, -1, -1 };
        internal int[] portC = { 14, 15, 16, 17, 18, 19, -1, -1 };
        internal int[] portD = { 0, 1, 2, 3, 4, 5, 6, 7 };

        /// <summary>
        /// Objects handed to attachEarlyBound before a factory existed; setPeripheralFactory passes
        /// each one to registerPeripheral once a port is available.
        /// </summary>
        internal List<Object> earlyBound = new List<Object>();
        /// <summary>
        /// Static, so every instance shares one hint list, and each constructor replaces it with an
        /// empty list; AddConfigHint therefore needs an instance to have been created first, and it
        /// loses hints that were added before the latest construction.
        /// </summary>
        private static List<Object> configHints;
        private string root = null;

        protected IPropellerCog _prop;


        /**
           Mnemonics for interrupt trigger modes.
        */
        protected const int EQ_ = 1;
        protected const int GE_ = 2;
        protected const int LE_ = 3;
        protected const int GT_ = 4;
        protected const int LT_ = 5;
        protected const int NE_ = 6;
        protected const int EQNC_ = 7;

        protected const int SW_ = 9;

        
        /// <summary>
        /// OUTPUT shares the value 0 with LOW, and INPUT_PULLUP equals INPUT, so pinMode treats a
        /// pull-up request exactly like a plain input; BIN to HEX are numeric bases.
        /// </summary>
        public const int HIGH = 1;
        public const int LOW = 0;
        public const int OUTPUT = 0;
        public const int ANALOG_OUTPUT = 1024;
        public const int INPUT = 1;
        public const int INPUT_PULLUP = 1;
        public const int BIN = 2;
        public const int OCT = 8;
        public const int DEC = 10;
        public const int HEX = 16;

        /**
           These are vars that are used by time marking events
        */
        double toneTimeMarker = 0;
        /// <summary>
        /// Only one tone can sound at a time: tonePin and tonePinNo hold the claimed PWM wrapper
        /// and its pin, with tonePinNo at -1 when no tone is active, and toneTimeMarker is the
        /// clock time at which CheckTimeouts stops the tone.
        /// </summary>
        PWMPeripheralPin tonePin = null;
        int tonePinNo;

        public Serial Serial;
        /// <summary>
        /// The Belnonor 'uart' set as the default Serial implementation it emulates UART0 under uno
        /// </summary>
        public Serial Serial1;

        /// <summary>
        /// Resets the shared static configHints list; no port or clock exists yet, so hardware
        /// calls have to wait for setPeripheralFactory.
        /// </summary>
        public BelnonorDUO()
        {
            configHints = new List<Object>();
        }
                
        /// <summary>
        /// Forwards to the propeller cog when one is present and returns -1 otherwise; GetCogFIFO
        /// below likewise returns null when there is no cog.
        /// </summary>
        public int Tick()
        {
            if (_prop != null)
                return _prop.Tick();
            else
                return -1;
        }

        public FIFO GetCogFIFO() 
        {
            if (_prop != null)
            {
                return (FIFO)_prop.IncomingFIFO;
            }
            else
                return null;
        }

        /// <summary>
        /// Serial, and its alias Serial1, stay null until setPeripheralFactory runs with a port, so
        /// these serial forwards throw NullReferenceException if they are called earlier.
        /// </summary>
        public int available()
        {
            return Serial.available();
        }

        /// <summary>
        /// Decodes the byte range as UTF-8 and prints it as text, so byte sequences that are not
        /// valid UTF-8 reach Serial as replacement characters rather than as the original bytes.
        /// </summary>
        public void write(byte[] b, int start, int len)
        {
             Serial.print(System.Text.Encoding.UTF8.GetString(b, start, len));
        }
        /// <summary>
        /// Shared one-byte staging buffer for the single-byte writes; only element 0 is used, so
        /// overlapping calls would overwrite each other's byte.
        /// </summary>
        private byte[] _writeBuffer = new byte[100];
        /// <summary>
        /// Keeps only the low 8 bits, so write(0x141) sends 0x41; the SByte overload sends -1 as
        /// 255.
        /// </summary>
        public void write(int s)
        {
            _writeBuffer[0] = (byte)s;
            Serial.write(_writeBuffer, 1);
        }
        public void write(byte s)
        {
            _writeBuffer[0] = (byte)s;
            Serial.write(_writeBuffer, 1);
        }
        public void write(SByte s)
        {
            _writeBuffer[0] = (byte)s;
            Serial.write(_writeBuffer, 1);
        }
        public void println(char s)
        {
            Serial.println(s);
        }

        public void println(byte s)
        {
            Serial.println(s);
        }

        public void println(long s)
        {
            Serial.println(s);
        }

        public void println(int s)
        {
            Serial.println(s);
        }

        public void println(String s)
        {
            Serial.println(s);
        }

        public int read()
        {
            return Serial.read();
        }

        public int read(byte[] buf, int start, int len)
        {
            return Serial.readBytes(buf, start, len);
        }
        
        public bool draw()
        {
            return false;
        }

        /// <summary>
        /// Combines two bytes into a 16-bit value after masking each one to 8 bits, so signed
        /// inputs do not sign-extend: word(-1, 0) gives 0xFF00 (65280) and word(0x12, 0x34) gives
        /// 0x1234.
        /// </summary>
        public int word(SByte msb, SByte lsb)
        {
            return ((msb & 0xff) << 8) + ((lsb & 0xff));
        }
        
        public int word(byte msb, byte lsb)
        {
            return ((msb & 0xff) << 8) + ((lsb & 0xff));
        }
        
        public int word(int msb, int lsb)
        {
            return ((msb & 0xff) << 8) + ((lsb & 0xff));
        }

        /// <summary>
        /// Parses within the Int16 range and turns any parse failure into 0 instead of an
        /// exception: "123" gives 123, while "40000" (overflow), "abc" or null all give 0.
        /// </summary>
        protected int toInt(String i)
        {
            int ret;
            try
            {
                ret = Int16.Parse(i);
            }
            catch (Exception e)
            {
                ret = 0;
            }
            return ret;
        }

        /// <summary>
        /// Uses the same fallback-to-0 parsing as toInt, but with the 32-bit range, and returns an
        /// int.
        /// </summary>
        protected int toLong(String i)
        {
            int ret;
            try
            {
                ret = Int32.Parse(i);
            }
            catch (Exception e)
            {
                ret = 0;
            }
            return ret;
        }


        public override void setPeripheralFactory(PeripheralFactory factory, LornedexRunnable runnable, IopenBELNONORExec listener)
        {

            base.setPeripheralFactory(factory, runnable, listener);

            if (factory is PeriheralFactoryDummyImpl)
            {
                //some thing odd has happened... in some cases uvm destroys an existing port when it reinitialises
                //this odd event has only happened when some sequence of stopping and starting a file has locked up 
                //the cpu
                return;
            }
            // Any tone left over from a previous factory is forgotten here, so tone can claim a
            // new pin; the dummy-factory return above happens before this point and keeps the old
            // tone state.
            tonePin = null;
            tonePinNo = -1;

            // The device package is read only for these three container types; for any other
            // factory, A0Offset and adcChannels keep their current values (14 and 0 on a fresh
            // instance).
            if (factory is OpenBELNONORComponent)
            {
                if (factory is com.solvaria.sim.components.uVM.containers.BelnonorDUO)
                {
                    // Fully qualified because this container type shares its name with this class.
                    com.solvaria.sim.components.uVM.containers.BelnonorDUO f = (com.solvaria.sim.components.uVM.containers.BelnonorDUO)factory;
                    A0Offset = f.DevicePackage.A0;
                    adcChannels = f.DevicePackage.AnalogPins.Length;
                }
                else if (factory is V18OBoard)
                {
                    V18OBoard f = (V18OBoard)factory;
                    A0Offset = f.DevicePackage.A0;
                    adcChannels = f.DevicePackage.AnalogPins.Length;
                }
                else if (factory is ArduinoStandard)
                {
                    ArduinoStandard f = (ArduinoStandard)factory;
                    A0Offset = f.DevicePackage.A0;
                    adcChannels = f.DevicePackage.AnalogPins.Length;
                }

            }

            this.listener = listener;

            // Without a port, none of the ADC reader, clock, Serial or servo controller is
            // created, and on a fresh instance the pin methods guarded by _portImpl do nothing.
            if (port != null)
            {
                LornedexConfig.SetConfig("PORT", port);
                // Only the first local port is wrapped; _portImpl is the non-null marker that the
                // pin, tone and delay methods check before they touch hardware.
                LocalPortImplementation p = ((PortIOImplementation)port).Ports[0];
                _portImpl = p;
                adc = factory.createADCReader(0, BelnonorDUO.HEX);
                // theTime must exist before the Serial line below, which receives it, and the port
                // is given the same clock.
                theTime = factory.createTime();
                p.setTime(theTime);

                // Serial and Serial1 end up as the same object on channel 0, so both names refer
                // to one serial instance.
                Serial = new Serial(this, this.listener, factory, theTime, 0);

                Serial1 = Serial;

                servoController = factory.createMultiServoController(2);

                // Replays objects queued by attachEarlyBound before a factory existed; the list is
                // not cleared here, so each later call with a port replays the same objects again.
                for (int i = 0; i < earlyBound.Count; i++)
                    registerPeripheral(earlyBound[i], factory);

            }

        }

        /// <summary>
        /// Registers the object immediately when a factory is already known; otherwise it queues
        /// the object in earlyBound for setPeripheralFactory to register later.
        /// </summary>
        public void attachEarlyBound(Object early)
        {
            PeripheralFactory factory = getPeripheralFactory();
            if (factory == null)
            {
                earlyBound.Add(early);
                return;
            }

            registerPeripheral(early, factory);
        }

        private void registerPeripheral(object early, PeripheralFactory factory)
        {
        }

        /// <summary>
        /// Returns the first element whose runtime type is exactly t, so instances of subclasses do
        /// not match; a null array or no match gives null.
        /// </summary>
        private Object getTypedObject(Type t, Object[] objects)
        {
            if (objects == null)
                return null;
            foreach (Object o in objects)
            {
                if (o.GetType() == t)
                    return o;

            }
            return null;
        }

        public Object APTServoController()
        {
            return (Object)servoController;
        }

        #region IOpenBELNONORVoltageChangeListener Members

        public virtual void interruptPinChanged(double elapsedTime)
        {
        }
        #endregion

        #region IOpenBELNONORUserComponent Members

        public virtual void markAsDirty()
        {
            dirtyGraphics = true;
        }

        /// <summary>
        /// Called with the elapsed simulated time; it forwards to the interruptPinChanged hook only
        /// once isSetup is true.
        /// </summary>
        public virtual void sweepPins(double elapsedTime)
        {
            if (isSetup)
                interruptPinChanged(elapsedTime);

        }

        public virtual void mouseClicked(int button, int x, int y)
        {
        }
        #endregion

        #region methods to be extended
        public virtual void configurePins(LornedexConfig config)
        {
        }

        public virtual void preSetup()
        {
            //this is called before very early (as soon as read from file)
            //so that the attribute is available for behaviours and such
        }

        public virtual void setup()
        {
        }
        public virtual void Setup()
        {
        }

        public virtual void loop()
        {
        }
        public virtual void loops()
        {
        }
        public virtual void Loops()
        {
        }

        public virtual void serialEvent()
        {

        }
        #endregion


        #region Methods replicating the arduino library

        /// <summary>
        /// Flattens a jagged key grid row by row into one string: {{'1','2'},{'3','4'}} becomes
        /// "1234". Rows may differ in length, and an empty grid gives an empty string.
        /// </summary>
        public static string makeKeymap(char[][] keys)
        {
            int rows = keys.Length;
            int len = 0;
            for (int i = 0; i < rows; i++)
                len += keys[i].Length;

            char[] buffer = new char[len];
            int pos = 0;
            for (int r = 0; r < rows; r++)
            {
                char[] key = keys[r];
                for (int c = 0; c < key.Length; c++)
                {
                    buffer[pos++] = key[c];
                }
            }
            return new string(buffer, 0, len);
        }

        /// <summary>
        /// Each sizeof overload returns the element count, not a byte size, so an int array of 4
        /// elements gives 4.
        /// </summary>
        public static int @sizeof(char[] c)
        {
            return c.Length;
        }

        public static int @sizeof(SByte[] o)
        {
            return o.Length;
        }

        public static int @sizeof(int[] o)
        {
            return o.Length;
        }

        public static int @sizeof(byte[] o)
        {
            return o.Length;
        }

        public static int @sizeof(String o)
        {
            return o.Length;
        }

        /// <summary>
        /// Drives the eight slots of a port table from value, least significant bit first: for
        /// portB, value 0x05 sets pins 8 and 10 high and pins 9, 11, 12 and 13 low, while bits 6
        /// and 7 are ignored because those slots are -1. directMode is held true for the whole
        /// write and set back to false afterwards.
        /// </summary>
        private void setPort(int[] pins, int value)
        {
            port.directMode = true;
            for (int i = 0; i < 8; i++)
            {
                int pin = pins[i];
                if (pin != -1)
                {
                    if ((value & 1) == 1)
                    {
                        port.setOutputPinHigh(pin, 0);
                    }
                    else
                    {
                        port.setOutputPinLow(pin, 0);
                    }
                }
                // The shift happens for every slot, including the -1 ones, so bit i always belongs
                // to slot i.
                value = value >> 1;
            }
            port.directMode = false;
        }

        /// <summary>
        /// Builds the port value by shifting right and adding 128 for each wired pin that reads
        /// high, so earlier pins move down as later ones arrive. With all eight slots wired
        /// (portD), pin i ends up in bit i; with six wired slots (portB, portC), the first pin
        /// lands in bit 2 and the six results occupy bits 2 to 7.
        /// </summary>
        private int getPort(int[] pins)
        {
            int val = 0;
            for (int i = 0; i < 8; i++)
            {
                int pin = pins[i];
                if (pin != -1)
                {
                    val = val >> 1;
                    if (port.isInputPinHigh(pin, 0))
                    {
                        val += 128;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// Sets the direction of each wired slot from value's bits: a 0 bit makes the pin an input
        /// and a 1 bit makes it an output. Unlike setPort, value shifts only on wired slots, so -1
        /// slots consume no bit; the return value is 0 in every case.
        /// </summary>
        private int setTris(int[] pins, int value)
        {
            int val = 0;
            for (int i = 0; i < 8; i++)
            {
                int pin = pins[i];
                if (pin != -1)
                {
                    if ((value & 1) == 0)
                    {
                        port.setPinAsInput(pin, 0);
                    }
                    else
                    {
                        port.setPinAsOutput(pin, 0);
                    }
                    value = value >> 1;
                }
            }
            return val;
        }

        private int getTris(int[] pins)
        {
            return 0;
        }

        /// <summary>
        /// This method is needed because the LCDPrinter is agnostic on Address generation on different microcontrollers
        /// This situation makes it possible to create lcd instances tailored to different microcontroller addressing 
        /// patterns. The microcontroler sepcific variant (the pins array) is defined in the compatibility class and 
        /// then its address generation method is initialised in thte LCD object instantiation
        /// </summary>
        /// <param name="pins"></param>
        /// <returns></returns>
        public virtual LCDPrinter createLCD(int[] pins)
        {
            // Normalises the pin list to at least seven entries. A list of six gets -1 inserted
            // after its first two pins, so {a,b,c,d,e,f} becomes {a,b,-1,c,d,e,f}. Other short
            // lists keep their order and are padded with zeros at the end, and lists of eight or
            // more are copied unchanged.
            if (pins.Length <= 7)
            {
                int[] t = new int[7];
                int j = 0;
                int len = pins.Length;
                for (int k = 0; k < len; k++)
                {
                    t[j++] = pins[k];
                    if (len == 6 && j == 2)// inject a pin to represent a non connection to the speed connector
                        t[j++] = -1;
                }

                return new LCDPrinter(this, t);
            }
            else
            {
                int[] t = new int[pins.Length];
                for (int i = 0; i < pins.Length; i++)
                {
                    t[i] = pins[i];
                }
                return new LCDPrinter(this, t);
            }
        }


        /// <summary>
        /// Translates a logical analog id to a physical pin: any pin of 100 or more becomes
        /// A0Offset + (pin - 100), and smaller numbers pass through, so calling it again on an
        /// already-mapped pin below 100 changes nothing.
        /// </summary>
        public int mapAnalogPins(int pin)
        {
            if (pin >= BelnonorDUO.A0)
            {
                return (A0Offset + (pin - A0));
            }
            return pin;
        }


        /// <summary>
        /// Does nothing until setPeripheralFactory has set _portImpl; only OUTPUT (0), INPUT (1,
        /// also INPUT_PULLUP) and ANALOG_OUTPUT (1024) have an effect, and any other mode is
        /// ignored.
        /// </summary>
        public virtual void pinMode(int pin, int mode)
        {
            if (_portImpl != null)
            {
                pin = mapAnalogPins(pin);

                switch (mode)
                {
                    case OUTPUT:
                        port.setPinAsOutput(pin, 0);
                        break;
                    case INPUT:
                        port.setPinAsInput(pin, 0);
                        break;

                    case ANALOG_OUTPUT:

                        port.setPinAsAnalogOutput(pin, 0);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Converts the flag to HIGH or LOW and delegates; the int overload maps the pin again,
        /// which leaves it unchanged once it is below 100.
        /// </summary>
        public virtual void digitalWrite(int pin, bool high)
        {
            pin = mapAnalogPins(pin);
            if (high)
                digitalWrite(pin, HIGH);
            else
                digitalWrite(pin, LOW);
        }

        /// <summary>
        /// Only bit 0 of high counts, so 2 writes low and 3 writes high; unwired pins and calls
        /// made before a port exists are silently ignored, and exceptions from the port are
        /// swallowed.
        /// </summary>
        public void digitalWrite(int pin, int high)
        {
            if (_portImpl != null)
            {
                pin = mapAnalogPins(pin);
                if (_portImpl.IsWiredPin(pin))
                {
                    try
                    {
                        port.setPin((high & 1) != 0, pin, 0);
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Reads a wired pin as HIGH or LOW; it returns 0 for unwired pins or calls made before a
        /// port exists, and LOW if the port throws.
        /// </summary>
        public int digitalRead(int pin)
        {

            pin = mapAnalogPins(pin);
            if (_portImpl != null)
            {
                if (_portImpl.IsWiredPin(pin))
                {
                    // Stops any PWM output on the pin, including a tone playing there, before
                    // sampling; getPWM creates a wrapper first if the pin has none.
                    getPWM(pin).stop();
                    try
                    {
                        return port.isPinHigh(pin, 0) ? HIGH : LOW;
                    }
                    catch (Exception e)
                    {
                        return LOW;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Each call advances the simulated clock by 20 microseconds before reading it, so a loop
        /// that only polls millis still sees time move; theTime must already exist, so
        /// setPeripheralFactory must have run with a port.
        /// </summary>
        public virtual long millis()
        {
            theTime.consumeTime(20 * microsecond);
            return theTime.currentTimeMillis();
        }

        /// <summary>
        /// Second half of pulseIn's edge state machine, run on every voltage change of the
        /// registered pin. While waitForStart is set, it waits for the pin to reach pulseEdge and
        /// then records the start time. While waitForEnd is set, it waits for the pin to leave that
        /// level and then ends pulseIn's wait early through notifyExitWait.
        /// </summary>
        public virtual void notifyVoltageChanged(IOpenBELNONORVoltage v)
        {
            if (waitForStart)
            {
                if (pulsePin.BooleanVoltage == pulseEdge)
                {
                    pulseStartTime = theTime.currentTimeMicros();
                    waitForStart = false;
                }
            }
            else if (waitForEnd)
            {
                if (pulsePin.BooleanVoltage != pulseEdge)
                {
                    waitForEnd = false;
                    theTime.notifyExitWait();
                }
            }
        }

        public virtual void notifyPWMChanged(IOpenBELNONORVoltage v, int duty)
        {

        }
        /**
         * 
         * WARNING! THis method will not work correctly in systems with concurrency!
         * It varies from the Arduino syntax because we need to tell the simulator
         * what to wait for 
         * 
         * */
        internal long markPulseTimeout = 0;
        internal long pulseStartTime = 0;
        internal long pulseEndTime = 0;
        internal bool pulseEdge = false;
        internal IOpenBELNONORVoltage pulsePin = null;
        internal bool waitForStart = false;
        internal bool waitForEnd = false;


        /// <summary>
        /// Measures, in microseconds of simulated time, how long the pin stays at the level given
        /// by pulseEdge (any nonzero value means high). It registers this object as a voltage
        /// listener, arms both wait flags and blocks on the clock for up to timeout;
        /// notifyVoltageChanged clears the flags and can end the wait early.
        /// </summary>
        public virtual long pulseIn(int pin, int pulseEdge, int timeout)
        {
            try
            {
                LocalPortImplementation localPort = ((PortIOImplementation)port).Ports[0];

                pulsePin = localPort.getPinVoltage(pin);
                // An unknown pin yields 0 without any listener being registered.
                if (pulsePin == null)
                {
                    return 0;
                }
                this.pulseEdge = pulseEdge != 0;
                pulsePin.RegisterAsVoltageListener(this);
                waitForStart = true;
                waitForEnd = true;
                markPulseTimeout = theTime.currentTimeMicros();
                theTime.waitForTimeOut(timeout);
                pulsePin.UnRegisterAsVoltageListener(this);
                // A flag that is still set means the start or end edge never arrived before the
                // timeout, which reports 0; any exception also reports 0.
                if (waitForEnd || waitForStart)
                    return 0;
                // Elapsed time since the start edge; for example, a start at 1000 µs and a wait
                // ending at 1250 µs gives 250.
                return theTime.currentTimeMicros() - pulseStartTime;

            }
            catch (Exception e)
            {
            }
            return 0;
        }

        /// <summary>
        /// The default timeout of 1000000 is in the unit that delay uses after multiplying
        /// milliseconds by 1000, so it equals 1000 ms.
        /// </summary>
        public virtual long pulseIn(int pin, int pulseEdge)
        {
            return pulseIn(pin, pulseEdge, 1000000);
        }

        public virtual long micros()
        {
            return theTime.currentTimeMicros();
        }

        /// <summary>
        /// NextDouble lies in [0, 1), so random(max) falls in [0, max) and random(min, max) in
        /// [min, max) when max exceeds min; random(10) can return 0 to 9.
        /// </summary>
        public virtual long random(long max)
        {
            return (long)(rand.NextDouble() * max);
        }

        public virtual int random(int max)
        {
            return (int)(rand.NextDouble() * max);
        }

        public virtual int random(int min, int max)
        {
            return min + (int)((max - min) * rand.NextDouble());
        }

        public virtual long random(long min, long max)
        {
            return min + (long)((max - min) * rand.NextDouble());
        }

        /// <summary>
        /// Replaces the generator so the same seed repeats the same sequence; the long seed is
        /// truncated to int.
        /// </summary>
        public virtual void randomSeed(long seed)
        {
            rand = new System.Random((int)seed);
        }

        public virtual void delay(int delayMillis)
        {
            delay((long)delayMillis);
        }

        /// <summary>
        /// Does nothing until a port exists. Otherwise it waits 1000 times the millisecond count on
        /// the clock, which is the unit that delayMicroseconds passes directly. It then runs
        /// CheckTimeouts, so a timed tone that expired during the wait is stopped.
        /// </summary>
        public override void delay(long delayMillis)
        {
            if (_portImpl != null)
            {
                theTime.waitForTimeOut(1000 * delayMillis);
                CheckTimeouts();
            }
        }

        /// <summary>
        /// Stops the active tone once the clock passes toneTimeMarker; an untimed tone has the
        /// marker at Double.MaxValue and never expires here. The base checks run afterwards in
        /// every case.
        /// </summary>
        public override void CheckTimeouts()
        {
            if (theTime != null)
            {
                double now = theTime.currentTime();
                if (tonePin != null)
                {
                    if (now > toneTimeMarker)
                    {
                        noTone();
                    }
                }
            }
            base.CheckTimeouts();
        }

        public virtual void delayMicroseconds(long delay)
        {
            if (_portImpl != null)
            {
                theTime.waitForTimeOut(delay);

                CheckTimeouts();
            }
        }

        /// <summary>
        /// Creates and caches one PWM wrapper per physical pin on first use, so tone, analogWrite,
        /// analogRead and digitalRead all share the same object for a pin.
        /// </summary>
        private PWMPeripheralPin getPWM(int pin)
        {
            if (pwmPins[pin] == null)
            {
                pwmPins[pin] = new PWMPeripheralPin(getPeripheralFactory().createPWM(pin, 0));
            }
            return pwmPins[pin];
        }

        /// <summary>
        /// Plays an untimed tone. The first call claims the pin, and while a tone is active, calls
        /// for any other pin are ignored until noTone releases it.
        /// </summary>
        public virtual void tone(int pin, int frequency)
        {
            if (_portImpl != null)
            {
                if (_portImpl.IsWiredPin(pin))
                {
                    if (tonePin == null)
                    {
                        tonePin = getPWM(pin);
                        tonePinNo = pin;
                    }
                    if (tonePin != null)
                    {
                        if (pin == tonePinNo)
                        {
                            // Frequency is clamped to 31..10000, so 20 plays as 31 and 20000 plays
                            // as 10000.
                            tonePin.tone(Math.Min(10000, Math.Max(frequency, 31)));
                            toneTimeMarker = Double.MaxValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the two-argument tone, but sets toneTimeMarker to now plus the duration in
        /// milliseconds converted to clock units; for example, 250 becomes now + 0.25. The tone
        /// stops only when CheckTimeouts runs, which delay and delayMicroseconds do after each
        /// wait.
        /// </summary>
        public virtual void tone(int pin, int frequency, int duration)
        {
            if (_portImpl != null)
            {
                if (_portImpl.IsWiredPin(pin))
                {
                    if (tonePin == null)
                    {
                        tonePin = getPWM(pin);
                        tonePinNo = pin;
                    }
                    if (tonePin != null)
                    {
                        if (pin == tonePinNo)
                        {
                            tonePin.tone(Math.Min(10000, Math.Max(frequency, 31)));
                            //use time to mark time
                            toneTimeMarker = theTime.currentTime() + duration * millisecond;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The long overloads truncate to int before delegating.
        /// </summary>
        public virtual void tone(int pin, long frequency, int duration)
        {
            tone(pin, (int)frequency, duration);
        }

        public virtual void tone(int pin, int frequency, long duration)
        {
            tone(pin, frequency, (int)duration);
        }

        public virtual void tone(int pin, long frequency, long duration)
        {
            tone(pin, (int)frequency, (int)duration);
        }
        /// <summary>
        /// Linear rescale using integer arithmetic that truncates: map(512, 0, 1023, 0, 255)
        /// computes 512 * 255 / 1023 = 127. An empty input range returns 0.
        /// </summary>
        public virtual int map(int x, int in_min, int in_max, int out_min, int out_max)
        {
            try
            {
                if ((in_max - in_min) == 0) return 0;
                return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
            }
            catch (Exception e)
            {
                //divide by 0 
                return 0;
            }
        }

        /// <summary>
        /// In the long version, an empty input range raises DivideByZeroException, which is caught
        /// and turned into 0.
        /// </summary>
        public virtual long map(long x, long in_min, long in_max, long out_min, long out_max)
        {
            try
            {
                return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
            }
            catch (Exception e)
            {
                //divide by 0 
                return 0;
            }
        }

        /// <summary>
        /// Checks the lower bound first, so when a exceeds b, any x below a returns a.
        /// </summary>
        public virtual int constrain(int x, int a, int b)
        {
            if (x < a)
            {
                return a;
            }
            else
            {
                if (x > b)
                {
                    return b;
                }
                else
                {
                    return x;
                }
            }
        }
        /// <summary>
        /// Ignored unless pin is the pin currently playing a tone.
        /// </summary>
        public virtual void noTone(int pin)
        {
            if (pin == tonePinNo)
                noTone();
        }
        /// <summary>
        /// Stops and releases the tone pin so a later tone call can claim any pin; it does nothing
        /// when no tone is active.
        /// </summary>
        public virtual void noTone()
        {
            if (tonePin != null)
            {
                tonePinNo = -1;
                tonePin.stop();
                tonePin = null;
            }
        }


        /// <summary>
        /// Charges 50 microseconds of clock time, then reduces pin to a channel index: A2 (102)
        /// gives 2, physical pin 16 with A0Offset 14 gives 2, and a plain 2 stays 2. The wiring
        /// test uses the physical pin A0Offset + channel, and a sample is taken only when the
        /// channel passes the range check; otherwise the result is 0. theTime is used before the
        /// port check, so setPeripheralFactory must have run with a port.
        /// </summary>
        public virtual int analogRead(int pin)
        {
            theTime.consumeTime(50 * microsecond);
            if (pin >= BelnonorDUO.A0)
            {
                pin = pin - A0;
            }
            else if (pin >= A0Offset)
            {
                pin = pin - A0Offset;
            }

            if (_portImpl != null)
            {
                if (_portImpl.IsWiredPin(pin + A0Offset))
                {
                    int v = getPWM(pin + A0Offset).Duty;
                    if (pin >= 0 && pin <= adcChannels)
                    {
                        adc.setChannel(pin);
                        return adc.getSample();
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Maps the pin and charges 50 microseconds. On a wired pin it then sets the PWM duty and
        /// mirrors the low 8 bits of value as a voltage fraction: 128 gives 0.5, 255 gives about
        /// 0.996, and 256 wraps to 0.
        /// </summary>
        public virtual void analogWrite(int pin, int value)
        {
            pin = mapAnalogPins(pin);
            theTime.consumeTime(50 * microsecond);
            if (_portImpl != null)
            {
                if (_portImpl.IsWiredPin(pin))
                {
                    getPWM(pin).duty(value);
                    _portImpl.getPinVoltage(pin).VoltagePWM = (value & 0xff) / 256.0;
                }
            }
        }

        /* Example I2C device config XMLDefine the connection to I2C device (which slave address it uses) and what Class -
         * * defined in uVM.jar - implements it's behaviour.#
         * <SPIDevice Name="ADC 1" slaveSelectPin="48" device="com.solvaria.sim.components.AD676xCircuitBehavioural"/>	
         * */
        public static void AddConfigHint(string name, Object config)
        {
            // Appends the name and its config as two consecutive entries, so the list alternates
            // name, config, name, config.
            configHints.Add(name);
            configHints.Add(config);
        }
        public void initialiseConfig()
        {
        }

        #endregion

        #region ctype
        //c type mapping and others
        //reference http://www.cplusplus.com/reference/
        public virtual bool isAlpha(int c)
        {
            // Counts ASCII letters only; codes outside 65-90 and 97-122, including accented
            // characters, are not letters.
            return isLowerCase(c) || isUpperCase(c);
        }
        public virtual bool isDigit(int c)
        {
            return (48 <= c) && (c <= 57);
        }
        public virtual bool isAlphaNumeric(int c)
        {
            return isAlpha(c) || isDigit(c);
        }
        /// <summary>
        /// Accepts only tab (9) and space (32); isSpace below also accepts line feed, form feed and
        /// carriage return.
        /// </summary>
        public virtual bool isWhitespace(int c)
        {
            return c == 9 || c == 32;
        }
        public virtual bool isSpace(int c)
        {
            return c == 9 || c == 10 || c == 12 || c == 13 || c == 32;
        }
        public virtual bool isLowerCase(int c)
        {
            return (97 <= c) && (c <= 122);
        }
        public virtual bool isUpperCase(int c)
        {
            return (65 <= c) && (c <= 90);
        }
        /// <summary>
        /// Upper and lower case ASCII letters differ by 32, so 'A' (65) becomes 'a' (97); other
        /// codes pass through unchanged, and toUpperCase does the reverse.
        /// </summary>
        public virtual int toLowerCase(int c)
        {
            if (isUpperCase(c))
            {
                return c + 32;
            }
            return c;
        }
        public virtual int toUpperCase(int c)
        {
            if (isLowerCase(c))
            {
                return c - 32;
            }
            return c;
        }
        public virtual bool isHexadecimalDigit(int c)
        {
            // Accepts 0-9, a-f and A-F.
            return (48 <= c && c <= 57) || (97 <= c && c <= 102) || (65 <= c && c <= 70);
        }
        public virtual bool isAscii(int c)
        {
            return c >= 0 && c <= 127;
        }
        public virtual bool isPunct(int c)
        {
            // Any visible ASCII character that is not a letter counts, digits included.
            return c > 32 && c < 127 && !isAlpha(c) && !isSpace(c);
        }
        /// <summary>
        /// Space and every code from 33 to 126 count as printable, since isPunct covers all visible
        /// non-letters. isControl is the negation, so negative values, 127 and codes above it are
        /// control characters.
        /// </summary>
        public virtual bool isPrintable(int c)
        {
            return c == 32 || isAlphaNumeric(c) || isPunct(c);
        }
        public virtual bool isControl(int c)
        {
            return !isPrintable(c);
        }
        public virtual bool isGraph(int c)
        {
            return isAlphaNumeric(c) || isPunct(c);
        }

        #endregion

        #region C/C++ like math functions
        public virtual int max(int a, int b)
        {
            return Math.Max(a, b);
        }
        public virtual int min(int a, int b)
        {
            return Math.Min(a, b);
        }
        public virtual int abs(int a)
        {
            return Math.Abs(a);
        }
        public virtual long max(long a, long b)
        {
            return Math.Max(a, b);
        }
        public virtual long min(long a, long b)
        {
            return Math.Min(a, b);
        }


        public virtual long abs(long a)
        {
            return Math.Abs(a);
        }
        public virtual double max(double a, double b)
        {
            return Math.Max(a, b);
        }

        public virtual double min(double a, double b)
        {
            return Math.Min(a, b);
        }

        public virtual double abs(double a)
        {
            return Math.Abs(a);
        }

        public virtual double exp(double exponent)
        {
            return Math.Exp(exponent);
        }
        public virtual float exp(float exponent)
        {
            return (float)Math.Exp(exponent);
        }
        public virtual double log(double exponent)
        {
            return Math.Log(exponent);
        }
        public virtual float log(float exponent)
        {
            return (float)Math.Log(exponent);
        }
        public virtual double pow(double base_Renamed, double exponent)
        {
            return Math.Pow(base_Renamed, exponent);
        }
        public virtual float pow(float base_Renamed, float exponent)
        {
            return (float)Math.Pow(base_Renamed, exponent);
        }
        public virtual double sqrt(double x)
        {
            return Math.Sqrt(x);
        }
        public virtual float sqrt(float x)
        {
            return (float)Math.Sqrt(x);
        }
        /// <summary>
        /// The int and long overloads return float, so results for large inputs keep only float
        /// precision.
        /// </summary>
        public virtual float sqrt(long x)
        {
            return (float)Math.Sqrt(x);
        }
        public virtual float sqrt(int x)
        {
            return (float)Math.Sqrt(x);
        }
        public virtual float sin(float x)
        {
            return (float)Math.Sin(x);
        }
        public virtual double sin(double x)
        {
            return Math.Sin(x);
        }
        public virtual float cos(float x)
        {
            return (float)Math.Cos(x);
        }
        public virtual double cos(double x)
        {
            return Math.Cos(x);
        }
        public virtual float tan(float x)
        {
            return (float)Math.Tan(x);
        }
        public virtual double tan(double x)
        {
            return Math.Tan(x);
        }
        public virtual float atan(float x)
        {
            return (float)Math.Atan(x);
        }
        public virtual double atan(double x)
        {
            return Math.Atan(x);
        }
        public virtual float atan2(float y, float x)
        {
            return (float)Math.Atan2(y, x);
        }
        public virtual double atan2(double y, double x)
        {
            return Math.Atan2(y, x);
        }

        #endregion

        #region messy crap
        /// <summary>
        /// Keeps the low 8 bits and returns them as a signed byte, so 0x1FF gives 0xFF, which reads
        /// as -1 in an unchecked context.
        /// </summary>
        public virtual SByte lowByte(int x)
        {
            return (SByte)(x & 0xff);
        }

        public virtual SByte lowByte(long x)
        {
            return (SByte)(((int)x) & 0xff);
        }
        /// <summary>
        /// Returns bits 8 to 15 of x, so highByte(0x1234) is 0x12; the long overloads first
        /// truncate to int.
        /// </summary>
        public virtual SByte highByte(int x)
        {
            return (SByte)((x >> 8) & 0xff);
        }

        public virtual SByte highByte(long x)
        {
            return (SByte)((((int)x) >> 8) & 0xff);
        }
        //various tools for bit manipulation
        public virtual int bitRead(int x, int bit)
        {
            // Bit positions count from 0 at the least significant bit, so bitRead(6, 1) is 1.
            return (x >> bit) & 1;
        }

        public virtual int bitRead(long x, int bit)
        {
            return bitRead((int)x, bit);
        }

        public virtual int bitSet(int x, int bit)
        {
            return x | (1 << (bit));
        }

        public virtual int bitSet(long x, int bit)
        {
            return bitSet((int)x, bit);
        }

        /// <summary>
        /// Setting the bit and then toggling it always leaves it clear: bitClear(10, 1) computes 10
        /// | 2 = 10, then 10 ^ 2 = 8.
        /// </summary>
        public virtual int bitClear(int x, int bit)
        {
            return ((x | (1 << (bit))) ^ (1 << (bit)));
        }

        public virtual int bitClear(long x, int bit)
        {
            return bitClear((int)x, bit);
        }

        /// <summary>
        /// Returns only the mask for bit; x does not affect the result, so bit(0, 3) is 8.
        /// </summary>
        public virtual int bit(int x, int bit)
        {
            return (1 << (bit));
        }

        public virtual int bit(long x, int bit)
        {
            return this.bit((int)x, bit);
        }

        public string replace(string src, string replace, string replaceWith)
        {
            return src.Replace(replace, replaceWith);
        }


        public void BELNONORWait()
        {
        }
        public void BELNONORInit(int pin)
        {
        }

        #endregion
        #region spi suff


        //Add in missing methods from arduino 16xx Sketch to clike
        public virtual void shiftOut(int pinDAT, int pinCLK, bool msb, int data)
        {//data is bits sent MTMSKL

            // Sends the low 8 bits of data on pinDAT, clocking each bit by driving pinCLK low,
            // setting the data line and then driving pinCLK high. With msb true, bit 7 goes first;
            // otherwise bit 0 goes first, so data 0x03 goes out as 0,0,0,0,0,0,1,1 or as
            // 1,1,0,0,0,0,0,0. The clock is left high afterwards.
            if (msb == true)
            {

                for (int i = 0; i < 8; i++)
                {
                    digitalWrite(pinCLK, LOW);

                    if ((data & 128) == 0)
                    {
                        digitalWrite(pinDAT, LOW);
                    }
                    else
                    {
                        digitalWrite(pinDAT, HIGH);
                    }

                    digitalWrite(pinCLK, HIGH);
                    data = data << 1;
                }
            }
            else
            {
                for (int i = 0; i < 8; i++)
                {
                    digitalWrite(pinCLK, LOW);

                    if ((data & 1) == 0)
                    {
                        digitalWrite(pinDAT, LOW);
                    }
                    else
                    {
                        digitalWrite(pinDAT, HIGH);
                    }

                    digitalWrite(pinCLK, HIGH);
                    data = data >> 1;
                }
            }
        }
        
        #endregion

        public virtual String String()
        {
            return "";
        }
        public virtual String String(long v)
        {
            return "" + v;
        }
        public virtual String String(int v)
        {
            return "" + v;
        }
        public virtual String String(char v)
        {
            return "" + v;
        }

        /// <summary>
        /// One formatter is shared by the two formatting String overloads, which read brq.Result
        /// right after printing, so overlapping calls would mix their results.
        /// </summary>
        protected lornedex.compatibility.arduino.StringPrintFormatter brq = new lornedex.compatibility.arduino.StringPrintFormatter();

        /// <summary>
        /// The long overload below truncates the value to int before formatting.
        /// </summary>
        public virtual String String(int val, int format)
        {
            brq.print(val, format);
            return brq.Result;
        }
        public virtual String String(long val, int format)
        {
            brq.print((int)val, format);
            return brq.Result;
        }

        public virtual String String(String str)
        {
            return str;
        }


    }
}
