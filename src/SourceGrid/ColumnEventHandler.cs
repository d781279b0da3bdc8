/*
 * Delegate for column events, passing the sender and a ColumnEventArgs.
 */
namespace SourceGrid
{
	public delegate void ColumnEventHandler(object sender, ColumnEventArgs e);
}
