/*
 * Delegate for range region changing events, passing RangeRegionChangingEventArgs.
 */
namespace SourceGrid
{
	public delegate void RangeRegionChangingEventHandler(object sender, RangeRegionChangingEventArgs e);
}
