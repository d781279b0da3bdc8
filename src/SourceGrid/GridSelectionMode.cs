namespace SourceGrid
{
	/// <summary>
	/// Specifies the behavior of cells or rows selections.
	/// </summary>
	public enum GridSelectionMode
	{
		/// <summary>
		/// Cell Selection.
		/// </summary>
		Cell = 1,
		/// <summary>
		/// Select Rows behavior for the selection.
		/// </summary>
		Row = 2,
		/// <summary>
		/// Select Column behavior for the selection.
		/// </summary>
		Column = 3
	}
}
