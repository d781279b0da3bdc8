/*
 * Delegate for row events, passing the sender and a RowEventArgs.
 */
namespace SourceGrid
{
	public delegate void RowEventHandler(object sender, RowEventArgs e);
}
