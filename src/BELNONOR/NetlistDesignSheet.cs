using System.Windows.Forms;
using BELNONOR.Core;

namespace BELNONOR
{
    #region NetlistDesignSheet Class

    /// <summary>
    /// Design sheet class for netlists
    /// </summary>
    public class NetlistDesignSheet : DesignSheet
    {

        #region Construction

        private System.Windows.Forms.Panel editor;
        private System.Windows.Forms.TextBox text;
        private System.Windows.Forms.ToolStrip toolbar;
        /// <summary>
        /// Creates a new NetlistDesignSheet object showing the given netlist file.
        /// </summary>
        public NetlistDesignSheet(BELNONOR.Core.BELNONORProjectX parent, System.Uri filename)
            : base(parent)
        {
            // The path is kept before the text box is filled; the file is read from its local
            // path, so a missing or unreadable file throws out of the constructor.
            this.DesignFile = filename;

            this.toolbar = new System.Windows.Forms.ToolStrip();
            this.editor = new System.Windows.Forms.Panel();
            this.text = new System.Windows.Forms.TextBox();

            this.editor.Dock = DockStyle.Fill;

            this.text.ScrollBars = ScrollBars.Vertical;
            this.text.Multiline = true;
            this.text.Dock = DockStyle.Fill;
            this.text.AllowDrop = true;
            // Both handlers are needed: without DragEnter setting an effect, DragDrop never fires.
            this.text.DragEnter += DragEnterHandler;
            this.text.DragDrop += DragDropHandler;
            this.editor.Controls.Add(this.text);

            // The whole file is loaded once into the text box; later edits stay in the control
            // until the sheet is saved, which writes the box's text back to the file.
            this.text.Text = System.IO.File.ReadAllText(filename.LocalPath);

            AddTitle(this.editor);
        }
        #endregion
        #region Properties

        public override string getTreeImage
        {
            get
            {
                return "NET";
            }
        }

        private void DragEnterHandler(object sender, DragEventArgs e)
        {
            // The format name is matched as a string, with conversion allowed, so only tree node
            // drags are accepted.
            if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode", true))
            {
                e.Effect = DragDropEffects.All;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        public override string Extension
        {
            get
            {
                return ".NET";
            }
        }

        private void DragDropHandler(object sender, DragEventArgs e)
        {
            // The host is read at drop time because the panel is docked into its parent after
            // construction.
            Control parent = this.editor.Parent;

            string tn = "System.Windows.Forms.TreeNode";
            bool b = e.Data.GetDataPresent(tn, true);
            if (b)
            {
                TreeNode tv = (TreeNode)e.Data.GetData(tn);
                // The node's Tag, not the node itself, identifies the sheet to open.
                BELNONORApp.SelectCurrentDesignSheet(tv.Tag, parent);
            }
        }
        /// <summary>
        /// Returns the type of this netlist design sheet.
        /// </summary>
        /// <returns>DESIGN_SHEET_NETLIST</returns>
        public override string SheetType
        {
            get
            {
                return DESIGN_SHEET_NETLIST;
            }
        }

        /// <summary>
        /// Returns 2 as the default "view" slot
        /// </summary>
        public override int getDefaultViewSlot()
        {
            return 2;
        }

        public override Panel getEditor()
        {
            return this.editor;
        }


        public override Panel getRuntime()
        {
            // The same panel serves as both editor and runtime view.
            return this.editor;
        }
        /// <summary>
        /// Returns the netlist text the sheet holds, as loaded from its file and edited since.
        /// 
        /// <param name="snapShot">If true, signifies that a full project save is being
        /// performed.</param>
        /// </summary>
        public override string ToXml(bool snapShot)
        {
            return this.text.Text;
        }
        #endregion
    }
    #endregion
}
