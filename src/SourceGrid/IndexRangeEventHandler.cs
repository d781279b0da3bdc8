namespace SourceGrid
{
	/// <summary>
	/// Represent the method that will handle index range changing events.
	/// </summary>
	public delegate void IndexRangeEventHandler(object sender, IndexRangeEventArgs e);
}
