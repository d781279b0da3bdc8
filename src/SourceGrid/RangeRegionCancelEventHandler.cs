/*
 * Delegate for range region events that can be cancelled, with an object sender.
 */
namespace SourceGrid
{
	public delegate void RangeRegionCancelEventHandler(object sender, RangeRegionCancelEventArgs e);
}
