/*
 * Turns numbers from a comma- or newline-separated file, or a file's raw bytes, into escaped
 * string-literal text. Values are packed two per char, low byte first, and every char is written
 * as a backslash escape. createPacked(int[]) does the packing and createUnicodeString does the
 * escaping, while readCVS returns the parsed numbers unpacked. File failures are swallowed: the
 * result is an array, null or an empty string depending on the method.
 */
using System;
using System.IO;

namespace util
{					
	[System.Runtime.InteropServices.ComVisible(true)]
	public class UnicodeStrings
	{
		
		/// <summary>
		/// Parses up to size values. Digits accumulate in val, and each comma or newline stores val
		/// and resets it; other bytes such as '-' or '\r' are ignored, so "12,3\n" gives [12,3]. A
		/// final value with no separator after it is not stored.
		/// </summary>
		public static int[] readCVS(String filename, int size) {
			int n = 0;
			int[] array = new int[size];
			sbyte val = 0;
			try {
				FileStream inStream = new FileStream(filename,FileMode.Open,FileAccess.Read);
				
				while (n < size) {
					int ch = inStream.ReadByte();
					if (ch == -1) break;
					if (ch == ',' || ch == '\n') {
						array[n++] = (int)val;
						val = 0;
					} else if (ch >= '0' && ch <= '9') {
						val = (sbyte)((val*10) + (ch-'0'));
					}	
				}
			} catch(Exception e) {
			}
			return array;	
		}
		
		public static String createPackedFromCSVFile(String filename, int size) {	
			// size counts input values, and two values pack into each char, so size 6 gives 3
			// chars.
			size = size/2;
			char[] array = new char[size];
			int n = 0;
			bool even = true;
			char val = (char)0;
			try {
				FileStream inStream = new FileStream(filename,FileMode.Open,FileAccess.Read);
				
				while (n < size) {
					int ch = inStream.ReadByte();
					if (ch == -1) break;
					if (ch == ',' || ch == '\n') {
						// A value in an even position becomes the low byte. The next value is ORed
						// in as the high byte and n advances, so 65 then 66 give char 0x4241.
						if (even) array[n] = val;
						else {
							array[n] = (char)(array[n]  | (val << 8));
							n = n + 1;
						}
						even = !even;
						val = (char)0;
					} else if (ch >= '0' && ch <= '9') {
						val = (char)((val*10) + (ch-'0'));
					}	
				}
				return createUnicodeString(array, array.Length);
			} catch(Exception e) {
				return null;
			}
		}
		
		public static string createPacked(String filename)
		{
			try {
				FileStream inStream = new FileStream(filename,FileMode.Open,FileAccess.Read);
				// At most 100000 bytes are read, and the count returned by ReadInput sets the
				// result length.
				sbyte[] data = new sbyte[100000];				
				int i= SupportClass.ReadInput(inStream, data, 0, data.Length);
				int[] result = new int [i];
				int n = 0;
				while (n < i) {
					// Masking maps negative sbytes back to 0..255, so -1 becomes 255.
					result[n] = (data[n] & 0xff);
					n++;
				}
				return createPacked(result);
			} catch(Exception e) {
			}
			return "";
		}
		
		/* For testing purposes only */
		[STAThread]
		public static void Main(string[] args) {
			// Throws IndexOutOfRangeException when no argument is given.
			Console.Out.WriteLine (createPacked(args[0]));
		}
		
		/// <summary>
		/// Pairs values as the low and high byte of one char; with an odd count, the last char
		/// holds only its low value. For [1,2,3], len is 2 and the chars are 0x0201 and 0x0003.
		/// </summary>
		public static string createPacked(int[] vals) {
			int len = vals.Length / 2;
			int c = vals.Length;
			bool odd = ((c & 1) == 1);
			if (odd) len++;
			char[] content = new char[len];
			int i = 0;
			while (i < len) {
				if (2*i + 1 < c) {
					content[i] = (char)(vals[2 * i] + (vals[2 * i + 1] << 8));
				} else {
					content[i] = (char)vals[2 * i];
				}
				i++;
			}
			return createUnicodeString(content, len);
		}
		
		/// <summary>
		/// Left-pads the uppercase hex with zeros and keeps the last digits characters, so 255 with
		/// 4 gives 00FF. Wider values keep only their low digits.
		/// </summary>
		private static string getNdigitHEX(int i, int digits) {
			String zeros = "00000" + Convert.ToString(i, 16).ToUpper();
			return zeros.Substring(zeros.Length - digits);
		}
		
		public static string createUnicodeString(int[] hex, int len) {
			char[] hexc = new char[len];
			{
				int i = 0;
				while (i<len) {
					hexc [i] = (char) hex [i];
					i = i + 1;
				}
			}
			return createUnicodeString(hexc, len);
		}
		
		public static string createUnicodeString(char[] hex, int len) {
			string str = "";
			int i = 0;
			while (i<len) {
				int c = hex[i];
				switch (c) {
					case '\b':  str += "\\b";  break;
					case '\t':  str += "\\t";  break;
					case '\n':  str += "\\n";  break;
					case '\f':  str += "\\f";  break;
					case '\r':  str += "\\r";  break;
					case '\"':  str += "\\\"";  break;
					case '\'':  str += "\\\'";  break;
					case '\\':  str += "\\\\";  break;
					default: {
						str += "\\u" + getNdigitHEX(hex[i], 4);
					}
					break;
				}
				i++;
			}
			return str;
		}
		
    }
}
