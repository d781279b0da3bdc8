// Stands in for SourceGrid.Cells.Editors of the SourceGrid grid control library (not served): the
// editors of a cell's value; the grid lays the editor's control over the cell and, when the edit
// ends, converts its text to the editor's value type.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace SourceGrid.Cells.Editors
{
    public abstract class EditorBase
    {
        private readonly Type valueType;

        protected EditorBase(Type valueType)
        {
            this.valueType = valueType;
        }

        /// <summary>What starts an edit (click, double click, F2, typing, focus).</summary>
        public EditableMode EditableMode { get; set; } = EditableMode.Default;

        // The control that edits value; typed is the key that started the edit, if any.
        internal abstract Control CreateControl(object value, string typed);

        // The text converted to the value type; false where it does not convert (the cell then
        // keeps its value).
        internal bool TryConvert(string text, out object value)
        {
            value = null;
            try
            {
                value = TypeDescriptor.GetConverter(valueType).ConvertFromString(text);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal string ToText(object value)
        {
            return value == null ? "" : TypeDescriptor.GetConverter(valueType).ConvertToString(value);
        }
    }

    public class TextBox : EditorBase
    {
        public TextBox(Type type) : base(type)
        {
        }

        internal override Control CreateControl(object value, string typed)
        {
            var box = new System.Windows.Forms.TextBox();
            box.Text = typed ?? ToText(value);
            box.SelectionStart = box.Text.Length;
            return box;
        }
    }

    public class ComboBox : EditorBase
    {
        public ComboBox(Type type) : base(type)
        {
        }

        /// <summary>The values offered in the drop-down list; other text may still be typed.</summary>
        public ICollection StandardValues { get; set; }

        internal override Control CreateControl(object value, string typed)
        {
            var box = new System.Windows.Forms.ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDown;
            if (StandardValues != null)
                foreach (object item in StandardValues)
                    box.Items.Add(ToText(item));
            box.Text = typed ?? ToText(value);
            box.SelectionStart = box.Text.Length;
            return box;
        }
    }
}
