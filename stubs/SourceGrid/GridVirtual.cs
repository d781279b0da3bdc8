// Stands in for SourceGrid.GridVirtual of the SourceGrid grid control library (not served): the
// grid control itself, drawn on a scrolling UserControl. It paints the cells row by row (fixed
// rows stay on top), keeps the selection, fires the cells' controllers on click and edits a cell
// through its editor's control laid over the cell.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid
{
    public abstract class GridVirtual : UserControl
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string shownToolTip;
        private int fixedRows;
        private GridSelectionMode selectionMode = GridSelectionMode.Cell;
        private RowInfo focusRow;
        private int focusColumn;
        private Cells.Cell editedCell;
        private Control editControl;

        protected GridVirtual()
        {
            Columns = new GridColumns(this);
            Selection = new SelectionBase(this);
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = SystemColors.Window;
        }

        public GridColumns Columns { get; }

        public SelectionBase Selection { get; }

        public abstract int RowsCount { get; }

        internal abstract RowInfo GetRow(int index);

        internal abstract int IndexOf(RowInfo row);

        public virtual int ColumnsCount
        {
            get { return Columns.Count; }
            set { Columns.SetCount(value); }
        }

        public int FixedRows
        {
            get { return fixedRows; }
            set { fixedRows = value; LayoutChanged(); }
        }

        public GridSelectionMode SelectionMode
        {
            get { return selectionMode; }
            set { selectionMode = value; Selection.Clear(); }
        }

        internal Cells.Cell GetCell(int row, int column)
        {
            if (row < 0 || row >= RowsCount || column < 0 || column >= ColumnsCount)
                return null;
            return GetRow(row).GetCell(column);
        }

        /// <summary>
        /// Widens each column to its widest content and heightens each row to its tallest.
        /// </summary>
        public void AutoSizeCells()
        {
            using (Graphics gr = CreateGraphics())
            {
                for (int c = 0; c < ColumnsCount; c++)
                {
                    int width = 0;
                    for (int r = 0; r < RowsCount; r++)
                        width = Math.Max(width, ContentSize(gr, GetCell(r, c)).Width);
                    if (width > 0)
                        Columns[c].Width = width;
                }
                for (int r = 0; r < RowsCount; r++)
                {
                    int height = RowInfo.DefaultHeight;
                    for (int c = 0; c < ColumnsCount; c++)
                        height = Math.Max(height, ContentSize(gr, GetCell(r, c)).Height);
                    GetRow(r).Height = height;
                }
            }
            LayoutChanged();
        }

        private Size ContentSize(Graphics gr, Cells.Cell cell)
        {
            if (cell == null)
                return Size.Empty;
            System.Drawing.Image image = cell.DisplayImage;
            string text = cell.DisplayText;
            Size size = new Size(0, 0);
            if (image != null)
                size = new Size(image.Width + 2, image.Height + 2);
            if (text.Length > 0)
            {
                Size t = TextRenderer.MeasureText(gr, text, Font);
                size = new Size(size.Width + t.Width, Math.Max(size.Height, t.Height));
            }
            return new Size(size.Width + 6, size.Height + 4);
        }

        // Called when rows, columns or sizes change: the scroll area follows and the grid repaints.
        internal void LayoutChanged()
        {
            if (editedCell != null && editedCell.Grid != this)
                EndEdit(false);
            AutoScrollMinSize = new Size(Columns.TotalWidth, RowsTop(RowsCount));
            PositionEditControl();
            Invalidate();
        }

        internal void RowRemoved(RowInfo row)
        {
            Selection.Remove(row);
            if (focusRow == row)
                focusRow = null;
            if (editedCell != null && editedCell.Row == row)
                EndEdit(false);
        }

        // Top of a row in content coordinates (before scrolling).
        private int RowsTop(int row)
        {
            int y = 0;
            for (int r = 0; r < row && r < RowsCount; r++)
                y += GetRow(r).Height;
            return y;
        }

        private int FixedHeight
        {
            get { return RowsTop(Math.Min(fixedRows, RowsCount)); }
        }

        // The rectangle of a cell in client coordinates.
        private Rectangle CellRectangle(int row, int column)
        {
            // Every column scrolls with the content here. SourceGrid also keeps FixedColumns in
            // place, which this stub does not provide.
            int x = Columns.Left(column) + AutoScrollPosition.X;
            int y = RowsTop(row);
            if (row >= fixedRows)
                y += AutoScrollPosition.Y;
            return new Rectangle(x, y, Columns[column].Width, GetRow(row).Height);
        }

        private bool HitTest(Point p, out int row, out int column)
        {
            row = -1;
            column = -1;
            int x = p.X - AutoScrollPosition.X;
            for (int c = 0, left = 0; c < ColumnsCount; left += Columns[c].Width, c++)
                if (x >= left && x < left + Columns[c].Width)
                    column = c;
            int fixedCount = Math.Min(fixedRows, RowsCount);
            int y = p.Y;
            int top = 0;
            for (int r = 0; r < RowsCount; r++)
            {
                if (r == fixedCount)
                {
                    if (y < top)
                        break;
                    top += AutoScrollPosition.Y;
                }
                int height = GetRow(r).Height;
                if (y >= top && y < top + height)
                {
                    row = r;
                    break;
                }
                top += height;
            }
            return row >= 0 && column >= 0;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics gr = e.Graphics;
            int fixedCount = Math.Min(fixedRows, RowsCount);
            int fixedHeight = FixedHeight;
            Region clip = gr.Clip;
            gr.SetClip(new Rectangle(0, fixedHeight, ClientSize.Width, Math.Max(0, ClientSize.Height - fixedHeight)));
            for (int r = fixedCount; r < RowsCount; r++)
                PaintRow(gr, r);
            gr.Clip = clip;
            for (int r = 0; r < fixedCount; r++)
                PaintRow(gr, r);
        }

        private void PaintRow(Graphics gr, int row)
        {
            for (int c = 0; c < ColumnsCount; c++)
            {
                if (Columns[c].Width <= 0)
                    continue;
                Rectangle rect = CellRectangle(row, c);
                if (rect.Bottom < 0 || rect.Top > ClientSize.Height || rect.Right < 0 || rect.Left > ClientSize.Width)
                    continue;
                PaintCell(gr, rect, row, GetCell(row, c), Selection.Contains(GetRow(row), c));
            }
        }

        private void PaintCell(Graphics gr, Rectangle rect, int row, Cells.Cell cell, bool selected)
        {
            bool header = row < fixedRows || cell is Cells.ColumnHeader;
            Color back = header ? SystemColors.Control : selected ? SystemColors.Highlight : BackColor;
            Color fore = header ? SystemColors.ControlText : selected ? SystemColors.HighlightText
                : cell != null && cell.View != null ? cell.View.ForeColor : ForeColor;
            using (var brush = new SolidBrush(back))
                gr.FillRectangle(brush, rect);
            if (header)
                ControlPaint.DrawBorder3D(gr, rect, Border3DStyle.RaisedInner);
            else
                using (var pen = new Pen(SystemColors.ControlLight))
                {
                    gr.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                    gr.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                }
            if (cell == null)
                return;
            Rectangle content = Rectangle.Inflate(rect, -2, -1);
            System.Drawing.Image image = cell.DisplayImage;
            if (image != null)
            {
                gr.DrawImage(image, content.Left, content.Top + (content.Height - image.Height) / 2, image.Width, image.Height);
                content = new Rectangle(content.Left + image.Width + 2, content.Top, Math.Max(0, content.Width - image.Width - 2), content.Height);
            }
            TextRenderer.DrawText(gr, cell.DisplayText, Font, content, fore,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            PositionEditControl();
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            PositionEditControl();
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            EndEdit(true);
            Focus();
            if (HitTest(e.Location, out int row, out int column) && row >= fixedRows)
            {
                bool edit = FocusCell(row, column);
                Cells.Cell cell = GetCell(row, column);
                if (!edit && cell != null && e.Button == MouseButtons.Left && cell.CanEdit(EditableMode.SingleClick))
                    BeginEdit(cell, null);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && HitTest(e.Location, out int row, out int column))
            {
                Cells.Cell cell = GetCell(row, column);
                if (cell != null)
                    cell.OnClick(new CellContext(cell), e);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (HitTest(e.Location, out int row, out int column) && row >= fixedRows)
            {
                Cells.Cell cell = GetCell(row, column);
                if (cell != null && cell.CanEdit(EditableMode.DoubleClick))
                    BeginEdit(cell, null);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            string text = null;
            if (HitTest(e.Location, out int row, out int column))
                text = GetCell(row, column)?.ToolTipText;
            if (text != shownToolTip)
            {
                shownToolTip = text;
                toolTip.SetToolTip(this, text);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (focusRow == null)
                return;
            int row = IndexOf(focusRow);
            int column = focusColumn;
            switch (e.KeyCode)
            {
                case Keys.Up: row--; break;
                case Keys.Down: row++; break;
                case Keys.Left: column--; break;
                case Keys.Right: column++; break;
                case Keys.F2:
                    Cells.Cell cell = GetCell(row, column);
                    if (cell != null && cell.CanEdit(EditableMode.F2Key))
                        BeginEdit(cell, null);
                    return;
                default:
                    return;
            }
            if (row >= fixedRows && row < RowsCount && column >= 0 && column < ColumnsCount)
            {
                FocusCell(row, column);
                e.Handled = true;
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (focusRow == null || char.IsControl(e.KeyChar))
                return;
            Cells.Cell cell = GetCell(IndexOf(focusRow), focusColumn);
            if (cell != null && cell.CanEdit(EditableMode.AnyKey))
            {
                BeginEdit(cell, e.KeyChar.ToString());
                e.Handled = true;
            }
        }

        // Moves the focus and the selection to a cell; true when the cell went into editing.
        private bool FocusCell(int row, int column)
        {
            RowInfo info = GetRow(row);
            bool moved = focusRow != info || focusColumn != column;
            focusRow = info;
            focusColumn = column;
            Selection.Clear();
            if (selectionMode == GridSelectionMode.Row)
                Selection.SelectRow(row, true);
            else if (selectionMode == GridSelectionMode.Column)
                for (int r = fixedRows; r < RowsCount; r++)
                    Selection.Add(GetRow(r), column);
            else
                Selection.Add(info, column);
            Cells.Cell cell = GetCell(row, column);
            if (moved && cell != null && cell.CanEdit(EditableMode.Focus))
            {
                BeginEdit(cell, null);
                return true;
            }
            return false;
        }

        private void BeginEdit(Cells.Cell cell, string typed)
        {
            EndEdit(true);
            Control control = cell.Editor.CreateControl(cell.Value, typed);
            editedCell = cell;
            editControl = control;
            control.Font = Font;
            control.KeyDown += EditControl_KeyDown;
            control.Leave += EditControl_Leave;
            Controls.Add(control);
            PositionEditControl();
            control.Focus();
        }

        private void PositionEditControl()
        {
            if (editControl == null)
                return;
            int row = IndexOf(editedCell.Row);
            int column = editedCell.Row.ColumnOf(editedCell);
            if (row < 0 || column < 0)
                return;
            editControl.Bounds = CellRectangle(row, column);
        }

        private void EditControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                EndEdit(true);
                Focus();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                EndEdit(false);
                Focus();
                e.Handled = true;
            }
        }

        private void EditControl_Leave(object sender, EventArgs e)
        {
            EndEdit(true);
        }

        // Ends the editing; with commit the text goes into the cell when its editor can convert it
        // to the value type, else the cell keeps its value.
        private void EndEdit(bool commit)
        {
            Control control = editControl;
            Cells.Cell cell = editedCell;
            if (control == null)
                return;
            editControl = null;
            editedCell = null;
            if (commit && cell.Editor.TryConvert(control.Text, out object value))
                cell.Value = value;
            control.KeyDown -= EditControl_KeyDown;
            control.Leave -= EditControl_Leave;
            Controls.Remove(control);
            control.Dispose();
        }
    }
}
