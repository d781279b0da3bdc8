namespace SourceGrid.Cells.Models
{
	/// <summary>
	/// ModelToolTipText interface for models returning a tooltip in the case where the cell is focused
	/// </summary>
	public interface IToolTipText : IModel
	{
		/// <summary>
		/// Returns the tooltip if the cell was on focus.
		/// </summary>
		/// <param name="cellContext"></param>
		/// <returns></returns>
		string GetToolTipText(CellContext cellContext);
	}
}
