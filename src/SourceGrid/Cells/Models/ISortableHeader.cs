
namespace SourceGrid.Cells.Models
{
	/// <summary>
	/// ISortableHeader model interface for sortable header cells
	/// </summary>
	public interface ISortableHeader : IModel
	{
		/// <summary>
		/// Returns the SortStatus().
		/// </summary>
		/// <param name="cellContext"></param>
		/// <returns></returns>
		SortStatus GetSortStatus(CellContext cellContext);

		/// <summary>
		/// Set the sort mode.
		/// This method generally call the SortRangeRows method of the grid
		/// </summary>
		/// <param name="cellContext"></param>
		/// <param name="pStyle"></param>
		void SetSortMode(CellContext cellContext, HeaderSortStyle pStyle);
	}
}
