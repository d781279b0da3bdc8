/*
 * Collects generated source lines in memory and counts how many were written, so a caller can mark
 * a line by its index with EditLineNo and read all the text back with Source.
 */
namespace v
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	public class JavaSourceDef
	{

		private StringWriter psOut;
		private int line;
		public JavaSourceDef()
		{
			try
			{
				psOut = new StringWriter();
			}
			catch (Exception ex)
			{
			}
		}

		public void WriteLine(string srcLine)
		{
			if (psOut != null)
			{
				psOut.WriteLine(srcLine);
				line++;
			}
		}

		public string Source()
		{
			return psOut.ToString();
		}

		public int CurrentLineNo
		{
			get
			{
				return this.line;
			}
		}

		public int EditLineNo { get; set;}
	}

}
