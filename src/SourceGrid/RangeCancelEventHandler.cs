namespace SourceGrid
{
	/// <summary>
	/// Specifies the delegate used to handle rang events.
	/// </summary>
	public delegate void RangeCancelEventHandler(object sender, RangeCancelEventArgs e);
}
