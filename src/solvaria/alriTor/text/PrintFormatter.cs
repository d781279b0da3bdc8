/*
 * An abstract byte writer whose overloads funnel values into the subclass's write(byte[], int).
 * Strings are encoded as UTF-8, while chars and char or sbyte arrays keep only each element's low
 * byte. print(int, format) renders binary, octal or hex digits itself and otherwise prints
 * decimal. println variants write the value, then a CRLF.
 */
using System;
using java.io;

namespace solvaria.alriTor.text
{
	public abstract class PrintFormatter
	{
		public abstract void  write(byte[] buf, int len);
		
		public virtual void  write(int c)
		{	
			// Keeps only the low byte: 0x141 writes 0x41.
			write(new byte[] {(byte) (c & 0xff)}, 1);
		}
		
		public virtual void  write(System.String s)
		{
			if (s != null)
			{
				// len counts UTF-8 bytes, not chars: "é" writes two bytes.
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
				write(bytes, bytes.Length);
			}
		}
		
		public void write(sbyte[] bytes)
		{
			if (bytes != null)
			{
				write(bytes, bytes.Length);
			}
		}
		
		public void  write(sbyte[] bytes, int len)
		{
			if (bytes != null)
			{
				// Copies at most the array's length: len 10 on 4 elements copies 4.
				len = System.Math.Min(len, bytes.Length);
				
				byte[] b = new byte[len];
				for(int i = 0; i < len; i++)
				{
					// The cast keeps the bit pattern, so -1 becomes 0xFF.
					b[i] = (byte)bytes[i];
				}
				
				write(b, len);
			}
		}
		
		public void  write(char[] c)
		{
			if (c != null)
			{
				write(c, c.Length);
			}
		}
		
		public void  write(char[] bytes, int len)
		{
			if (bytes != null)
			{
				len = System.Math.Min(len, bytes.Length);
				
				byte[] b = new byte[len];
				for(int i = 0; i < len; i++)
				{
					// Each char loses its high byte.
					b[i] = (byte)bytes[i];
				}
				
				write(b, len);
			}
		}
		
		/// <summary>
		/// Scratch bytes reused by print(char) and println(); only the first two are ever written.
		/// </summary>
		private byte[] buffer = new byte[10];
		
		/// <summary>
		/// Always writes exactly the low 8 bits, most significant first, by testing bit 7 and
		/// shifting left: 5 gives "00000101", and 0x1FF gives "11111111".
		/// </summary>
		private System.String getBinary(int val)
		{
			sbyte[] bytes = new sbyte[8];
			for (int i = 0; i < 8; i++)
			{
				if ((val & 0x80) == 0x80)
				{
					bytes[i] = (sbyte) ('1');
				}
				else
				{
					bytes[i] = (sbyte) ('0');
				}
				val = val << 1;
			}
			return new System.String(SupportClass.ToCharArray(SupportClass.ToByteArray(bytes)));
		}
		
		/// <summary>
		/// Takes three bits at a time with an unsigned shift and prepends each digit. The do-while
		/// gives "0" for 0, 8 gives "10", and -1 gives its 32-bit pattern "37777777777".
		/// </summary>
		private System.String getOctal(int val)
		{
			System.String res = "";
			do
			{
				res = System.Convert.ToString(val & 0x7) + res;
				val = (int) ((uint) val >> 3);
			} while (val != 0);
			return res;
		}
		
		/// <summary>
		/// One digit up to 0xf, otherwise as many as needed, in lower case; 0xab gives "ab" and 0x7 gives "7".
		/// </summary>
		private System.String getHex(int val)
		{
			sbyte[] chars;
			// For negatives, Convert.ToString gives the 32-bit two's-complement hex, so -1 sizes
			// the array to the 8 digits of "ffffffff".
			if (val > 0xf || val < 0)
			{
				chars = new sbyte[System.Convert.ToString(val, 16).Length];
			}
			else
			{
				chars = new sbyte[1];
			}
			
			int pos = chars.Length - 1;
			do
			{
				int no = (val & 0xF);
				if (no < 10)
				{
					chars[pos--] = (sbyte) ('0' + no);
				}
				else
				{
					chars[pos--] = (sbyte) ('a' + no - 10);
				}
				
				// The unsigned shift lets a negative value reach zero after eight digits.
				val = (int) ((uint) val >> 4);
			} while (val != 0);
			
			return new System.String(SupportClass.ToCharArray(SupportClass.ToByteArray(chars)));
		}
		
		public virtual void  print(int val, int format)
		{
			// Formats other than 2, 8 and 16 fall through to decimal.
			switch (format)
			{
				
				case 2: 
					write(getBinary(val));
					break;
				case 8: 
					write(getOctal(val));
					break;
				
				case 16: 
					write(getHex(val));
					break;
				
				case 10: 
				default: 
					// Standard integer string output
					write(System.Convert.ToString(val));
					break;
			}
		}
		
		public virtual void  print(float f)
		{
			write(f.ToString());
		}
		
		public virtual void  print(double f)
		{
			write(f.ToString());
		}
		
		public virtual void  println(char c)
		{
			print(c);
			println();
		}
		
		public virtual void  print(char c)
		{
			// Narrows the char to one byte, so a char above 255 loses its high byte.
			buffer[0] = (byte) c;
			write(buffer, 1);
		}
		
		public virtual void  println(char[] c)
		{
			print(c);
			println();
		}
		
		/// <summary>
		/// Goes through the string path, so unlike write(char[]), non-ASCII chars are UTF-8 encoded
		/// here.
		/// </summary>
		public virtual void  print(char[] c)
		{
			write(new System.String(c));
		}
		
		public virtual void  println(byte c)
		{
			write(((System.Byte) c).ToString());
			println();
		}
		
		public virtual void  print(byte c)
		{
			write(((System.Byte) c).ToString());
		}
		
		public virtual void  println(long val)
		{
			write(System.Convert.ToString(val));
			println();
		}
		
		public virtual void  print(long val)
		{
			write(((System.Int64) val).ToString());
		}
		
		public virtual void  print(int val)
		{
			write(((System.Int32) val).ToString());
		}
		
		public virtual void  print(System.String value_Renamed)
		{
			write(value_Renamed);
		}
		
		public virtual void  println(float val)
		{
			print(val);
			println();
		}
		
		public virtual void  println(double val)
		{
			print(val);
			println();
		}
		
		public virtual void  println(int val)
		{
			print(val);
			println();
		}
		
		public virtual void  println(int val, int format)
		{
			print(val, format);
			println();
		}
		
		public virtual void  println(System.String value_Renamed)
		{
			print(value_Renamed);
			println();
		}
		
		public virtual void  println()
		{
			// The CRLF goes out as one two-byte write from the scratch buffer.
			buffer[0] = (byte) '\r';
			buffer[1] = (byte) '\n';
			write(buffer, 2);
		}
	}
}
