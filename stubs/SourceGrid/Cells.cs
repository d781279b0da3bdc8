// Stands in for SourceGrid.Cells of the SourceGrid grid control library (not served): the cell
// objects a grid holds (a plain cell, a column header, an image cell).
using System;
using System.Collections.Generic;

namespace SourceGrid.Cells
{
    public class Cell
    {
        private object value;
        private Views.IView view;
        private System.Drawing.Image image;
        private readonly List<Controllers.IController> controllers = new List<Controllers.IController>();

        public Cell()
        {
        }

        public Cell(object value)
        {
            this.value = value;
        }

        public Cell(object value, Editors.EditorBase editor)
        {
            this.value = value;
            Editor = editor;
        }

        internal Editors.EditorBase Editor { get; }

        internal GridVirtual Grid { get; private set; }

        /// <summary>The row that holds the cell; null while it is in no grid.</summary>
        public RowInfo Row { get; private set; }

        public object Value
        {
            get { return value; }
            set { this.value = value; Grid?.Invalidate(); }
        }

        public object Tag { get; set; }

        public string ToolTipText { get; set; }

        public Views.IView View
        {
            get { return view; }
            set { view = value; Grid?.Invalidate(); }
        }

        /// <summary>An image drawn before the value.</summary>
        public System.Drawing.Image Image
        {
            get { return image; }
            set { image = value; Grid?.LayoutChanged(); }
        }

        public void AddController(Controllers.IController controller)
        {
            controllers.Add(controller);
        }

        internal void Attach(GridVirtual grid, RowInfo row)
        {
            Grid = grid;
            Row = row;
        }

        internal void OnClick(CellContext context, EventArgs e)
        {
            foreach (Controllers.IController controller in controllers.ToArray())
                controller.OnClick(context, e);
        }

        internal bool CanEdit(EditableMode mode)
        {
            return Editor != null && (Editor.EditableMode & mode) == mode;
        }

        internal System.Drawing.Image DisplayImage
        {
            get { return image ?? value as System.Drawing.Image; }
        }

        internal string DisplayText
        {
            get { return value is System.Drawing.Image ? "" : Convert.ToString(value) ?? ""; }
        }
    }

    /// <summary>A header cell, drawn like a button face.</summary>
    public class ColumnHeader : Cell
    {
        public ColumnHeader(object value) : base(value)
        {
        }
    }

    /// <summary>A cell whose value is an image.</summary>
    public class Image : Cell
    {
        public Image(object value) : base(value)
        {
        }
    }
}
