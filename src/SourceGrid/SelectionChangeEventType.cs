namespace SourceGrid
{
	/// <summary>
	/// Specifies the type of events of a SelectionEventArgs.
	/// </summary>
	public enum SelectionChangeEventType
	{
		/// <summary>
		/// Add a range to the selection.
		/// </summary>
		Add = 1,
		/// <summary>
		/// Remove a range from the selection.
		/// </summary>
		Remove = 2,
		/// <summary>
		/// Clear Selection
		/// </summary>
		Clear = 3
	}
}
