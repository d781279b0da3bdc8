/*
 * Immutable record of one compile error's file, line, column and description. ToString reports the
 * line, column and description but leaves out the file, e.g. "Line : 3 Col : 7 missing ;".
 */
using com.solvaria.interfaces;

namespace AppEngine
{
	public class JaninoCompilerError : ICompilerError
	{
		private string _file;
		private int _line;
		private int _col;
		private string _description;

		public JaninoCompilerError(string file, int line, int col, string description)
		{
			_file = file;
			_line = line;
			_col = col;
			_description = description;
		}

		public string File {
			get { return _file; }
		}
		
		public int Line {
			get { return _line; }
		}
		
		public int Column {
			get { return _col; }
		}
		
		public string Description {
			get { return _description; }
		}

		public override string ToString ()
		{
			return "Line : " + _line + " Col : " + _col + " " + _description;
		}
		
	}
}
