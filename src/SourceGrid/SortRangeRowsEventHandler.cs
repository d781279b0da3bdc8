namespace SourceGrid
{
	/// <summary>
	/// Handler used to delegate the sorting operations.
	/// </summary>
	public delegate void SortRangeRowsEventHandler(object sender, SortRangeRowsEventArgs e);
}
