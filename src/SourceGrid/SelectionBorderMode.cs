namespace SourceGrid
{
	/// <summary>
	/// Indicate the behavior to draw the selection border inside the grid.
	/// </summary>
	public enum SelectionBorderMode
	{
		/// <summary>
		/// No border.
		/// </summary>
		None = 0,
		/// <summary>
		/// Draw the border around the range with the focus.
		/// </summary>
		FocusRange = 1,
		/// <summary>
		/// Draw the border around the cell with the focus.
		/// </summary>
		FocusCell = 2,
		/// <summary>
		/// Draw a border around each selected range.
		/// </summary>
		UniqueRange = 3,
		/// <summary>
		/// Draw a border around the focused range and each selected range.
		/// </summary>
		Auto = 4
	}
}
