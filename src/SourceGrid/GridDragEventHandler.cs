/*
 * Delegate for grid drag events, with a GridVirtual sender and DragEventArgs.
 */
namespace SourceGrid
{
	public delegate void GridDragEventHandler(GridVirtual sender, System.Windows.Forms.DragEventArgs e);
}
