/*
 * Shared static helpers for stream copying, string-array building, bit testing, pin-value
 * conversion, filename and quote parsing, and millisecond delays. The only shared state is the
 * cache array, which initialiseNumeric fills with powers of two and tstBit reads, so
 * initialiseNumeric must run before any bit test. The delay methods poll the system millisecond
 * counter exposed through timems.
 */
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System;
using System.IO;
using System.Windows.Forms;
using BELNONOR;
namespace BELNONOR
{
	internal static class Utilities
	{
		public const string ASSEMBLYNAME = "BELNONOR";
		public const string ASSEMBLYNAMEDOT = "BELNONOR.";
		/// <summary>
		/// Millisecond counter from the Windows multimedia timer; the delay methods measure elapsed
		/// time as the difference between two readings.
		/// </summary>
		[DllImport("winmm.dll", EntryPoint = "timeGetTime", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
		public static extern int timems();


		/// <summary>
		/// Power-of-two masks indexed by bit number; initialiseNumeric fills indexes 0 to 30 and
		/// leaves 31 and 32 at zero.
		/// </summary>
		public static int[] cache = new int[33];
		/// <summary>
		/// Copies in 32 KB chunks until Read returns 0; output is neither flushed nor closed here.
		/// </summary>
		public static void CopyStream(Stream input, Stream output)
		{
			byte[] buffer = new byte[32768];
			while (true) {
				int read = input.Read(buffer, 0, buffer.Length);
				if (read == 0) {
					break;
				}
				output.Write(buffer, 0, read);
			}
		}
		public static string[] ConvertStringCollection2StringArray(Microsoft.VisualBasic.Collection c)
		{
			string[] output;

			// An empty collection yields a zero-length array rather than null.
			if (c.Count == 0) {
				output = new string[0];
			} else {
				string[] returnString = new string[-(-(c.Count - 1)) + 1];

				int parentCount = c.Count;
				// The Visual Basic Collection is 1-based, so item n goes to array slot n - 1.
				for (int parentIndex = 1; parentIndex <= parentCount; parentIndex++) {
					returnString[parentIndex - 1] = Conversions.ToString(c[parentIndex]);
				}

				output = returnString;
			}

			return output;
		}
		public static string[] MergeStringArrays(string[] a, string[] b)
		{
			string[] output;

			// When one side is empty the other array itself is returned, not a copy, so the caller
			// shares that instance.
			if (a.Length == 0) {
				output = b;
			} else if (b.Length == 0) {
				output = a;
			} else {
				string[] merged = new string[-(-(a.Length + b.Length - 1)) + 1];

				Array.Copy(a, 0, merged, 0, a.Length);
				Array.Copy(b, 0, merged, a.Length, b.Length);

				output = merged;
			}

			return output;
		}
		public static void initialiseNumeric()
		{
			int i = 0;
			do {
				// For example, i = 5 stores 32; the loop ends after i = 30 stores 1073741824.
				cache[i] = (int)Math.Round(Math.Pow(2, i));
				i = i + 1;
			} while (!(i > 30));
		}
		public static object utilDec2Bin(ref object dec)
		{
			short i = 0;

			object bits = null;

			do {
				// Tests bits 0 to 14 of dec, prepending each 0 or 1 so bit 14 ends up leftmost in
				// the 15-character result.
				bits = Operators.ConcatenateObject(NewLateBinding.LateGet(null, typeof(Math), "Sign", new object[] {
						Operators.AndObject(Math.Pow(2, i), dec)
					}, null, null, null), bits);
				i = (short)(i + 1);
			} while (!(i > 14));

			return bits;
		}
		public static bool tstBit(int testByte, int bit)
		{
			// Relies on initialiseNumeric having run; for bit 31 or 32 the mask it leaves is 0, so
			// the result is false.
			return (testByte & cache[bit]) != 0;
		}
		public static object boolean2RailVoltage(ref bool v)
		{
			object output = null;

			if (v) {
				output = 1.0d;
			} else {
				output = 0.0d;
			}

			return output;
		}
		public static bool RailVoltage2Boolean(ref double railVal)
		{
			bool output;

			// Zero and both sentinel values read as false; any other value, negative ones
			// included, reads as true.
			if ((railVal == 0) | PinIsUndetermined(ref railVal) | PinIsOpenCircuit(ref railVal)) {
				output = false;
			} else {
				output = true;
			}

			return output;
		}
		public static bool PinIsOpenCircuit(ref double pinval)
		{
			// -99998 is the sentinel for an open-circuit pin.
			return pinval == -99998d;
		}
		public static bool PinIsUndetermined(ref double pinval)
		{
			return pinval == -99999d;
		}
		public static bool PinIsSet(ref double pinval)
		{
			// Only the undetermined sentinel counts as unset, so an open-circuit pin still reports
			// as set.
			return !(pinval == -99999d);
		}
		public static bool risingEdge(ref bool A, ref bool b)
		{
			return !A & b;
		}
		public static bool testBool(ref object nval)
		{
			bool output;
			// 0 and false give false and true gives true; any other value is true only above 0.5,
			// so 0.7 gives true and 0.3 gives false.
			if (Conversions.ToBoolean(Operators.OrObject(Operators.CompareObjectEqual(nval, 0, false), Operators.CompareObjectEqual(nval, false, false)))) {
				output = false;
			} else if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(nval, true, false))) {
				output = true;
			} else {
				output = Conversions.ToBoolean(Operators.ConditionalCompareObjectGreater(nval, 0.5, false));
			}

			return output;
		}
		public static short Bool2Num(ref bool nval)
		{
			short output;
			if (nval) {
				output = 1;
			} else {
				output = 0;
			}
			return output;
		}
		public static int max(ref int A, ref int b)
		{
			int output;
			// On a tie the second argument is returned, as in min.
			if (A > b) {
				output = A;
			} else {
				output = b;
			}
			return output;
		}
		public static int min(ref int A, ref int b)
		{
			int output;
			if (A < b) {
				output = A;
			} else {
				output = b;
			}
			return output;
		}
		public static void writeStringAsFile(ref string filename, ref string contents)
		{
			File.WriteAllText(filename, contents);
		}

		public static string removeExtension(ref string filename)
		{
			// Cuts at the last dot only, so "a.b.txt" becomes "a.b".
			var i = filename.LastIndexOf(".");
			string output;
			if (i != -1) {
				output = filename.Substring(0, i);
			} else {
				output = filename;
			}
			return output;
		}
		public static string getJavaClassNameFromJavaFile(ref string filename)
		{
			// Replaces every ".java" in the name, not just a trailing one.
			return removeJavaPath(ref filename).Replace(".java", "");
		}

		public static string removeJavaPath(ref string filename)
		{
			//If this is a path attached filename remove it... Case for Jinterop
			//org/example/Myclass.java becomes Myclass.java
			int Removeto = Strings.InStrRev(filename, "/", -1, CompareMethod.Binary);
			string output;

			if (Removeto == 0) {
				output = filename;
			} else {
				// Keeps the text after the last slash.
				output = Strings.Right(filename, Strings.Len(filename) - Removeto);
			}

			return output;
		}
		public static string getFilePath(string filename)
		{
			short i = (short)Strings.Len(filename);
			string output;

			// Scans backwards for the last backslash or slash; "C:\dir\file.txt" gives "C:\dir",
			// and a name with neither separator is returned whole.
			while (i >= 1) {
				if (Operators.CompareString(Strings.Mid(filename, i, 1), "\\", false) == 0 | Operators.CompareString(Strings.Mid(filename, i, 1), "/", false) == 0) {
					output = Strings.Left(filename, i - 1);
					return output;
				}

				i = (short)(i - 1);
			}

			output = filename;
			return output;
		}

		public static string noSpace(string inS)
		{
			short i = (short)Strings.Len(inS);
			short l = 1;

			// p starts null, so an empty or all-space input returns null rather than an empty
			// string.
			string p = null;

			while (l <= i) {
				if (Operators.CompareString(Strings.Mid(inS, l, 1), " ", false) != 0) {
					p = p + Strings.Mid(inS, l, 1);
				}

				l = (short)(l + 1);
			}

			return p;
		}
		public static object noNull(ref object nval)
		{
			object output;
			// A database null becomes the boxed integer 0; any other value passes through.
			if (Information.IsDBNull(RuntimeHelpers.GetObjectValue(nval))) {
				output = 0;
			} else {
				output = RuntimeHelpers.GetObjectValue(nval);
			}
			return output;
		}
		    // delay in milliseconds
		public static void delayms(int t)
		{
			// Busy-waits without pumping messages, so the UI stays frozen for the whole delay.
			if (t != 0) {
				int start = timems();
				while (timems() - start < t) {
				}
			}
		}

		public static void delaymsEvenTs(int t)
		{
			int start = timems();
			while (timems() - start < t) {
				// Processes pending window messages while waiting, so event handlers can run
				// during the delay.
				Application.DoEvents();
			}
		}

		public static object distance(ref object X1, ref object X2, ref object Y1, ref object Y2)
		{
			// Euclidean distance with arguments ordered X1, X2, Y1, Y2; (0, 3, 0, 4) gives 5.
			return Math.Sqrt(Conversions.ToDouble(Operators.AddObject(Operators.ExponentObject(Operators.SubtractObject(X1, X2), 2), Operators.ExponentObject(Operators.SubtractObject(Y1, Y2), 2))));
		}
		public static string getFilenameFromFormattedFilename(string formattedFilename)
		{
			//format is Circuits\[Album]Filename
			int sqend = Strings.InStr(formattedFilename, "]", CompareMethod.Binary);
			// Returns the text after the first "]", or the whole string when there is none.
			return Strings.Right(formattedFilename, Strings.Len(formattedFilename) - sqend);
		}
		public static string getProjectFromFormattedFilename(string formattedFilename)
		{
			//format is Circuits\[Album]Filename
			int sqend = Strings.InStr(formattedFilename, "]", CompareMethod.Binary);
			// Substring takes the 1-based position of "]" as a length, so the result includes the
			// bracket: "Circuits\[Album]Filename" gives "Circuits\[Album]"; no bracket gives an
			// empty string.
			return formattedFilename.Substring(0, sqend);
		}
		public static string getNameFromFormattedFilename(string formattedFilename)
		{
			return default(string);
		}
		public static string extractFilename(object formattedFilename)
		{
			int dot = Strings.InStr(Conversions.ToString(formattedFilename), ".", CompareMethod.Binary);

			string output;
			if (dot == 0) {
				output = Strings.Replace(Conversions.ToString(formattedFilename), "*", "_", 1, -1, CompareMethod.Binary);
				output = Strings.Replace(output, "[", "_", 1, -1, CompareMethod.Binary);
				output = Strings.Replace(output, "]", "_", 1, -1, CompareMethod.Binary);
			} else {
				// Drops the first character and everything from the first dot on; "Xname.FLW"
				// gives "name".
				output = Strings.Mid(Conversions.ToString(formattedFilename), 2, dot - 2);
			}

			return output;
		}
		public static string getSimpleName(string filename)
		{
			//filename is formatted name  
			string output;
			if (Operators.CompareString(Strings.Right(filename, 1), "*", false) == 0) {
				// A trailing "*" drops the first character and the last two; otherwise the text
				// between the first character and ".FLW" is kept, so "Xname.FLW" gives "name".
				output = Strings.Mid(filename, 2, Strings.Len(filename) - 3);
			} else {
				int c = Strings.InStr(filename, ".FLW", CompareMethod.Binary);

				output = Strings.Mid(filename, 2, c - 2);
			}

			return output;
		}
		public static object verifyAnyFilenames(string filename, string propstring)
		{
			//Look for <RELATIVE> </RELATIVE> tags and resolve relative file accordingly
			int openTag = Strings.InStr(propstring, "<RELATIVE>", CompareMethod.Binary);

			object output;

			if (openTag > 0) {
				//Get tags positions
				int closeTag = Strings.InStr(propstring, "<\\RELATIVE>", CompareMethod.Binary);

				//Getpath from tags
				string path = Strings.Mid(propstring, openTag + Strings.Len("<RELATIVE>"), closeTag - (openTag + Strings.Len("<RELATIVE>")));

				//reconstruct propstring with absolute filename
				output = verifyAnyFilenames(filename, Strings.Left(propstring, openTag - 1) + BELNONORCore.getAbsoluteFilename(getFilePath(filename), path) + Strings.Right(propstring, Strings.Len(propstring) - (closeTag + Strings.Len("<\\RELATIVE>") - 1)));
			} else {
				output = propstring;
			}

			return output;
		}
		public static object removeFromString(ref string removeFrom, ref string removeTHis)
		{
			//Remove <notes>,&quot etc is string.  slow bit...faster pointers????

			object output = removeFrom;
			int t = Strings.InStr(removeFrom, removeTHis, CompareMethod.Binary);
			// Each pass re-searches from the start, so removals that form a new match are also
			// removed: "aabb" minus "ab" gives "ab", then "".
			while (t != 0) {
				output = Strings.Left(Conversions.ToString(output), t - 1) + Strings.Right(Conversions.ToString(output), Strings.Len(RuntimeHelpers.GetObjectValue(output)) - (t + Strings.Len(removeTHis) - 1));
				t = Strings.InStr(Conversions.ToString(output), removeTHis, CompareMethod.Binary);
			}

			return output;
		}
		public static object removeJava(ref string filename)
		{
			object output = filename;
			// Needs more than five characters, so ".java" alone is left unchanged; the comparison
			// is case-sensitive.
			if (Strings.Len(filename) > 5 && Operators.CompareString(Strings.Right(filename, 5), ".java", false) == 0) {
				output = Strings.Left(filename, Strings.Len(filename) - 5);
			}
			return output;
		}
		public static int getOptionIndex(ref object control)
		{
			int output = default(int);
			int p = 0;
			while (true) {

				// Indexes the control late-bound from 0 upward and returns the first element whose
				// value property is true.
				if (Conversions.ToBoolean(NewLateBinding.LateGet(NewLateBinding.LateIndexGet(control, new object[] {
						p
					}, null), null, "value", new object[] { }, null, null, null))) {
					output = p;
					break;
				}


				p = p + 1;
			}
			return output;
		}
		public static string trimQuotes(ref string trimMe)
		{
			string output = trimMe;

			// Strips matching outer quotes repeatedly; a lone quote has length 1, so Max clamps
			// the length to 0 and yields an empty string.
			while (Operators.CompareString(Strings.Left(output, 1), "\"", false) == 0 & Operators.CompareString(Strings.Right(output, 1), "\"", false) == 0) {
				output = Strings.Mid(output, 2, Math.Max(Strings.Len(output) - 2, 0));
			}
			return output;
		}
		public static string removequotes(ref string removeFromMe)
		{
			// Same stripping as trimQuotes, but it also writes the result back into the caller's
			// variable.
			while (Operators.CompareString(Strings.Left(removeFromMe, 1), "\"", false) == 0 & Operators.CompareString(Strings.Right(removeFromMe, 1), "\"", false) == 0) {
				removeFromMe = Strings.Mid(removeFromMe, 2, Math.Max(Strings.Len(removeFromMe) - 2, 0));
			}
			return removeFromMe;
		}
		public static bool isAJarFile(ref string filename)
		{
			// Case-insensitive match anywhere in the name, not only at the end.
			return Strings.InStr(1, filename, ".jar", CompareMethod.Text) > 0;
		}
		public static string getFileExtension(ref string path)
		{
			int point = Strings.InStrRev(path, ".", -1, CompareMethod.Binary);
			string output;
			if (point == 0) {
				output = "";
			} else {
				// The extension is uppercased and taken after the last dot; "a.b.txt" gives "TXT",
				// and no dot gives "".
				output = Strings.UCase(Strings.Right(path, Strings.Len(path) - point));
			}
			return output;
		}
	}
}
