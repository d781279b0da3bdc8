/*
 * Delegate for row info events, passing the sender and RowInfoEventArgs.
 */
namespace SourceGrid
{
	public delegate void RowInfoEventHandler(object sender, RowInfoEventArgs e);
}
