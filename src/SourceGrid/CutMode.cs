namespace SourceGrid
{
	/// <summary>
	/// Specifies the behavior of the cells that have been cut.
	/// </summary>
	public enum CutMode
	{
		/// <summary>
		/// Keep the values of the cells that have been cut until a paste command is fired.
		/// </summary>
		None = 0,
		/// <summary>
		/// Clear the value of the cells on paste command.
		/// </summary>
		CutOnPaste = 1,
		/// <summary>
		/// Clear the value of the cells immediatly after a cut command.
		/// </summary>
		CutImmediately = 2
	}
}
