using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.IO;

namespace DebugViewer
{
	public class SourceMap
	{

		//maps the row from .asm back to a place in a .c file. It is an array of the size of the number of lines
		//in the .asm file
		//therefore MappedFile(filenameIndex, 1) = 22, would map the asm file filenameIndex, row 1 to .c line 22
		//filename is a filename in mappedfiles
		//row is the row number in the .asm file
		private Collection mappedFiles;

		//since you can have multiple .c files reversemapped is indexed to the same order as mappedFiles (and specifies the
		//file number in .c file terms). So reversemapped(filenameindex)(22) would be 1 indicating the 1st row in the .asm that
		//maps back to .c line 1.
		//The higher 16 bits map back an array index in mappedfiles of .o files that have been appended, the lower 16 bits represent
		//the row in the asm file
		private ArrayList ReverseMapped;

		public SourceMap()
		{
			this.mappedFiles = new Collection();
			this.ReverseMapped = new ArrayList();
		}

		//This appends hints in the 1st pass of compiler to show lines in asm mapped to .C.
		public void append(Collection sourceFiles)
		{
			foreach (var filename in sourceFiles) {
				append(Conversions.ToString(filename));
			}

		}

		//This appends hints in the 1st pass of compiler to show lines in asm mapped to .C.
		public void append(List<string> sourceFiles)
		{
			foreach (string filename in sourceFiles) {
				append(filename);
			}
		}

		//any file with //!<file(7):34> in it is flagged so
		//extracted references at 7:34 which refers to file(7), .c line 34 where
		//7 is the index in the mappedFiles collection of the .asm filename where the hint was found.
		//will generate a collection element in mappedFiles indexed by the filename with an array of the rows
		//and it will map MapFile(x)(y)= 7<<16+34 for row y of file x, where each constant refers to the index in mappedFiles
		//and the row in the .c file. The reverse map will map .c file, row back to .asm file and y index (its reverse).  but this mapping isn't
		//correct because x is relative over all files, so it adds to RevereMapped(x) an array that has 34 in the .asm file y.
		//to emulate a 2 dimensional array.
		public void append(string sourceFilename)
		{

			//normalize
			sourceFilename = sourceFilename.Replace("\\", "/");
			//build mapping from the file
			if (File.Exists(sourceFilename)) {
				string[] asmLines = File.ReadAllLines(sourceFilename);
				// There is one slot per asm row, indexed from 0, plus one spare slot.
				int[] theLines = new int[checked(asmLines.Length + 1)];
				// The key is the path with forward slashes, so MapRow must be given that form.
				// Appending the same path twice throws.
				this.mappedFiles.Add(theLines, sourceFilename);


				int tMappedLine = 0;
				int j = checked(asmLines.Length - 1);
				int i = 0;
				//find things in asm file to tie back to C

				while (i <= j) {
					//search for comment
					string tLine = asmLines[i];
					// The hint reads like "//!>7:34": the digits before the colon are the C file
					// index and the number after it is the C line. A non-numeric file index throws
					// out of append.
					int tIndex = tLine.LastIndexOf("//!>");
					if (tIndex >= 0) {
						tIndex = checked(tIndex + 4);
						int tColonCIndex = tLine.IndexOf(":", tIndex);
						int tCLineNo = checked((int)Math.Round(Conversion.Val(tLine.Substring(checked(tColonCIndex + 1)))));
						int tCFileIndex = Conversions.ToInteger(tLine.Substring(tIndex, checked(tColonCIndex - tIndex)));
						//calc map

						//map backwards (C BACk to ASM): one ReverseMap for each mapped file. Each ReverseMap Element is an array of the C file row; the
						//contents of which is filled with the ASM row in the mappedFiles[tCFileIndex]row tCLineNo's asm map
						//so if C file row 3 maps to ASM row 45 -we can use RevereMap to get the location in RevereMaps for the file (same index as mappedFiles)
						//and the again get the element# 3 (tCLineNo) to the get the location in ASM.
						tIndex = checked(tColonCIndex + 1);

						//make sure its big enough
						while (tCFileIndex >= this.ReverseMapped.Count) {
							// Each reverse map holds C lines 0 to 1000. A higher line number
							// throws out of append.
							int[] bigarray = new int[1001];
							this.ReverseMapped.Add(bigarray);
						}
						int[] backmap = (int[])this.ReverseMapped[tCFileIndex];
						// A later hint for the same C line overwrites this one, so the last asm
						// row wins. Asm row 0 is stored as 0, which MapReverse reads as unmapped.
						backmap[tCLineNo] = i;

						// Packs file and line into one int, for example file 7, line 34 gives (7
						// << 16) + 34 = 458786.
						tMappedLine = checked(tCFileIndex);
						tMappedLine = checked(tMappedLine << 16);
						tMappedLine = checked(tMappedLine + tCLineNo);

					}

					// Rows without a hint take the last packed value. Rows before the first hint
					// stay 0.
					theLines[i] = tMappedLine;
					i = checked(i + 1);
				}
			}

		}

		//This maps the asm file to the row in the .c file
		public int MapRow(string filename, int row)
		{
			int functionReturnValue;

			try {
				if (this.mappedFiles.Contains(filename) && ((int[])this.mappedFiles[filename])[row] != 0) {
					// This returns the packed file and line, not a plain line. An unknown file, a
					// row without a hint (0, as MapReverse reads it) or an out-of-range row returns
					// row unchanged.
					functionReturnValue = ((int[])this.mappedFiles[filename])[row];
				} else {
					functionReturnValue = row;
				}
			} catch (Exception ex) {
				ProjectData.SetProjectError(ex);
				//probably reached outside of range
				functionReturnValue = row;
				ProjectData.ClearProjectError();
			}

			return functionReturnValue;
		}

		//This maps the .c file back to the .asm row that results in the c row being executed.
		public int MapReverse(int sourceIndex, int sourceRow)
		{
			int functionReturnValue;
			try {
				int[] rows = (int[])this.ReverseMapped[sourceIndex];
				int originalValue = rows[sourceRow];
				//if its getting to this then line is probably not mapped, find the first closest c-line it is mapped to
				//will return -1 if it is before first mapping.
				while (originalValue == 0) {
					sourceRow = checked(sourceRow - 1);
					originalValue = rows[sourceRow];
				}

				functionReturnValue = originalValue;
			} catch (Exception ex) {
				ProjectData.SetProjectError(ex);
				//probably reached outside of range and hit something negative
				functionReturnValue = -1;
				ProjectData.ClearProjectError();
			}

			return functionReturnValue;
		}
	}
}
