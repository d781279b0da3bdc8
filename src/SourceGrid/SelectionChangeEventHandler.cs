namespace SourceGrid
{
	/// <summary>
	/// Represents the method that will handle the SelectionChanged event.
	/// </summary>
	public delegate void SelectionChangeEventHandler(object sender, SelectionChangeEventArgs e);
}
