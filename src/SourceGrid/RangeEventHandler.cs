namespace SourceGrid
{
	/// <summary>
	/// Represent the method that will handle a range event.
	/// </summary>
	public delegate void RangeEventHandler(object sender, RangeEventArgs e);
}
