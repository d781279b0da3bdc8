/*
 * Backs a free-text notes sheet with an XML file. The constructor loads the file, builds a panel
 * holding a multiline text box, and fills the name and text from the DESIGN root's name attribute
 * and its TEXT element. ToXml writes the same two values back in that shape. Dropping a tree node
 * onto the text box asks the application to select the design sheet stored in that node's Tag.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Security;
using System.Windows.Forms;
using System.Xml;

namespace BELNONOR {
    public class NotesDesignSheet : Core.DesignSheet {
        private string name;
        private Panel editor;
        private TextBox text;
        private ToolStrip toolbar;

        public NotesDesignSheet(Core.BELNONORProjectX parent, Uri filename) : base(parent) {
            var xml = new XmlDocument();

            // If the file is missing or is not well-formed XML, the error is swallowed and xml
            // becomes null, so a new, empty sheet gets a generated name instead.
            try {
                xml.Load(filename.LocalPath);
            } catch (Exception ex) {
                ProjectData.SetProjectError(ex);
                xml = null;
                ProjectData.ClearProjectError();
            }

            DesignFile = filename;
            toolbar = new ToolStrip();
            editor = new Panel();
            text = new TextBox();
            editor.Dock = DockStyle.Fill;
            text.Multiline = true;
            text.Dock = DockStyle.Fill;
            text.AllowDrop = true;
            text.DragEnter += DragEnterHandler;
            text.DragDrop += DragDropHandler;
            editor.Controls.Add(text);
            if (xml is not null) {
                name = xml.DocumentElement.Attributes.GetNamedItem("name").Value;
                try {
                    // An absent or empty TEXT element makes FirstChild null; the exception is
                    // swallowed and the text box stays empty.
                    text.Text = xml.DocumentElement.SelectSingleNode("//TEXT").FirstChild.Value;
                } catch (Exception ex) {
                    ProjectData.SetProjectError(ex);
                    ProjectData.ClearProjectError();
                }
            } else {
                name = Solution.getUniqueNameHint("Text Notes");
            }

            AddTitle(editor);
        }

        public override string getTreeImage {
            get {
                return "TXT";
            }
        }

        private void DragEnterHandler(object sender, DragEventArgs e) {
            // Only drags that carry a TreeNode are accepted; any other payload shows the no-drop
            // cursor.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true)) {
                e.Effect = DragDropEffects.All;
            } else {
                e.Effect = DragDropEffects.None;
            }
        }

        private void DragDropHandler(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true)) {
                var node = (TreeNode)e.Data.GetData("System.Windows.Forms.TreeNode");
                BELNONORApp.SelectCurrentDesignSheet(node.Tag, editor.Parent);
            }
        }

        public override string SheetType {
            get {
                return DESIGN_SHEET_TYPE_NOTES;
            }
        }

        public override int getDefaultViewSlot()
            => 2;

        public override string DisplayName {
            get {
                return name;
            }
            set {
                name = value;
                // The local field is what the getter returns, and the base class is kept in step.
                base.DisplayName = value;
            }
        }

        public override Panel getEditor() {
            return editor;
        }

        public override Panel getRuntime() {
            // The runtime view is the same panel instance as the editor.
            return editor;
        }

        public override string Extension {
            get {
                return ".TXN";
            }
        }

        public override string ToXml(bool snapShot) {
            // Both values are escaped, so a name such as A&B is written as A&amp;B, and loading
            // the file turns it back.
            return "<DESIGN type=\"Text Notes\" name=\"" + SecurityElement.Escape(name) + "\"><TEXT>" + SecurityElement.Escape(text.Text) + "</TEXT></DESIGN>";
        }
    }
}
