// Stands in for the selection of the SourceGrid grid control library (not served): the selected
// cells of a grid, by row and column.
using System.Collections.Generic;
using System.Linq;

namespace SourceGrid
{
    public class SelectionBase
    {
        private readonly GridVirtual grid;
        private readonly List<KeyValuePair<RowInfo, int>> cells = new List<KeyValuePair<RowInfo, int>>();

        internal SelectionBase(GridVirtual grid)
        {
            this.grid = grid;
        }

        public RangeRegion GetSelectionRegion()
        {
            return new RangeRegion(cells.Select(p => grid.IndexOf(p.Key)).Where(r => r >= 0).Distinct().OrderBy(r => r).ToArray());
        }

        /// <summary>Adds every cell of the row to the selection, or takes them out.</summary>
        public void SelectRow(int row, bool select)
        {
            RowInfo info = grid.GetRow(row);
            cells.RemoveAll(p => p.Key == info);
            if (select)
                for (int c = 0; c < grid.ColumnsCount; c++)
                    cells.Add(new KeyValuePair<RowInfo, int>(info, c));
            grid.Invalidate();
        }

        internal void Add(RowInfo row, int column)
        {
            cells.Add(new KeyValuePair<RowInfo, int>(row, column));
            grid.Invalidate();
        }

        internal bool Contains(RowInfo row, int column)
        {
            return cells.Contains(new KeyValuePair<RowInfo, int>(row, column));
        }

        internal void Remove(RowInfo row)
        {
            cells.RemoveAll(p => p.Key == row);
        }

        internal void Clear()
        {
            cells.Clear();
            grid.Invalidate();
        }
    }

    public class RangeRegion
    {
        private readonly int[] rows;

        internal RangeRegion(int[] rows)
        {
            this.rows = rows;
        }

        /// <summary>The indexes of the rows with a selected cell, in ascending order.</summary>
        public int[] GetRowsIndex()
        {
            return rows;
        }
    }
}
