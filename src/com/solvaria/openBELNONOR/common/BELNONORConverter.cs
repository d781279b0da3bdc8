/*
 * Static helpers convert between numbers and text, mostly with invariant culture, and turn
 * property strings with unit suffixes such as %, px, MS, US and NS into plain doubles. Most
 * parsers catch errors and return a fallback: 0 for the general parsers and 0.1 for the property
 * parsers. ToPower and ParseHexInt32 throw instead. The class is exposed to COM.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.common
{
	[ComVisible(true)]
	public class BELNONORConverter
	{
		/// <summary>
		/// Null, empty or unparsable text gives 0, and surrounding whitespace is trimmed, so " 42 "
		/// gives 42 while "4.2" fails Int32.Parse and gives 0.
		/// </summary>
		public static int ToInt32(string v)
		{
			if (v == null)
			{
				return 0;
			}
			if (v == "")
			{
				return 0;
			}
			v = v.Trim();
			int i;
			try
			{
				i = Int32.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				i = 0;
			}
			return i;
		}

        public static String FormatDouble(double d)
        {
            return Convert.ToString(d, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Unlike the other formatters, this one uses the current culture, so the decimal separator
        /// follows local settings; 3.14159 becomes "3.14" where the separator is a dot.
        /// </summary>
        public static String FormatDecimal(double d)
        {
            return d.ToString("0.00");
        }

		public static string ToString(long d)
		{
			return Convert.ToString(d);
		}

		public static string ToString(int d)
		{
			return Convert.ToString(d);
		}

		public static string ToString(byte d)
		{
			return Convert.ToString(d);
		}

		public static string ToString(char d)
		{
			return Convert.ToString(d);
		}

		public static string ToString(bool d)
		{
			return Convert.ToString(d);
		}

		public static string ToString(float d)
		{
			// Widening to double keeps the float's binary value, so 0.1f prints with extra digits
			// instead of as 0.1.
			return ToString((double)d);
		}

		/// <summary>
		/// Unlike ToInt32, this throws on bad input; HexNumber allows no 0x prefix, so "1F" gives
		/// 31.
		/// </summary>
		public static int ParseHexInt32(string v)
		{
			return Int32.Parse(v, System.Globalization.NumberStyles.HexNumber);
		}

		public static string ToString(double d)
		{
			string s = Convert.ToString(d, System.Globalization.CultureInfo.InvariantCulture);
			if (s.Contains(","))
				s = s.Replace(',', '.');
			return s;
		}		

		/// <summary>
		/// A places value of 3 gives three decimals; any other value, such as 0 or 5, gives two, so
		/// 2.5 becomes "2.50".
		/// </summary>
		public static string ToString(double d, int places)
		{
			string s = null;
			if (places == 3)
			{
				s = d.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				s = d.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
			}
			return s;
		}

		public static float ToFloat(string v)
		{
			return (float)ToDouble(v);
		}

		/// <summary>
		/// Leading and trailing characters other than digits, '.' and '-' are stripped, and a
		/// leading '.' gets a 0 in front, so "12.5V" gives 12.5 and "x.5" gives 0.5. Characters in
		/// the middle are not removed. Null, empty or unparsable input falls into the catch and
		/// gives 0.
		/// </summary>
		public static double ToDouble(string v)
		{
			try
			{
				int si = 0;
				int ei = 0;
				int len = v.Length - 1;
				for (int i = 0; i <= len; i++)
				{
					if (((v[i] == '.') || (v[i] == '-')) || ((v[i] >= '0') && (v[i] <= '9')))
					{
						si = i;
						break;
					}
				}
				for (int i = len; i >= 0; i--)
				{
					if (((v[i] == '.') || (v[i] == '-')) || ((v[i] >= '0') && (v[i] <= '9')))
					{
						ei = i;
						break;
					}
				}
				if ((si != 0) || (ei != len))
				{
					v = v.Substring(si, ei - si + 1);
				}
				if (v[0] == '.')
				{
					v = "0" + v;
				}
				return double.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Trims the text, puts a 0 before a leading '.', drops one trailing 'V', then divides by
		/// 5, so "2.5V" gives 0.5. Null, empty and unparsable input throw, because nothing is
		/// caught here.
		/// </summary>
		public static double ToPower(string v)
		{
			v = v.Trim();
			if (v[0] == '.')
			{
				v = "0" + v;
			}
			if (v.EndsWith("V"))
			{
				v = v.Substring(0, v.Length - 1);
			}
			return double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)/5.0;
		}

		public static bool IsNumeric(string v)
		{
			try
			{
				double.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// The trailing % is optional: "50%" and "50" both give 0.5. Null or unparsable text gives
		/// 0.1.
		/// </summary>
		public static double RangePropertyValue(string t)
		{
			double d;
			try
			{
				if (t.EndsWith("%"))
				{
					d = double.Parse(t.Substring(0, t.Length - 1), System.Globalization.CultureInfo.InvariantCulture) / 100.0;
				}
				else
				{
					d = double.Parse(t, System.Globalization.CultureInfo.InvariantCulture) / 100.0;
				}
			}
			catch (Exception)
			{
				// The literal is the full decimal expansion of the double nearest 0.1.
				d = 0.100000000000000005551115123125783;
			}
			return d;
		}

		/// <summary>
		/// A trailing "px" is removed, so "12px" and "12" both give 12. A failure gives 0.1.
		/// </summary>
		public static double FontPropertyValue(string t)
		{
			double d;
			try
			{
				if (t.EndsWith("px"))
				{
					d = double.Parse(t.Substring(0, t.Length - 2), System.Globalization.CultureInfo.InvariantCulture);
				}
				else
				{
					d = double.Parse(t, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			catch (Exception)
			{
				d = 0.100000000000000005551115123125783;
			}
			return d;
		}

		/// <summary>
		/// Suffixes must be upper case: "5MS" gives 0.005, "5US" gives 5e-6, "5NS" gives 5e-9, and
		/// a bare number is returned as it is. Lower-case "5ms" fails to parse and gives 0.1.
		/// </summary>
		public static double TimePropertyValue(string t)
		{
			double d;
			try
			{
				if (t.EndsWith("MS"))
				{
					d = double.Parse(t.Substring(0, t.Length - 2), System.Globalization.CultureInfo.InvariantCulture) / 1000.0;
				}
				else if (t.EndsWith("US"))
				{
					d = double.Parse(t.Substring(0, t.Length - 2), System.Globalization.CultureInfo.InvariantCulture) / 1000000.0;
				}
				else if (t.EndsWith("NS"))
				{
					d = double.Parse(t.Substring(0, t.Length - 2), System.Globalization.CultureInfo.InvariantCulture) / 1000000000.0;
				}
				else
				{
					d = double.Parse(t, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
			catch (Exception)
			{
				d = 0.100000000000000005551115123125783;
			}
			return d;
		}
	}
}
