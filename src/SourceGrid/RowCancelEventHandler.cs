namespace SourceGrid
{
	/// <summary>
	/// Represent the method that will handle an event that occurs when the row position will be changed.
	/// </summary>
	public delegate void RowCancelEventHandler(object sender, RowCancelEventArgs e);
}
