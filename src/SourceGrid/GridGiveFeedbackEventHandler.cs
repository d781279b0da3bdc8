/*
 * Delegate passing GiveFeedbackEventArgs for drag and drop with a GridVirtual sender.
 */
namespace SourceGrid
{
	public delegate void GridGiveFeedbackEventHandler(GridVirtual sender, System.Windows.Forms.GiveFeedbackEventArgs e);
}
