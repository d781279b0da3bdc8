namespace SourceGrid
{
	/// <summary>
	/// Represent the method that will handle an event that occurs before the change of a column position.
	/// </summary>
	public delegate void ColumnCancelEventHandler(object sender, ColumnCancelEventArgs e);
}
