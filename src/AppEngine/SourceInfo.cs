using System.Collections.Generic;

namespace AppEngine
{
	/// <summary>
	/// One source file handed to JavaCompilerService: its lines, where it lives and its class name.
	/// HeaderOffset counts lines put in front of the user's own lines (ExtendBoo), which the
	/// source map leaves out of the user's line numbers.
	/// </summary>
	public class SourceInfo
	{
		public string Name { get; set; }
		public string FileLocation { get; set; }
		public List<string> Source { get; set; }
		public int HeaderOffset { get; set; }

		public bool IsEqualTo(SourceInfo other)
		{
			if (other == null || Name != other.Name || FileLocation != other.FileLocation)
				return false;
			if (Source == null || other.Source == null)
				return Source == other.Source;
			if (Source.Count != other.Source.Count)
				return false;
			for (int i = 0; i < Source.Count; i++)
				if (Source[i] != other.Source[i])
					return false;
			return true;
		}
	}
}
