using System;

namespace SourceGrid
{
	/// <summary>
	/// Delegate used for the event OnDimensionChanged of the ColumnInfo Model
	/// </summary>
	public delegate void ColumnInfoEventHandler(object sender, ColumnInfoEventArgs e);
}
