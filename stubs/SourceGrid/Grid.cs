// Stands in for SourceGrid.Grid of the SourceGrid grid control library (not served): a grid that
// holds one cell object per row and column, addressed grid[row, column].
using System;
using System.Collections.Generic;

namespace SourceGrid
{
    public class Grid : GridVirtual
    {
        public Grid()
        {
            Rows = new GridRows(this);
        }

        public GridRows Rows { get; }

        public override int RowsCount
        {
            get { return Rows.Count; }
        }

        internal override RowInfo GetRow(int index)
        {
            return Rows.Get(index);
        }

        internal override int IndexOf(RowInfo row)
        {
            return Rows.IndexOf(row);
        }

        /// <summary>
        /// The cell at a row and column; null where none was set. Setting puts the cell in the grid
        /// (the row must exist) and takes out the one it replaces.
        /// </summary>
        public Cells.Cell this[int row, int column]
        {
            get { return GetCell(row, column); }
            set
            {
                if (column < 0 || column >= ColumnsCount)
                    throw new ArgumentOutOfRangeException(nameof(column));
                Rows.Get(row).SetCell(column, value);
                LayoutChanged();
            }
        }
    }

    public class GridRows
    {
        private readonly Grid grid;
        private readonly List<RowInfo> rows = new List<RowInfo>();

        internal GridRows(Grid grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return rows.Count; }
        }

        internal RowInfo Get(int index)
        {
            return rows[index];
        }

        internal int IndexOf(RowInfo row)
        {
            return rows.IndexOf(row);
        }

        /// <summary>Inserts an empty row at index (0 to Count); the rows below move down.</summary>
        public void Insert(int index)
        {
            rows.Insert(index, new RowInfo(grid));
            grid.LayoutChanged();
        }

        public void Remove(int index)
        {
            RowInfo row = rows[index];
            rows.RemoveAt(index);
            row.Detach();
            grid.RowRemoved(row);
            grid.LayoutChanged();
        }

        public void Clear()
        {
            foreach (RowInfo row in rows)
            {
                row.Detach();
                grid.RowRemoved(row);
            }
            rows.Clear();
            grid.LayoutChanged();
        }
    }

    public class RowInfo
    {
        internal const int DefaultHeight = 20;
        private readonly Grid grid;
        private readonly List<Cells.Cell> cells = new List<Cells.Cell>();

        internal RowInfo(Grid grid)
        {
            this.grid = grid;
        }

        internal int Height = DefaultHeight;

        /// <summary>The row's current position in the grid; -1 once removed.</summary>
        public int Index
        {
            get { return grid.Rows.IndexOf(this); }
        }

        internal Cells.Cell GetCell(int column)
        {
            return column < cells.Count ? cells[column] : null;
        }

        internal int ColumnOf(Cells.Cell cell)
        {
            return cells.IndexOf(cell);
        }

        internal void SetCell(int column, Cells.Cell cell)
        {
            while (cells.Count <= column)
                cells.Add(null);
            if (cells[column] != null)
                cells[column].Attach(null, null);
            cells[column] = cell;
            if (cell != null)
                cell.Attach(grid, this);
        }

        internal void Detach()
        {
            foreach (Cells.Cell cell in cells)
                if (cell != null)
                    cell.Attach(null, null);
        }
    }

    public class GridColumns
    {
        private readonly GridVirtual grid;
        private readonly List<ColumnInfo> columns = new List<ColumnInfo>();

        internal GridColumns(GridVirtual grid)
        {
            this.grid = grid;
        }

        internal int Count
        {
            get { return columns.Count; }
        }

        public ColumnInfo this[int index]
        {
            get { return columns[index]; }
        }

        internal void SetCount(int count)
        {
            while (columns.Count < count)
                columns.Add(new ColumnInfo(grid));
            if (columns.Count > count)
                columns.RemoveRange(count, columns.Count - count);
            grid.LayoutChanged();
        }

        internal int Left(int column)
        {
            int x = 0;
            for (int c = 0; c < column; c++)
                x += columns[c].Width;
            return x;
        }

        internal int TotalWidth
        {
            get { return Left(columns.Count); }
        }
    }

    public class ColumnInfo
    {
        private readonly GridVirtual grid;
        private int width = 50;

        internal ColumnInfo(GridVirtual grid)
        {
            this.grid = grid;
        }

        public int Width
        {
            get { return width; }
            set { width = value; grid.LayoutChanged(); }
        }
    }

    /// <summary>
    /// Passed as the sender of a controller's events: the cell acted on.
    /// </summary>
    public struct CellContext
    {
        /// <summary>
        /// This stub's context carries only the cell. SourceGrid's CellContext also carries the
        /// grid and the cell's position.
        /// </summary>
        public CellContext(Cells.Cell cell)
        {
            Cell = cell;
        }

        public Cells.Cell Cell { get; }
    }
}
