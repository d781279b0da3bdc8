/*
 * Delegate for exception events, passing the sender and an ExceptionEventArgs.
 */
namespace SourceGrid
{
	public delegate void ExceptionEventHandler(object sender, ExceptionEventArgs e);
}
