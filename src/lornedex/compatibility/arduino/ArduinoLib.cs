/*
 * Gives script code a flat set of Arduino-style constants and functions, nearly all of which
 * forward unchanged to the Arduino passed to the constructor, so results, ranges and errors come
 * from that object. Only the parameterless String and String(string) answer on their own, and
 * interruptPinChanged, keypadEvent, serialEvent and BELNONORWait do nothing here. Every method is
 * virtual except word, memset and BELNONORWait, so a subclass can replace almost any behavior. The
 * class is COM-visible, so its public members can also be reached through COM.
 */
using System;
using System.Runtime.InteropServices;
namespace lornedex.compatibility.arduino
{
  [ComVisible(true)]
	public class ArduinoLib
	{
		/// <summary>
		/// Target of every forwarding call; the constructor stores it without a null check, so a
		/// null parent only shows up as a NullReferenceException on the first forwarded call.
		/// </summary>
		private Arduino parent;
		private const int INTERRUPT0_PIN = 2;
		private const int INTERRUPT1_PIN = 3;
		public const int FILE_READ = 0x1;
		public const int FILE_WRITE = 0x2;
		/// <summary>
		/// A0 to A15 run from 100 to 115 (An is 100 + n), well above digital numbers such as the
		/// interrupt pins 2 and 3; plcLib reuses 100 to 103 and 106 to 109 for its inputs.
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
		/// NO_KEY and KEY_IDLE both hold the character zero, so a comparison cannot tell them
		/// apart; the key states then count up to KEY_HOLD at 3.
		/// </summary>
		public const System.Char NO_KEY = '\0';
		public const char KEY_IDLE = '\x0000';
		public const char KEY_PRESSED = '\x0001';
		public const char KEY_RELEASED = '\x0002';
		public const char KEY_HOLD = '\x0003';
		/// <summary>
		/// HIGH equals OUTPUT (1) and LOW equals INPUT (0), so a swapped argument still compiles
		/// and passes the same number; the values match ArduinoType's constants of the same names.
		/// </summary>
		public const int HIGH = 0x1;
		public const int LOW = 0x0;
		public const int OUTPUT = 0x1;
		public const int INPUT = 0x0;
		/// <summary>
		/// CHANGE, RISING and FALLING (2 to 4) are the values meant for the mode argument of
		/// attachInterrupt.
		/// </summary>
		public const int CHANGE = 0x2;
		public const int RISING = 0x3;
		public const int FALLING = 0x4;
		/// <summary>
		/// BIN to HEX (2 to 5) carry the same values as in ArduinoType, which also has BYTE at 1;
		/// this class has no BYTE.
		/// </summary>
		public const int BIN = 0x2;
		public const int OCT = 0x3;
		public const int DEC = 0x4;
		public const int HEX = 0x5;
		
		public ArduinoLib(Arduino parent)
		{
			this.parent = parent;
		}
		
		/// <summary>
		/// Passes the interrupt number, the handler name as a string and the mode straight to the
		/// parent; nothing here checks the number or the mode.
		/// </summary>
		public virtual void  attachInterrupt(int interruptNo, string function, int mode)
		{
			parent.attachInterrupt(interruptNo, function, mode);
		}
		
		/// <summary>
		/// Empty hooks, like keypadEvent and serialEvent below, that a subclass overrides; calling
		/// the base versions has no effect.
		/// </summary>
		public virtual void  interruptPinChanged(double elapsedTime)
		{
		}
		
		public virtual void  keypadEvent(char eKey)
		{
		}
		
		protected internal virtual void  serialEvent()
		{
		}
		
		/// <summary>
		/// Returns the empty string without calling the parent, just as String(string) below
		/// returns its argument unchanged, so null stays null.
		/// </summary>
		public virtual System.String String()
		{
			return "";
		}
		
		public virtual System.String String(int v)
		{
			return parent.String(v);
		}
		
		public virtual System.String String(int val, int format)
		{
			return parent.String(val, format);
		}
		
		public virtual System.String String(long val, int format)
		{
			return parent.String(val, format);
		}
		
		public virtual System.String String(System.String str)
		{
			return str;
		}

		/// <summary>
		/// The DDR, PORT and PIN accessors for ports D, C and B each pass one int to or from the
		/// parent; the PIN registers have getters only.
		/// </summary>
		public virtual void  set_DDRD(int value_Renamed)
		{
			parent.set_DDRD(value_Renamed);
		}
		
		public virtual int get_DDRD()
		{
			return parent.get_DDRD();
		}
		
		public virtual void  set_PORTD(int value_Renamed)
		{
			parent.set_PORTD(value_Renamed);
		}
		
		public virtual int get_PORTD()
		{
			return parent.get_PORTD();
		}
		
		public virtual int get_PIND()
		{
			return parent.get_PIND();
		}
		
		public virtual void  set_DDRC(int value_Renamed)
		{
			parent.set_DDRC(value_Renamed);
		}
		
		public virtual int get_DDRC()
		{
			return parent.get_DDRC();
		}
		
		public virtual void  set_PORTC(int value_Renamed)
		{
			parent.set_PORTC(value_Renamed);
		}
		
		public virtual int get_PORTC()
		{
			return parent.get_PORTC();
		}
		
		public virtual int get_PINC()
		{
			return parent.get_PINC();
		}
		
		public virtual void  set_DDRB(int value_Renamed)
		{
			parent.set_DDRB(value_Renamed);
		}
		
		public virtual int get_DDRB()
		{
			return parent.get_DDRB();
		}
		
		public virtual void  set_PORTB(int value_Renamed)
		{
			parent.set_PORTB(value_Renamed);
		}
		
		public virtual int get_PORTB()
		{
			return parent.get_PORTB();
		}
		
		public virtual int get_PINB()
		{
			return parent.get_PINB();
		}
		
		/// <summary>
		/// pinMode and the digital and analog read and write calls forward pin numbers as given, so
		/// a 100-based analog number reaches the parent unchanged.
		/// </summary>
		public virtual void  pinMode(int pin, int mode)
		{
			parent.pinMode(pin, mode);
		}
		
		/// <summary>
		/// Two digitalWrite overloads take either a bool or HIGH/LOW as an int; the static type of
		/// the argument picks which one runs.
		/// </summary>
		public virtual void  digitalWrite(int pin, bool high)
		{
			parent.digitalWrite(pin, high);
		}
		
		public virtual void  digitalWrite(int pin, int high)
		{
			parent.digitalWrite(pin, high);
		}
		
		public virtual int digitalRead(int pin)
		{
			return parent.digitalRead(pin);
		}
		
		public virtual long millis()
		{
			return parent.millis();
		}
		
		public virtual long pulseIn(int pin, int pulseEdge)
		{
			return parent.pulseIn(pin, pulseEdge);
		}
		
		public virtual long micros()
		{
			return parent.micros();
		}
		
		/// <summary>
		/// The four random overloads are chosen by argument type, so random(10) and random(10L)
		/// reach different parent methods and return int and long respectively.
		/// </summary>
		public virtual long random(long max)
		{
			return parent.random(max);
		}
		
		public virtual int random(int max)
		{
			return parent.random(max);
		}
		
		public virtual int random(int min, int max)
		{
			return parent.random(min, max);
		}
		
		public virtual long random(long min, long max)
		{
			return parent.random(min, max);
		}
		
		public virtual void  randomSeed(long seed)
		{
			parent.randomSeed(seed);
		}
		
		/// <summary>
		/// Only delay goes through the LornedexRunnable cast, so the parent must implement it or
		/// this throws InvalidCastException.
		/// </summary>
		public virtual void  delay(long delay)
		{
			parent.delay(delay);
		}
		
		public virtual void  delayMicroseconds(long delay)
		{
			parent.delayMicroseconds(delay);
		}
		
		/// <summary>
		/// The tone overloads cover each mix of int and long frequency and duration; the all-int
		/// one sits further down after constrain, and all of them forward unchanged.
		/// </summary>
		public virtual void  tone(int pin, int frequency)
		{
			parent.tone(pin, frequency);
		}
		
		public virtual void  tone(int pin, long frequency, int duration)
		{
			parent.tone(pin, frequency, duration);
		}
		
		public virtual void  tone(int pin, int frequency, long duration)
		{
			parent.tone(pin, frequency, duration);
		}
		
		public virtual void  tone(int pin, long frequency, long duration)
		{
			parent.tone(pin, frequency, duration);
		}
		
		/// <summary>
		/// map and constrain forward to the parent; ArduinoType has its own versions of both with
		/// the integer arithmetic written out.
		/// </summary>
		public virtual int map(int x, int in_min, int in_max, int out_min, int out_max)
		{
			return parent.map(x, in_min, in_max, out_min, out_max);
		}
		
		public virtual long map(long x, long in_min, long in_max, long out_min, long out_max)
		{
			return parent.map(x, in_min, in_max, out_min, out_max);
		}
		
		public virtual int constrain(int x, int a, int b)
		{
			return parent.constrain(x, a, b);
		}
		
		public virtual void  tone(int pin, int frequency, int duration)
		{
			parent.tone(pin, frequency, duration);
		}
		
		public virtual int analogRead(int pin)
		{
			return parent.analogRead(pin);
		}
		
		public virtual void  analogWrite(int pin, int value_Renamed)
		{
			parent.analogWrite(pin, value_Renamed);
		}
		
		/// <summary>
		/// The character tests and case conversions take an int code and return the parent's answer
		/// unchanged.
		/// </summary>
		public virtual bool isAlpha(int c)
		{
			return parent.isAlpha(c);
		}
		
		public virtual bool isDigit(int c)
		{
			return parent.isDigit(c);
		}
		
		public virtual bool isAlphaNumeric(int c)
		{
			return parent.isAlphaNumeric(c);
		}
		
		public virtual bool isWhitespace(int c)
		{
			return parent.isWhitespace(c);
		}
		
		public virtual bool isSpace(int c)
		{
			return parent.isSpace(c);
		}
		
		public virtual bool isLowerCase(int c)
		{
			return parent.isLowerCase(c);
		}
		
		public virtual bool isUpperCase(int c)
		{
			return parent.isUpperCase(c);
		}
		
		public virtual int toLowerCase(int c)
		{
			return parent.toLowerCase(c);
		}
		
		public virtual int toUpperCase(int c)
		{
			return parent.toUpperCase(c);
		}
		
		public virtual bool isHexadecimalDigit(int c)
		{
			return parent.isHexadecimalDigit(c);
		}
		
		public virtual bool isAscii(int c)
		{
			return parent.isAscii(c);
		}
		
		public virtual bool isPunct(int c)
		{
			return parent.isPunct(c);
		}
		
		public virtual bool isPrintable(int c)
		{
			return parent.isPrintable(c);
		}
		
		public virtual bool isControl(int c)
		{
			return parent.isControl(c);
		}
		
		public virtual bool isGraph(int c)
		{
			return parent.isGraph(c);
		}
		
		public virtual int max(int a, int b)
		{
			return parent.max(a, b);
		}
		
		public virtual int min(int a, int b)
		{
			return parent.min(a, b);
		}
		
		public virtual int abs(int a)
		{
			return parent.abs(a);
		}
		
		/// <summary>
		/// The math wrappers come in float and double pairs; sqrt also has int and long overloads
		/// that return float, so an integer argument never picks the double version.
		/// </summary>
		public virtual System.Double pow(System.Double base_Renamed, System.Double exponent)
		{
			return parent.pow(base_Renamed, exponent);
		}
		
		public virtual float pow(float base_Renamed, float exponent)
		{
			return parent.pow(base_Renamed, exponent);
		}
		
		public virtual System.Double sqrt(System.Double x)
		{
			return parent.sqrt(x);
		}
		
		public virtual float sqrt(float x)
		{
			return parent.sqrt(x);
		}
		
		public virtual float sqrt(long x)
		{
			return parent.sqrt(x);
		}
		
		public virtual float sqrt(int x)
		{
			return parent.sqrt(x);
		}
		
		public virtual float sin(float x)
		{
			return parent.sin(x);
		}
		
		public virtual System.Double sin(System.Double x)
		{
			return parent.sin(x);
		}
		
		public virtual float cos(float x)
		{
			return parent.cos(x);
		}
		
		public virtual System.Double cos(System.Double x)
		{
			return parent.cos(x);
		}
		
		public virtual float tan(float x)
		{
			return parent.tan(x);
		}
		
		public virtual System.Double tan(System.Double x)
		{
			return parent.tan(x);
		}
		
		public virtual float atan(float x)
		{
			return parent.atan(x);
		}
		
		public virtual System.Double atan(System.Double x)
		{
			return parent.atan(x);
		}
		
		public virtual float atan2(float y, float x)
		{
			return parent.atan2(y, x);
		}
		
		public virtual System.Double atan2(System.Double y, System.Double x)
		{
			return parent.atan2(y, x);
		}
		
		/// <summary>
		/// lowByte and highByte return sbyte, a signed type that holds only -128 to 127.
		/// </summary>
		public virtual sbyte lowByte(int x)
		{
			return parent.lowByte(x);
		}
		
		public virtual sbyte lowByte(long x)
		{
			return parent.lowByte(x);
		}
		
		public virtual sbyte highByte(int x)
		{
			return parent.highByte(x);
		}
		
		public virtual sbyte highByte(long x)
		{
			return parent.highByte(x);
		}
		
		/// <summary>
		/// The bit helpers accept int or long values but all return int, so the long overloads
		/// yield an int as well.
		/// </summary>
		public virtual int bitRead(int x, int bit)
		{
			return parent.bitRead(x, bit);
		}
		
		public virtual int bitRead(long x, int bit)
		{
			return parent.bitRead(x, bit);
		}
		
		public virtual int bitSet(int x, int bit)
		{
			return parent.bitSet(x, bit);
		}
		
		public virtual int bitSet(long x, int bit)
		{
			return parent.bitSet(x, bit);
		}
		
		public virtual int bitClear(int x, int bit)
		{
			return parent.bitClear(x, bit);
		}
		
		public virtual int bitClear(long x, int bit)
		{
			return parent.bitClear(x, bit);
		}
		
		public virtual int bit(int x, int bit)
		{
			return parent.bit(x, bit);
		}
		
		public virtual int bit(long x, int bit)
		{
			return parent.bit(x, bit);
		}

		/// <summary>
		/// word, memset and BELNONORWait are not virtual, so a subclass can hide them but cannot
		/// override them; word takes its halves as sbyte, byte or int.
		/// </summary>
		public int word(sbyte msb, sbyte lsb)
		{
			return parent.word(msb, lsb);
		}
		public int word(byte msb, byte lsb)
		{
			return parent.word(msb, lsb);
		}
		public int word(int msb, int lsb)
		{
			return parent.word(msb, lsb);
		}
			
		
		/// <summary>
		/// memset passes the buffer reference itself, so any fill the parent makes lands in the
		/// caller's array.
		/// </summary>
		public void  memset(sbyte[] buffer, int value, int len)
		{
			parent.memset(buffer, value, len);
		}
		public void  memset(sbyte[] buffer, sbyte value, int len)
		{
			parent.memset(buffer, value, len);
		}
		/// <summary>
		/// Has an empty body and makes no parent call, so it returns at once.
		/// </summary>
		public void  BELNONORWait()
		{
		}
	}
}
