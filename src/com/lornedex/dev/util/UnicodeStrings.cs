using System;

namespace com.lornedex.dev.util
{
	/// <summary> 
	/// This is a utility class.  It has one main method which loops through a csv (comma separated values) text file, and generates java code to represent it.
	/// The java code is output to System.out and can simply be cut and pasted into program code
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class UnicodeStrings
	{
		
		/// <summary>
		/// Parses up to size comma- or newline-separated decimal numbers. Non-digit characters are
		/// ignored. A trailing number without a terminator is dropped, and I/O errors leave the
		/// remaining entries at 0.
		/// </summary>
		public static int[] readCVS(System.String filename, int size)
		{
			int last = 0;
			int[] ret = new int[size];
			sbyte temp = 0;
			System.IO.FileStream fis = null;
			try
			{
				fis = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				
				int c;
                
				while (last < size)
				{
					c = fis.ReadByte();
					if (c == -1)
					{
						break;
					}
					
					if (c == ',' || c == '\n')
					{
						ret[last++] = temp;
						temp = 0;
					}
					else if (c >= '0' && c <= '9')
					{
						// The accumulator is sbyte, so values over 127 wrap. For example, 200 is
						// stored as -56.
						temp = (sbyte) (10 * temp + (c - '0'));
					}
				}
			}
			catch (System.Exception)
			{
			}
			return ret;
		}
		
		/// <summary> The size passed in is the original size of the table. It will actually read /2* that number of bytes. </summary>
		/// <param name="fileName">filename
		/// </param>
		/// <param name="size"> size orig size to read
		/// </param>
		/// <returns>
		/// 
		/// </returns>
		public static System.String createPackedFromCSVFile(System.String filename, int size)
		{
			try
			{
				// Two CSV values go into one char, the first in the low byte and the second in the
				// high byte. For example, "1,2," gives 0x0201. An odd last value is left with only
				// its low byte.
				size = size / 2;
				char[] pack = new char[size];
				int counter = 0;
				bool nextPart = true;
				char temp = (char) 0;
				
				System.IO.FileStream fis = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				int c;
				while (counter < size)
				{
					c = fis.ReadByte();
					if (c == -1)
					{
						break;
					}
					
					if (c == ',' || c == '\n')
					{
						if (nextPart)
						{
							pack[counter] = temp;
						}
						else
						{
							pack[counter] = (char) (pack[counter] | (temp << 8));
							++counter;
						}
						nextPart = !(nextPart);
						temp = (char) 0;
					}
					else if (c >= '0' && c <= '9')
					{
						temp = (char) (10 * temp + (c - '0'));
					}
				}
				return createUnicodeString(pack, pack.Length);
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		
		/// <summary> Creates the packed Unicode string
		/// 
		/// </summary>
		/// <param name="filename">the filename containing the data not too big pls
		/// </param>
		/// <returns> Unicode String
		/// </returns>
		public static System.String createPacked(System.String filename)
		{
			try
			{
				System.IO.FileStream fis = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read);
				// At most 100000 bytes are read. Larger files are truncated, and any error returns
				// an empty string.
				sbyte[] buff = new sbyte[100000];
				int num = SupportClass.ReadInput(fis, buff, 0, buff.Length);
				int[] vals = new int[num];
				for (int i = 0; i < num; i++)
				{
					vals[i] = buff[i] & 0xFF;
				}
				return createPacked(vals);
			}
			catch (System.Exception)
			{
			}
			return "";
		}
		
		/// <summary>THe Entry point
		/// 
		/// </summary>
		/// <param name="args"> array of values one value needed, the filename of the binary file to convert to unicode
		/// </param>
		[STAThread]
		public static void Main(System.String[] args)
		{
			System.Console.Out.WriteLine(createPacked(args[0]));
		}
		
		/// <summary> This converts an index of values (from 0-255) to a unicode String.
		/// 
		/// </summary>
		/// <param name="vals">the values
		/// </param>
		/// <returns> The packed unicode string
		/// </returns>
		public static System.String createPacked(int[] vals)
		{
			int length = vals.Length / 2;
			int lenVals = vals.Length;
			// An odd count adds one more char, which holds only the final byte.
			if ((lenVals & 1) == 1)
			{
				length = length + 1;
			}
			char[] ret = new char[length];
			for (int i = 0; i < length; i++)
			{
				if (2 * i + 1 < lenVals)
				{
					// Little-endian pairing. For example, bytes 0x41, 0x42 give char 0x4241.
					ret[i] = (char) (vals[2 * i] + (vals[2 * i + 1] << 8));
				}
				else
				{
					ret[i] = (char) vals[2 * i];
				}
			}
			return createUnicodeString(ret, length);
		}
		
		/// <summary> Gets the digit of the base16 encoded number
		/// 
		/// </summary>
		/// <param name="i">the number
		/// </param>
		/// <param name="digits">the number of digits
		/// </param>
		/// <returns> the truncated number as base16
		/// </returns>
		private static System.String getNdigitHEX(int i, int digits)
		{
			// Left-pads with zeros and keeps the last digits. For example, 0xAB with 4 digits
			// gives "00AB". Wider values lose their high digits.
			System.String temp = "00000" + System.Convert.ToString(i, 16).ToUpper();
			return temp.Substring(temp.Length - digits);
		}
		
		/// <summary> Turns and index of chars into a Unicode string represenation to be processed by the compiler into a string
		/// 
		/// i.e. if value at index 0 = \n then the returned value will be '\\n'
		/// </summary>
		/// <param name="hex">index of chars
		/// </param>
		/// <param name="len">usually the length of the above, although this can be cut off at a particular point
		/// 
		/// </param>
		/// <returns> the string represntation of the Unicode chars as they should appear (with javacode converted to java i.e \n to \\n and " to \")
		/// </returns>
		public static System.String createUnicodeString(int[] hex, int len)
		{
			char[] temp = new char[len];
			for (int count = 0; count < len; count++)
			{
				temp[count] = (char) hex[count];
			}
			return createUnicodeString(temp, len);
		}
		
		/// <summary> Turns and index of chars into a Unicode string represenation to be processed by the compiler into a string
		/// 
		/// i.e. if value at index 0 = \n then the returned value will be '\\n'
		/// </summary>
		/// <param name="hex">index of chars
		/// </param>
		/// <param name="len">usually the length of the above, although this can be cut off at a particular point
		/// 
		/// </param>
		/// <returns> the string represntation of the Unicode chars as they should appear (with javacode converted to java i.e \n to \\n and " to \")
		/// </returns>
		public static System.String createUnicodeString(char[] hex, int len)
		{
			System.String ret = "";
			for (int i = 0; i < len; i++)
			{
				
				switch (hex[i])
				{
					
					case (char) 8: 
						ret += "\\b"; 
						break;
					
					case (char) 9: 
						ret += "\\t"; 
						break;
					
					case (char) 10: 
						ret += "\\n"; 
						break;
					
					case (char) 12: 
						ret += "\\f"; 
						break;
					
					case (char) 13: 
						ret += "\\r"; 
						break;
					
					case (char) 34:  // "
						ret += "\\\""; 
						break;
					
					case (char) 39:  // '
						ret += "\\\'"; 
						break;
					
					case (char) 92:  // \
						ret += "\\\\"; 
						break;
					
					default: 
						ret += "\\u" + getNdigitHEX(hex[i], 4); 
						break;
					
				}
			}
			
			return ret;
		}
	}
}
