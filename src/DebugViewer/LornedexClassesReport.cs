/*
 * Lists the classes found in an XML string in a grid with an icon column, a class name column and
 * a location column, and the grid fills the control. setClasses creates the grid and hooks Resize
 * on its first call, then rebuilds the header and every row on each call. handleResize gives 25
 * pixels to the icon and splits the rest between the two text columns.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace DebugViewer {
    public partial class LornedexClassesReport {
        public LornedexClassesReport()
        {
            Load += LornedexClassesReport_Load;
            InitializeComponent();
        }

        private void LornedexClassesReport_Load(object sender, EventArgs e)
        {
        }

        private Microsoft.VisualBasic.Collection doc;
        /// <summary>
        /// Stays null until the first setClasses call.
        /// </summary>
        private SourceGrid.Grid g = null;

        private void handleResize(object sender, EventArgs e)
        {
            try {
                g.Columns[0].Width = 25;
                // For the designer width of 283, each text column gets (283 - 25) / 2 = 129.
                g.Columns[1].Width = (int) Math.Round((this.Width - 25) / (double) 2);
                g.Columns[2].Width = (int) Math.Round((this.Width - 25) / (double) 2);
            }
            catch (Exception ex) {
                // Any error while sizing the columns is recorded and then cleared, so a resize
                // never throws.
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }
        }

        public void setClasses(string classesXml)
        {
            XmlDocument doc = new XmlDocument();

            // The grid is built only once, so the Resize handler is attached only once.
            if (g == null) {
                g = new SourceGrid.Grid();
                Resize += handleResize;
            }

            // The XML is parsed before the control is changed, so a parse error leaves the current
            // grid in place.
            doc.LoadXml(classesXml);
            Cursor.Current = Cursors.WaitCursor;
            Controls.Clear();
            g.SuspendLayout();
            g.Rows.Clear();
            g.BorderStyle = BorderStyle.FixedSingle;
            g.ColumnsCount = 3;
            g.FixedRows = 1;
            g.Rows.Insert(0);
            g[0, 0] = new SourceGrid.Cells.ColumnHeader("");
            g[0, 1] = new SourceGrid.Cells.ColumnHeader("ClassName");
            g[0, 2] = new SourceGrid.Cells.ColumnHeader("Location");
            Bitmap bmp = utils.getEmbeddedBitmap("DebugViewer.Class.bmp");
            // Matches CLASS elements at any depth, in document order.
            var classNodes = doc.SelectNodes("//CLASS").GetEnumerator();
            while (classNodes.MoveNext()) {
                XmlNode node = (XmlNode) classNodes.Current;
                // Each row is appended at the end, so Rows.Count - 1 is its index.
                g.Rows.Insert(g.RowsCount);
                g[g.Rows.Count - 1, 0] = new SourceGrid.Cells.Image(bmp);
                // A CLASS element without text in "name" or "location" gets an empty cell there.
                g[g.Rows.Count - 1, 1] = new SourceGrid.Cells.Cell((node.Attributes["name"]?.Value ?? "").Replace("/", "."));
                g[g.Rows.Count - 1, 2] = new SourceGrid.Cells.Cell(node.Attributes["location"]?.Value ?? "");
            }
            g.Dock = DockStyle.Fill;
            g.ResumeLayout();
            g.Visible = true;
            Controls.Add(g);
            // Sizes the columns now, because setClasses does not itself raise Resize.
            handleResize(null, null);
        }
    }
}
