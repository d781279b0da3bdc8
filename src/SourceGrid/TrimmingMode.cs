using System;

namespace SourceGrid
{
	/// <summary>
	/// Indicates how text is trimmed when it overflows the edge of its container.
	/// </summary>
	public enum TrimmingMode
	{
		/// <summary>
		/// No Trimming
		/// </summary>
		None = 0,
		/// <summary>
		/// Trim ending of the last visible char.
		/// </summary>
		Char = 1,
		/// <summary>
		/// Trim ending just on the full visible word.
		/// </summary>
		Word = 2
	}
}
