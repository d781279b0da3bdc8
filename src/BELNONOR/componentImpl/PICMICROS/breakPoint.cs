/*
 * Maps program counters to a source file and line parsed from a comma-separated map, keeps a break
 * flag per pc, and decides when stepping reaches a new source line. constructor must run first;
 * with an empty map everything stays disabled, so break returns false, StepLineChanges returns
 * true, and the current file and line are empty and zero. break and the step checks record the
 * last stopped pc, which the current-file and current-line getters report.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
namespace belnonor.componentImpl.PICMICROS
{
	internal class breakPoint
	{
		private struct break_Info
		{
			public bool @break;

			public string source;

			public int SourceLine;

			public int pc;
		}

		/// <summary>
		/// Indexed directly by pc, 0..myMaxPC; SourceLine 0 means the pc is unmapped.
		/// </summary>
		private break_Info[] myBreaks;

		/// <summary>
		/// Mapped entries in parse order; only the first myCount slots are valid.
		/// </summary>
		private break_Info[] mySourceMap;

		private int myCount;

		private int myMaxPC;

		private int myLastStep;

		private int myStepOverMark;

		private bool myEnabled;

		private Collection mySourceFiles;

		public breakPoint()
		{
			mySourceFiles = new Collection();
		}

		public Collection getSourceFiles()
		{
			return mySourceFiles;
		}

		public void markStepover(ref int currentPC)
		{
			checked
			{
				if (myEnabled)
				{
					// SourceLine 0 marks a pc with no source line; the mark moves forward to the
					// next mapped pc. The loop stops at myMaxPC.
					while (currentPC < myMaxPC && myBreaks[currentPC].SourceLine == 0)
					{
						currentPC++;
					}
					myStepOverMark = currentPC;
				}
			}
		}

		/// <summary>
		/// True only when pc maps to a different line in the same file as the step-over mark;
		/// moving to a line in another file doesn't end the step.
		/// </summary>
		public bool StepOverLineChanges(ref int pc)
		{
			bool changed;
			checked
			{
				if (!myEnabled)
				{
					changed = false;
				}
				else if (myBreaks[pc].SourceLine == 0)
				{
					changed = false;
				}
				else if (myBreaks[pc].SourceLine != myBreaks[myStepOverMark].SourceLine)
				{
					if (Operators.CompareString(myBreaks[pc].source, myBreaks[myStepOverMark].source, false) == 0)
					{
						changed = true;
						myLastStep = pc;
					}
					else
					{
						changed = false;
					}
				}
				else
				{
					changed = false;
				}
			}
			return changed;
		}

		public string getCurrentSourceFile
		{
			get
			{
				string sourceFile;
				if (myEnabled)
				{
					sourceFile = myBreaks[myLastStep].source;
				}
				else
				{
					sourceFile = "";
				}
				return sourceFile;
			}
		}

		public int getCurrentSourceLine
		{
			get
			{
				int result = 0;
				if (myEnabled)
				{
					result = myBreaks[myLastStep].SourceLine;
				}
				return result;
			}
		}

		/// <summary>
		/// Any mapped pc whose line or file differs from the last stop counts as a change; unmapped
		/// pcs never do.
		/// </summary>
		public bool StepLineChanges(ref int pc)
		{
			bool changed;
			checked
			{
				if (myEnabled)
				{
					if (myBreaks[pc].SourceLine == 0)
					{
						changed = false;
					}
					else if (myBreaks[pc].SourceLine == myBreaks[myLastStep].SourceLine && Operators.CompareString(myBreaks[pc].source, myBreaks[myLastStep].source, false) == 0)
					{
						changed = false;
					}
					else
					{
						changed = true;
						myLastStep = pc;
					}
				}
				else
				{
					changed = true;
				}
			}
			return changed;
		}

		private void addSourceMap(ref break_Info map)
		{
			checked
			{
				mySourceMap[myCount] = map;
				myCount++;
				// Grows once the count passes the upper bound, so the next write always has a
				// slot: 21 slots (0..20) fill at count 21 and become 43.
				if (myCount > Information.UBound(mySourceMap, 1))
				{
					mySourceMap = (break_Info[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(mySourceMap, new break_Info[myCount * 2 + 1]);
				}
			}
		}

		private void addSource(ref string source)
		{
			checked
			{
				try
				{
					// Indexing a Collection by an absent key throws, so the catch branch adds each
					// new file, keyed by its name, with the value "index-name".
					string existing = Conversions.ToString(mySourceFiles[source]);
					ProjectData.ClearProjectError();
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					mySourceFiles.Add(mySourceFiles.Count.ToString() + "-" + source, source, null, null);
					ProjectData.ClearProjectError();
				}
			}
		}

		public void constructor(ref int pcMax, ref string sourceMap)
		{
			checked
			{
				if (Operators.CompareString(sourceMap, "", false) == 0)
				{
					myEnabled = false;
				}
				else
				{
					myEnabled = true;
					myMaxPC = pcMax;
					myBreaks = new break_Info[pcMax + 1];
					mySourceMap = new break_Info[21];
					myCount = 0;
					if (Operators.CompareString(sourceMap, "", false) == 0)
					{
						return;
					}
					int oldplace = 0;
					int place = 0;
					do
					{
						string text = this.getNext(ref sourceMap, ref place, ref oldplace);
						this.addSource(ref text);
						int sourceLine = (int)Math.Round(Conversion.Val(this.getNext(ref sourceMap, ref place, ref oldplace)));
						int pc = (int)Math.Round(Conversion.Val(this.getNext(ref sourceMap, ref place, ref oldplace)));
						myBreaks[pc].source = text;
						myBreaks[pc].SourceLine = sourceLine;
						myBreaks[pc].pc = pc;
						// The struct is copied into the list, so break flags set later in myBreaks
						// don't touch it.
						this.addSourceMap(ref myBreaks[pc]);
					}
					while (place < Strings.Len(sourceMap));
				}
			}
		}

		public void clearAllBreakPoints()
		{
			checked
			{
				int maxPC = myMaxPC;
				for (int i = 0; i <= maxPC; i++)
				{
					myBreaks[i].@break = false;
				}
			}
		}

		private void clearBreakPointsForFilename(ref string filename)
		{
			checked
			{
				int maxPC = myMaxPC;
				for (int i = 0; i <= maxPC; i++)
				{
					if (Operators.CompareString(myBreaks[i].source, filename, false) == 0)
					{
						myBreaks[i].@break = false;
					}
				}
			}
		}

		private void setBreakPointsOnAllPCWithMatchingSourceLine(ref string filename, ref int SourceLine)
		{
			checked
			{
				// An entry matches when its file name occurs anywhere in the dotted path, and
				// every pc with that line gets a break.
				filename = Strings.Replace(filename, "\\", ".", 1, -1, CompareMethod.Binary);
				int num = myCount - 1;
				for (int i = 0; i <= num; i++)
				{
					if (Strings.InStr(filename, mySourceMap[i].source, CompareMethod.Binary) != 0 & mySourceMap[i].SourceLine == SourceLine)
					{
						myBreaks[mySourceMap[i].pc].@break = true;
					}
				}
			}
		}

		public void applyBreaksMap(ref string filename, ref int[] breakOnSourceLine)
		{
			checked
			{
				this.clearBreakPointsForFilename(ref filename);
				int num = Information.UBound(breakOnSourceLine, 1) - 1;
				for (int i = 0; i <= num; i++)
				{
					this.setBreakPointsOnAllPCWithMatchingSourceLine(ref filename, ref breakOnSourceLine[i]);
				}
			}
		}

		private string getNext(ref string sourceMap, ref int place, ref int oldplace)
		{
			checked
			{
				// Returns the text between oldplace and the next comma; on "a.asm,12," from 0,
				// place becomes 6 and "a.asm" is returned.
				place = Strings.InStr(oldplace + 1, sourceMap, ",", CompareMethod.Binary);
				string result = Strings.Mid(sourceMap, oldplace + 1, place - oldplace - 1);
				oldplace = place;
				return result;
			}
		}

		public bool @break(ref int pc)
		{
			bool isBreak;
			checked
			{
				if (myEnabled)
				{
					isBreak = myBreaks[pc].@break;
					if (isBreak)
					{
						myLastStep = pc;
					}
				}
				else
				{
					isBreak = false;
				}
			}
			return isBreak;
		}
	}
}
