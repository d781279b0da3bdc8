namespace AppEngine
{
	/// <summary>
	/// Line mapping of one source file inside the merged Java source of JavaCompilerService.MergeSource:
	/// the file's header lines (before its class definition) sit among the headers of all files,
	/// its class lines after all headers. Lines are numbered from 1 on both sides; -1 (or null)
	/// means the line does not belong to this file. With hiddenHeader the header lines are not the
	/// user's and map to nothing.
	/// </summary>
	public class SourceCodeMap
	{
		private SourceInfo _info;
		private int _headerStart;
		private int _headerEnd;
		private int _clazzStart;
		private int _clazzEnd;
		private bool _hiddenHeader;
		private int _clazzOffset;

		public SourceCodeMap(SourceInfo info, int headerStart, int clazzStart, int headerEnd, int clazzEnd, bool hiddenHeader)
		{
			_info = info;
			_headerStart = headerStart;
			_clazzStart = clazzStart;
			_headerEnd = headerEnd;
			_clazzEnd = clazzEnd;
			_hiddenHeader = hiddenHeader;
		}

		/// <summary>
		/// The class lines of all files follow the headerCount header lines of all files.
		/// </summary>
		public void OffsetHeader(int headerCount)
		{
			_clazzOffset = headerCount;
		}

		int HeaderLength
		{
			get { return _headerEnd - _headerStart; }
		}

		// 0-based line of the file's own Source for a 1-based merged line, or -1.
		int FileIndex(int javaSourceLine)
		{
			int index = javaSourceLine - 1;
			if (index >= _headerStart && index < _headerEnd)
				return _hiddenHeader ? -1 : index - _headerStart;
			index -= _clazzOffset;
			if (index >= _clazzStart && index < _clazzEnd)
				return HeaderLength + index - _clazzStart;
			return -1;
		}

		public int getOriginalSourceLineFromJavaSourceLine(int javaSourceLine)
		{
			int index = FileIndex(javaSourceLine);
			if (index == -1 || index < _info.HeaderOffset)
				return -1;
			return index - _info.HeaderOffset + 1;
		}

		public string getOriginalSourceFileFromJavaSourceLine(int javaSourceLine)
		{
			return getOriginalSourceLineFromJavaSourceLine(javaSourceLine) == -1 ? null : _info.FileLocation;
		}

		public SourceInfo getOriginalSourceInfoFromJavaSourceLine(int javaSourceLine)
		{
			return getOriginalSourceLineFromJavaSourceLine(javaSourceLine) == -1 ? null : _info;
		}

		public int getJavaSourceLine(int sourceLine, string sourceFile)
		{
			if (sourceFile != _info.FileLocation)
				return -1;
			int index = sourceLine - 1 + _info.HeaderOffset;
			if (index < 0)
				return -1;
			if (index < HeaderLength)
				return _hiddenHeader ? -1 : _headerStart + index + 1;
			index -= HeaderLength;
			if (index < _clazzEnd - _clazzStart)
				return _clazzOffset + _clazzStart + index + 1;
			return -1;
		}
	}
}
