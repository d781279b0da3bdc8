// Stands in for SourceGrid.Cells.Controllers of the SourceGrid grid control library (not served):
// behaviours added to cells; Button raises Executed when its cell is clicked.
using System;

namespace SourceGrid.Cells.Controllers
{
    public interface IController
    {
        void OnClick(CellContext sender, EventArgs e);
    }

    public class Button : IController
    {
        /// <summary>Raised with the clicked cell's CellContext as sender.</summary>
        public event EventHandler Executed;

        public void OnClick(CellContext sender, EventArgs e)
        {
            Executed?.Invoke(sender, e);
        }
    }
}
