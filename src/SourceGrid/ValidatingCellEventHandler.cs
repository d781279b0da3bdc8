/*
 * Delegate for cell validation events, passing ValidatingCellEventArgs to handlers.
 */
namespace SourceGrid
{
	public delegate void ValidatingCellEventHandler(object sender, ValidatingCellEventArgs e);
}
