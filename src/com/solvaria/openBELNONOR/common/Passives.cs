using System;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.common
{
	[ComVisible(true)]
	public class Passives
	{
        private const double MICRO = OpenBELNONORConsts.microsecond;
		/// <summary>
		/// NANO and PICO are derived from MICRO in steps of 1000, giving 1e-9 and 1e-12.
		/// </summary>
		private const double NANO = MICRO/1000.0;
		private const double PICO = NANO/1000.0;

		private static double[] _StandardResistorValues = null;
		private static double[] _StandardCapacitorValues = null;
		private static string[] _StandardCapacitors = null;
		private static string[] _StandardResistors = null;

		/// <summary>
		/// If ValueType is Capacitance or Resistance, the Value property is used. Any other
		/// ValueType, a missing ValueType or a missing Value falls back to the Capacitance property
		/// and then the Resistance property. Null or empty text gives null, so callers get either
		/// null or a non-empty string.
		/// </summary>
		public static string PassiveValue(IopenNorroTo props)
		{
			IopenBELNONORProperty prop = props.getNamedProperty("ValueType");
			if (prop != null)
			{
				if (prop.Value == "Capacitance" || prop.Value == "Resistance")
				{
					prop = props.getNamedProperty("Value");
				}
				else
				{
					prop = null;
				}
			}
			if (prop == null)
			{
				prop = props.getNamedProperty("Capacitance");
			}
			if (prop == null)
			{
				prop = props.getNamedProperty("Resistance");
			}
			if (prop == null)
			{
				return null;
			}
			string s = prop.Value;
			if (s == null)
			{
				return null;
			}
			if (s.Length == 0)
			{
				return null;
			}
			return s;
		}

		public static string[] StandardResistors
		{
			get
			{
				if (_StandardResistors == null)
				{
					// Six values per decade from 1 to 6.8M, written with the k and M suffixes that
					// ConvertResistance reads.
					_StandardResistors = new string[]{"1",   "1.5", "2.2", "3.3", "4.7", "6.8",
						"10", "15",  "22",  "33",  "47",  "68",
						"100", "150", "220", "330", "470", "680",
						"1k",  "1.5k",  "2.2k",  "3.3k",  "4.7k",  "6.8k",
						"10k", "15k", "22k", "33k", "47k", "68k",
						"100k",  "150k",  "220k",  "330k",  "470k",  "680k",
						"1M",  "1.5M",  "2.2M",  "3.3M",  "4.7M",  "6.8M"
					};
				}
				return _StandardResistors;
			}
		}

		public static string[] StandardCapacitors
		{
			get
			{
				if (_StandardCapacitors == null)
				{
					_StandardCapacitors = new string[]{
						"10pF", "100pF", "1.0nF", "0.1uF", "1.0uF", "10uF",
						"22pF", "220pF", "2.2nF", ".022uF", ".22uF", "2.2uF", "22uF",
						"33pF", "330pF", "3.3nF", ".033uF", ".33uF", "3.3uF", "33uF",
						"47pF", "470pF", "4.7nF", ".047uF", ".47uF", "4.7uF", "47uF",
						"680pF", "6.8nF", ".068uF", ".68uF", "6.8uF"
					};
				}
				return _StandardCapacitors;
			}
		}

		public static double[] StandardResistorValues
		{
			get
			{
				if (_StandardResistorValues == null)
				{
					// The values come from the label table, so both arrays share indexes:
					// StandardResistorValues[18] is 1000 for "1k".
					string[] labels = StandardResistors;
					double[] values = new double[labels.Length];
					for (int i = 0; i < labels.Length; i++)
					{
						values[i] = ConvertResistance(labels[i]);
					}
					_StandardResistorValues = values;
				}
				return _StandardResistorValues;
			}
		}

		public static double[] StandardCapacitorValues
		{
			get
			{
				if (_StandardCapacitorValues == null)
				{
					string[] labels = StandardCapacitors;
					double[] values = new double[labels.Length];
					for (int i = 0; i < labels.Length; i++)
					{
						values[i] = ConvertCapacitance(labels[i]);
					}
					_StandardCapacitorValues = values;
				}
				return _StandardCapacitorValues;
			}
		}

		public static double ConvertResistance(string v)
		{
			int i = v.IndexOf('k');
			if (i != -1)
			{
				return 1000 * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			int j = v.IndexOf('M');
			if (j != -1)
			{
				return 1000000 * BELNONORConverter.ToDouble(v.Substring(0, j));
			}
			i = v.IndexOf('K');
			if (i != -1)
			{
				return 1000 * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			j = v.IndexOf('m');
			if (j != -1)
			{
				return 1000000 * BELNONORConverter.ToDouble(v.Substring(0, j));
			}
			return BELNONORConverter.ToDouble(v);
		}

		/// <summary>
		/// Tries u, n and p, then their upper-case forms, and converts the text before the first
		/// letter found. So "4.7nF" gives 4.7e-9 and "10pF" gives 1e-11. A trailing F is dropped
		/// because only the text before the suffix is parsed, and a bare number is taken as farads.
		/// </summary>
		public static double ConvertCapacitance(string v)
		{
			int i = v.IndexOf('u');
			if (i != -1)
			{
				return MICRO * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			i = v.IndexOf('n');
			if (i != -1)
			{
				return NANO * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			i = v.IndexOf('p');
			if (i != -1)
			{
				return PICO * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			i = v.IndexOf('U');
			if (i != -1)
			{
				return MICRO * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			i = v.IndexOf('N');
			if (i != -1)
			{
				return NANO * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			i = v.IndexOf('P');
			if (i != -1)
			{
				return PICO * BELNONORConverter.ToDouble(v.Substring(0, i));
			}
			return BELNONORConverter.ToDouble(v);
		}
	}
}
