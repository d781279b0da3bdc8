using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using com.solvaria.interfaces;

namespace DebugViewer
{
    /// <summary>
    /// File register pane: the debugee's whole RAM as a hex dump, sixteen bytes a row, with the
    /// bytes that changed since the last refresh shown in red. Subclasses show another memory by
    /// overriding GetSize, TabName, TabImage and ReadData (EEPROMMemoryView).
    /// </summary>
    public class DynamicMemoryView : IDebugView
    {
        protected IDebugee debugee;
        protected int[] current;
        protected int ramSize;
        private int[] previous;
        private SourceGrid.Grid g;
        private TabPage tab;
        private Collection redCells;
        private SourceGrid.Cells.Views.Cell redView;
        private SourceGrid.Cells.Views.Cell blackView;

        public DynamicMemoryView(IDebugee debugee)
        {
            this.debugee = debugee;
        }

        public virtual String GetSize
        {
            get
            {
                return debugee.RamSize.ToString();
            }
        }

        public virtual String TabName
        {
            get
            {
                return "File Registers  ";
            }
        }

        public virtual String TabImage
        {
            get
            {
                return "FileRegisters.bmp";
            }
        }

        /// <summary>
        /// Fills current with ramSize bytes of RAM from address 0.
        /// </summary>
        public virtual void ReadData()
        {
            debugee.getRAM(current, 0, ramSize);
        }

        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        public object uniqueKey
        {
            get { return this; }
        }

        public object createTab()
        {
            tab = new TabPage();
            tab.Text = TabName;
            tab.ImageKey = TabImage;
            tab.Tag = this;
            return tab;
        }

        private void buildTab()
        {
            if (g != null)
            {
                if (!tab.Controls.Contains(g))
                    tab.Controls.Add(g);
                return;
            }

            ramSize = Convert.ToInt32(GetSize);
            current = new int[ramSize];
            previous = new int[ramSize];
            redCells = new Collection();
            redView = new SourceGrid.Cells.Views.Cell();
            redView.ForeColor = Color.Red;
            blackView = new SourceGrid.Cells.Views.Cell();
            blackView.ForeColor = Color.Black;

            g = new SourceGrid.Grid();
            g.SuspendLayout();
            g.BorderStyle = BorderStyle.FixedSingle;
            g.ColumnsCount = 17;
            g.FixedRows = 1;
            g.Rows.Insert(0);
            g[0, 0] = new SourceGrid.Cells.ColumnHeader("Address");
            for (int c = 0; c < 16; c++)
                g[0, c + 1] = new SourceGrid.Cells.ColumnHeader(c.ToString("X"));

            int rows = (ramSize + 15) / 16;
            for (int r = 0; r < rows; r++)
            {
                g.Rows.Insert(r + 1);
                g[r + 1, 0] = new SourceGrid.Cells.Cell((r * 16).ToString("X3"));
                for (int c = 0; c < 16 && r * 16 + c < ramSize; c++)
                    g[r + 1, c + 1] = new SourceGrid.Cells.Cell("00");
            }

            g.AutoSizeCells();
            g.Dock = DockStyle.Fill;
            tab.Controls.Add(g);
            g.Visible = true;
            g.ResumeLayout();
        }

        public void refreshView(bool stepped)
        {
            buildTab();
            ReadData();

            foreach (SourceGrid.Cells.Cell cc in redCells)
                cc.View = blackView;
            redCells = new Collection();

            for (int i = 0; i < ramSize; i++)
            {
                int x = current[i] & 255;
                if (x != previous[i])
                {
                    SourceGrid.Cells.Cell c = g[i / 16 + 1, i % 16 + 1];
                    c.Value = x.ToString("X2");
                    c.View = redView;
                    redCells.Add(c);
                    previous[i] = x;
                }
            }

            g.Refresh();
        }
    }
}
