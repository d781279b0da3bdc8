/*
 * Delegate for grid key press events, with a GridVirtual sender.
 */
namespace SourceGrid
{
	public delegate void GridKeyPressEventHandler(GridVirtual sender, System.Windows.Forms.KeyPressEventArgs e);
}
