/*
 * Delegate for range region changed events, passing RangeRegionChangedEventArgs.
 */
namespace SourceGrid
{
	public delegate void RangeRegionChangedEventHandler(object sender, RangeRegionChangedEventArgs e);
}
