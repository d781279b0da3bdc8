/*
 * Delegate for range paint events, typed to a GridVirtual sender.
 */
namespace SourceGrid
{
	public delegate void RangePaintEventHandler(GridVirtual sender, RangePaintEventArgs e);
}
