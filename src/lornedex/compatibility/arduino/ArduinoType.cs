/*
 * Base class of Arduino-style operations whose hardware calls are placeholders: writes, delays and
 * tones do nothing and reads return -1, while map and constrain compute real results. Every method
 * is virtual so subclasses can replace it, and the EEPROM and Serial fields are never assigned in
 * this class.
 */
using System.Runtime.InteropServices;
namespace lornedex.compatibility.arduino
{
	
	[ComVisible(true)]
	public class ArduinoType
	{
		public const int HIGH = 0x1;
		public const int LOW = 0x0;
		public const int OUTPUT = 0x1;
		public const int INPUT = 0x0;
		public const int BYTE = 0x1;
		public const int BIN = 0x2;
		public const int OCT = 0x3;
		public const int DEC = 0x4;
		public const int HEX = 0x5;
		protected internal EEPROM EEPROM;
		protected internal Serial Serial;
		
		public virtual void  pinMode(int pin, int mode)
		{
		}
		public virtual void  digitalWrite(int pin, int high)
		{
		}
		public virtual int digitalRead(int pin)
		{
			return -1;
		}
		public virtual long millis()
		{
			return -1L;
		}
		public virtual void  delay(long delay)
		{
		}
		public virtual void  tone(int pin, int frequency)
		{
		}
		public virtual void  tone(int pin, long frequency, int duration)
		{
		}
		public virtual void  tone(int pin, int frequency, long duration)
		{
		}
		public virtual void  tone(int pin, long frequency, long duration)
		{
		}
		/// <summary>
		/// Linear rescale in integer arithmetic that truncates toward zero: mapping x=512 from
		/// 0..1023 to 0..255 gives 512*255/1023 = 127 after the fraction is dropped. Equal in_min
		/// and in_max throw DivideByZeroException, and because the product is formed before
		/// dividing it must fit in int.
		/// </summary>
		public virtual int map(int x, int in_min, int in_max, int out_min, int out_max)
		{
			return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
		}
		public virtual long map(long x, long in_min, long in_max, long out_min, long out_max)
		{
			return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
		}
		/// <summary>
		/// Tests the lower bound first: x below a yields a, otherwise x above b yields b, otherwise
		/// x; with a greater than b, x=7, a=10 and b=5 give 10.
		/// </summary>
		public virtual int constrain(int x, int a, int b)
		{
			bool tempBool;
			if (x < a)
			{
				tempBool = true;
			}
			else
			{
				tempBool = false;
			}
			
			int value_Renamed;
			if (tempBool)
			{
				value_Renamed = a;
			}
			else
			{
				bool tempBool2;
				if (x > b)
				{
					tempBool2 = true;
				}
				else
				{
					tempBool2 = false;
				}
				
				if (tempBool2)
				{
					value_Renamed = b;
				}
				else
				{
					value_Renamed = x;
				}
			}
			return value_Renamed;
		}
		public virtual void  tone(int pin, int frequency, int duration)
		{
		}
		public virtual void  noTone()
		{
		}
		public virtual int analogRead(int pin)
		{
			return -1;
		}
		public virtual void  analogWrite(int pin, int value_Renamed)
		{
		}
	}
}
