/*
 * Delegate for grid key events, with a GridVirtual sender and KeyEventArgs.
 */
namespace SourceGrid
{
	public delegate void GridKeyEventHandler(GridVirtual sender, System.Windows.Forms.KeyEventArgs e);
}
