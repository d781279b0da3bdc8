/*
 * Delegate for range region events, passing the sender and RangeRegionEventArgs.
 */
namespace SourceGrid
{
	public delegate void RangeRegionEventHandler(object sender, RangeRegionEventArgs e);
}
