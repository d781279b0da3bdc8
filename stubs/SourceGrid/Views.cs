// Stands in for SourceGrid.Cells.Views of the SourceGrid grid control library (not served): how a
// cell is drawn (its text colour).
using System.Drawing;

namespace SourceGrid.Cells.Views
{
    public interface IView
    {
        Color ForeColor { get; }
    }

    public class Cell : IView
    {
        public Color ForeColor { get; set; } = SystemColors.WindowText;
    }
}
