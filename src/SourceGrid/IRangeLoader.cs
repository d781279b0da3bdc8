using System;

namespace SourceGrid
{
	/// <summary>
	/// Represents an object that can load a range of a grid.
	/// </summary>
	public interface IRangeLoader
	{
		/// <summary>
		/// Returns the Range that this loader covers within the given grid.
		/// </summary>
		Range GetRange(GridVirtual p_grid);
	}
}
