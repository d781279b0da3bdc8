namespace SourceGrid
{
	/// <summary>
	/// Represents the method that will handle the OnLeftColumChanged event or the OnTopRowChanged event.
	/// </summary>
	public delegate void ScrollPositionChangedEventHandler(object sender, ScrollPositionChangedEventArgs e);
}
