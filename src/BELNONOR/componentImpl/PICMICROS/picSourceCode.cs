/*
 * Stores a program's source lines and a parallel array of program words, each array growing when a
 * write passes its upper bound. Writes through the SourceLine indexer raise maxLine, which bounds
 * listing, search, getSource and grid filling. The grid and list controls are plain objects driven
 * by late binding, so any object with the named members works. findFirst saves the hit line and
 * search text so that findNext can resume after it.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace belnonor.componentImpl.PICMICROS {
	// picSourceCode - data structure holding the pics source code.

	internal class picSourceCode {
		private string[] mySource;
		private int[] myROM;
		private int maxLine;

		public picSourceCode() {
			Class_Initialize_Renamed();
		}

		private void Class_Initialize_Renamed() {
			// 60001 slots allow indexes 0 to 60000 before any growth.
			this.mySource = new string[60001];
			this.myROM = new int[60001];
		}

		// test if a label is valid
		private string getLabel(string label) {

			if (Operators.CompareString(label, "", true) == 0) {
				return "";
			}

			// line must start with putting a space infront
			int i = Strings.InStr(label, " ", CompareMethod.Text);
			// With no space, InStr gives 0 and Mid keeps the whole string.
			label = Strings.Mid(label, i + 1, Strings.Len(label) - i);

			// find end of 1st word
			i = Strings.InStr(label, " ", CompareMethod.Text);
			if (i == 0) {
				i = Strings.InStr(label, "\t", CompareMethod.Text);
			}
			if (i == 0) {
				i = Strings.Len(label);
			}

			// test if comment is in middle of word
			if (Strings.InStr(label, " ", CompareMethod.Text) > 0) {
				// Text returns whole unless a space comes before an EQU, so " X EQU 5" becomes "X
				// EQU 5" and is rejected, while " LOOP movlw 1" yields "LOOP movlw 1".
				if (Strings.InStr(label, " ", CompareMethod.Text) < Strings.InStr(label, "EQU", CompareMethod.Text)) {
					return "";
				}
			}

			// test if comment or space
			string firstChar = Strings.Left(label, 1);
			if (Operators.CompareString(firstChar, " ", true) == 0 || Operators.CompareString(firstChar, "\t", true) == 0 ||
				Operators.CompareString(firstChar, ";", true) == 0) {
				return "";
			} else {
				return label;
			}
		}

		// add label
		private void addIfLabel(ref object lst, string label, ref int SourceLine) {
			label = this.getLabel(label);
			// The label is accepted when getLabel found one.
			if (Operators.CompareString(label, "", true) != 0) {

				// AddItem runs late-bound with copy-back, then ItemData at the list's newIndex
				// gets the source line number.
				object[] parms = new object[] { label };
				bool[] copyBack = new bool[] { true };
				NewLateBinding.LateCall(lst, null, "AddItem", parms, null, null, copyBack, true);
				if (copyBack[0]) {
					label = (string) Conversions.ChangeType(RuntimeHelpers.GetObjectValue(parms[0]), typeof(string));
				}

				NewLateBinding.LateSet(lst, null, "ItemData", new object[] { NewLateBinding.LateGet(lst, null, "newIndex", new object[0], null, null, null), SourceLine }, null, null);
			}
		}

		// update vb grid source code
		public void gridOnDemand(ref object g, ref object lst, ref int startLine, ref int endLine) {
			// The range is clamped to 0..maxLine, and the loop stops at endLine-1.
			if (startLine < 0) {
				startLine = 0;
			}
			if (endLine > this.maxLine) {
				endLine = this.maxLine;
			}
			NewLateBinding.LateSet(g, null, "Visible", new object[] { false }, null, null);
			int i = startLine;
			int loopTo = endLine - 1;
			for (i = startLine; i <= loopTo; i++) {

				NewLateBinding.LateSet(g, null, "row", new object[] { i }, null, null);
				NewLateBinding.LateSet(g, null, "col", new object[] { 1 }, null, null);
				// Only rows whose column 1 is still blank are filled, so revisiting a range
				// neither refills rows nor adds their labels again.
				if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(g, null, "Text", new object[0], null, null, null), "", true)) {
					NewLateBinding.LateSet(g, null, "col", new object[] { 1 }, null, null);
					NewLateBinding.LateSet(g, null, "CellBackColor", new object[] { ColorTranslator.FromOle(Information.QBColor(15)) }, null, null);

					NewLateBinding.LateSet(g, null, "CellForeColor", new object[] { ColorTranslator.FromOle(Information.QBColor(0)) }, null, null);

					NewLateBinding.LateSet(g, null, "Text", new object[] { " " + this.mySource[i] }, null, null);
					this.addIfLabel(ref lst, this.mySource[i], ref i);

					NewLateBinding.LateSet(g, null, "col", new object[] { 0 }, null, null);
					NewLateBinding.LateSet(g, null, "CellBackColor", new object[] { ColorTranslator.FromOle(-2147483633) }, null, null);

					NewLateBinding.LateSet(g, null, "CellPicture", new object[] { null }, null, null);
				}
			}
			NewLateBinding.LateSet(g, null, "Visible", new object[] { true }, null, null);
		}

		// update vb grid source code
		public void gridSource(ref object g, ref object lst) {
			// Only clears the grid and sizes it; gridOnDemand fills cells later.
			NewLateBinding.LateCall(g, null, "clear", new object[0], null, null, null, true);
			NewLateBinding.LateSet(g, null, "Cols", new object[] { 3 }, null, null);

			NewLateBinding.LateSet(g, null, "Rows", new object[] { this.maxLine + 50 }, null, null);
		}

		// update list box
		public void listSource(ref object lst) {

			NewLateBinding.LateCall(lst, null, "clear", new object[0], null, null, null, true);

			int loopTo = this.maxLine - 1;
			for (int i = 0; i <= loopTo; i++) {
				object[] parms = new object[] { this.mySource[i] };
				bool[] copyBack = new bool[] { true };
				NewLateBinding.LateCall(lst, null, "AddItem", parms, null, null, copyBack, true);
				if (copyBack[0]) {
					this.mySource[i] = (string) Conversions.ChangeType(RuntimeHelpers.GetObjectValue(parms[0]), typeof(string));
				}
			}
		}

		// return source of current program
		public string getSource() {
			string text = "";
			int i = 0;
			int loopTo = this.maxLine;
			for (i = 1; i <= loopTo; i++) {
				text = text + this.mySource[i] + "\r\n";
			}
			return text;
		}

		public object sourceLineCount {
			get { return this.maxLine; }
		}

		[IndexerName("SourceLine")]
		public string this[object line] {
			get {
				// Only 1..maxLine are read; 0 and other values give an empty string.
				if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreater(line, 0, true), Operators.CompareObjectLessEqual(line, this.maxLine, true)))) {
					return this.mySource[Conversions.ToInteger(line)];
				} else {
					return "";
				}
			}
			set {
				// Grows to 2*UBound+1 slots once line reaches the last index, so 60000 grows the
				// array to 120001 slots.
				if (Operators.ConditionalCompareObjectGreaterEqual(line, Information.UBound(this.mySource, 1), true)) {
					this.mySource = (string[]) Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.mySource, new string[2 * Information.UBound(this.mySource, 1) + 1]);
				}
				this.mySource[Conversions.ToInteger(line)] = value;
				// maxLine only rises, so rewriting an earlier line never shortens the text.
				if (Operators.ConditionalCompareObjectGreater(line, this.maxLine, true)) {
					this.maxLine = Conversions.ToInteger(line);
				}
			}
		}

		// program code
		public void set_programLine(int line, int Value) {
			if (line > Information.UBound(this.myROM, 1)) {
				this.myROM = (int[]) Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(this.myROM, new int[2 * Information.UBound(this.myROM, 1) + 1]);
			}
			
			this.myROM[line] = Value;
		}

		private int myLastFound;
		private string myFindMe;

		public int findFirst(ref string findMe) {
			int i = 1;
			while (i <= this.maxLine) {
				if (Strings.InStr(this.mySource[i], findMe, CompareMethod.Text) > 0) {
					int result = i;
					myLastFound = i;
					myFindMe = findMe;
					return result;
				}
				i++;
			}
			return -1;
		}

		/// <summary>
		/// After the last match it returns -1 and keeps the position, so later calls also return
		/// -1.
		/// </summary>
		public int findNext() {
			int i = myLastFound + 1;
			while (i <= this.maxLine) {
				if (Strings.InStr(this.mySource[i], myFindMe, CompareMethod.Text) > 0) {
					myLastFound = i;
					return i;
				}
				i++;
			}
			return -1;
		}

		public string viewLines(object fromLine, object offset, ref object selstart, ref object sellength) {
			string text = "";
			try {
				if (Operators.ConditionalCompareObjectLess(Operators.SubtractObject(fromLine, offset), 0, true)) {
					int loopTo = Conversions.ToInteger(offset);
					for (int i = 1; i <= loopTo; i++) {
						if (Operators.ConditionalCompareObjectEqual(i, fromLine, true)) {
							selstart = Strings.Len(text);
							sellength = Strings.Len(this.mySource[i]);
						}
						text = text + this.mySource[i] + "\r\n";
					}
				} else {
					int firstoffset = Conversions.ToInteger(Operators.SubtractObject(fromLine, offset));
					int secondOffset = Conversions.ToInteger(Operators.AddObject(fromLine, offset));
					for (int i = firstoffset; i <= secondOffset; i++) {
						if (Operators.ConditionalCompareObjectEqual(i, fromLine, true)) {
							selstart = Strings.Len(text);
							sellength = Strings.Len(this.mySource[i]);
						}
						text =text + this.mySource[i] + "\r\n";
					}
				}
			} catch (Exception) {
				ProjectData.ClearProjectError();
			}
			return text;
		}
	}
}
