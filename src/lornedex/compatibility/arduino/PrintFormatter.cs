/*
 * Provides Arduino-style print and println on top of one abstract method, write(byte[], offset,
 * len), which subclasses supply. Every overload turns its value into bytes and routes them there.
 * Strings and print(char[]) use UTF-8, while print(char) and the char and sbyte array write
 * overloads keep each element's low byte. Numbers print as decimal text unless print(int, format)
 * picks another base. Each println appends CR LF after its value. StringPrintFormatter keeps the
 * bytes of its latest write call and decodes them as UTF-8 in Result.
 */
using System;

namespace lornedex.compatibility.arduino
{

	public abstract class PrintFormatter
	{
		public abstract void write(byte[] buf, int offset, int len);

		public void write(int c)
		{
			write(new byte[] {(byte) (c & 0xff)}, 0, 1);
		}

		public void write(string s)
		{
			if (s != null)
			{
				byte[] buf = System.Text.Encoding.UTF8.GetBytes(s);
				write(buf, 0, buf.Length);
			}
		}

		public void write(sbyte[] bytes)
		{
			if (bytes != null)
			{
				write(bytes, bytes.Length);
			}
		}

		/// <summary>
		/// len is clamped to the array length, so a larger len writes the whole array.
		/// </summary>
		public void write(sbyte[] bytes, int len)
		{
			if (bytes != null)
			{
				len = System.Math.Min(len, bytes.Length);
				byte[] data = new byte[len];
				for (int i = 0; i < len; i++)
				{
					data[i] = (byte) bytes[i];
				}
				write(data, 0, len);
			}
		}

		public void write(char[] c)
		{
			if (c != null)
			{
				write(c, c.Length);
			}
		}

		public void write(char[] bytes, int len)
		{
			if (bytes != null)
			{
				len = System.Math.Min(len, bytes.Length);
				byte[] data = new byte[len];
				for (int i = 0; i < len; i++)
				{
					data[i] = (byte) bytes[i];
				}
				write(data, 0, len);
			}
		}

		/// <summary>
		/// Shared scratch space for print(char) and println; only the first two bytes are used.
		/// </summary>
		private byte[] buffer = new byte[10];

		/// <summary>
		/// Produces eight digits of the low byte, most significant first, so 5 gives "00000101".
		/// </summary>
		private string getBinary(int val)
		{
			sbyte[] buf = new sbyte[8];
			for (int i = 0; i < 8; i++)
			{
				if ((val & 0x80) == 0x80)
				{
					buf[i] = (sbyte) '1';
				}
				else
				{
					buf[i] = (sbyte) '0';
				}
				val = val << 1;
			}
			return new string(SupportClass.ToCharArray(SupportClass.ToByteArray(buf)));
		}

		private string getOctal(int val)
		{
			// The loop runs at least once, so zero yields "0".
			string result = "";
			do
			{
				result = System.Convert.ToString(val & 0x7) + result;
				// The unsigned shift makes a negative value print as its 32-bit pattern, so -1
				// gives "37777777777".
				val = (int) ((uint) val >> 3);
			} while (val != 0);
			return result;
		}

		/// <summary>
		/// Uses lowercase digits and reads the value as unsigned, so 255 gives "ff" and -1 gives
		/// "ffffffff".
		/// </summary>
		private string getHex(int val)
		{
			sbyte[] buf;
			// The buffer is sized to the number of hex digits the value needs.
			if ((uint) val > 0xf)
			{
				buf = new sbyte[System.Convert.ToString(val, 16).Length];
			}
			else
			{
				buf = new sbyte[1];
			}
			int pos = buf.Length - 1;
			do
			{
				int digit = val & 0xf;
				if (digit < 10)
				{
					buf[pos--] = (sbyte) ('0' + digit);
				}
				else
				{
					buf[pos--] = (sbyte) ('a' + digit - 10);
				}
				val = (int) ((uint) val >> 4);
			} while (val != 0);

			return new string(SupportClass.ToCharArray(SupportClass.ToByteArray(buf)));
		}

		/// <summary>
		/// Bases 16, 2 and 8 have their own digit routines; 10 and any other value print decimal.
		/// </summary>
		public virtual void print(int val, int format)
		{
			switch (format)
			{
				case 16:
					write(getHex(val));
					break;

				case 10:
				default:
					write(System.Convert.ToString(val));
					break;

				case 2:
					write(getBinary(val));
					break;

				case 8:
					write(getOctal(val));
					break;
			}
		}

		public virtual void print(float f)
		{
			write(f.ToString());
		}

		public virtual void print(double f)
		{
			write(f.ToString());
		}

		public virtual void println(char c)
		{
			print(c);
			println();
		}

		/// <summary>
		/// Keeps only the low 8 bits, unlike print(char[]), which encodes UTF-8.
		/// </summary>
		public virtual void print(char c)
		{
			buffer[0] = (byte) c;
			write(buffer, 0, 1);
		}

		public virtual void println(char[] c)
		{
			print(c);
			println();
		}

		public virtual void print(char[] c)
		{
			write(new string(c));
		}

		public virtual void println(byte c)
		{
			print(c);
			println();
		}

		public virtual void print(byte c)
		{
			write(new byte[] {c}, 0, 1);
		}

		public virtual void println(long val)
		{
			write(System.Convert.ToString(val));
			println();
		}

		public virtual void print(long val)
		{
			write(System.Convert.ToString(val));
		}

		public virtual void print(int val)
		{
			write(System.Convert.ToString(val));
		}

		public virtual void print(string value_Renamed)
		{
			write(value_Renamed);
		}

		public virtual void println(float val)
		{
			print(val);
			println();
		}

		public virtual void println(double val)
		{
			print(val);
			println();
		}

		public virtual void println(int val)
		{
			print(val);
			println();
		}

		public virtual void println(int val, int format)
		{
			print(val, format);
			println();
		}

		public virtual void println(string value_Renamed)
		{
			print(value_Renamed);
			println();
		}

		public virtual void println()
		{
			buffer[0] = (byte) '\r';
			buffer[1] = (byte) '\n';
			write(buffer, 0, 2);
		}
	}

	public class StringPrintFormatter : PrintFormatter
	{
		public virtual string Result
		{
			get
			{
				return new string(System.Text.Encoding.UTF8.GetChars(result));
			}
			
		}

		internal byte[] result;

		/// <summary>
		/// A slice of a larger buffer is copied, while a call covering a whole array keeps that
		/// array itself. Each call replaces result, so Result reflects only the latest write.
		/// </summary>
		public override void write(byte[] buf, int offset, int len)
		{
			if (offset != 0 || buf.Length != len)
			{
				len = System.Math.Min(len, buf.Length - offset);
				byte[] r2 = new byte[len];
				System.Array.Copy(buf, offset, r2, 0, len);
				buf = r2;
			}
			result = buf;
		}
	}
}
