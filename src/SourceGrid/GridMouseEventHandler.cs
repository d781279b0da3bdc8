/*
 * Delegate for grid mouse events, with a GridVirtual sender and MouseEventArgs.
 */
namespace SourceGrid
{
	public delegate void GridMouseEventHandler(GridVirtual sender, System.Windows.Forms.MouseEventArgs e);
}
