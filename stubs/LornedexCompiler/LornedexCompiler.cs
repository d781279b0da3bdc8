// Stands in for LornedexCompiler, the maker's Java-to-PIC compiler (with its debugger) that
// LornedexCodeGen runs inside its compiler AppDomain. It is not to be had: this stand-in holds no
// code generator, so Compile reports that the compiler is missing by throwing, which
// LornedexCompilerPartition.Compile turns into a failed build (no hex image).
using System;

namespace BELNONOR
{
	public class LornedexCompiler
	{
		private string programAsm = "";

		/// <summary>
		/// The arguments are "-E", the class path (project folder;SDK runtime jar;) and the root class.
		/// </summary>
		public int[] Compile(string[] param)
		{
			string root = param.Length > 2 ? param[2] : "";
			throw new NotSupportedException("The Lornedex Java compiler is not installed: " + root + " cannot be compiled for a PIC.");
		}

		public string getProgramAsm() { return programAsm; }
		public string getClassesXml() { return "<CLASSES />"; }
		public string getAllocationXml() { return "<ALLOCATION />"; }
		public string getSymbolTable() { return null; }

		public LornedexDebugger getDebugger()
		{
			throw new InvalidOperationException("Nothing has been compiled.");
		}
	}

	/// <summary>
	/// The compiled program's debug information: source lines to program counters and back.
	/// </summary>
	public abstract class LornedexDebugger
	{
		public abstract int[] getAllSourceLinePC();
		public abstract string generateModel(int[] ram, int pc, bool all);
		public abstract int getPC(string sourceName, int sourceLine);
		public abstract string getSourceLocation(int pc);
	}
}
