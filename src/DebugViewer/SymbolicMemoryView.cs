/*
 * Shows the debugee's special function registers in a four-column grid of address, hex value,
 * decimal value and name, with one row for each address that has a name. createTab makes an empty
 * tab, and the grid is built on the first refreshView, which needs that tab to exist. Each
 * refreshView reads RAM into current and compares each named byte with previous. It paints changed
 * cells red until the next refresh turns them black again. buildTab and refreshView both walk the
 * named addresses in ascending order, so the nth named address is always grid row n.
 */
#region "imports"

using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.Drawing;
using Microsoft.VisualBasic.CompilerServices;

using com.solvaria;

using System.Collections;
using System.Collections.Generic;
using com.solvaria.interfaces;

#endregion

namespace DebugViewer
{
    public class SymbolicMemoryView : IDebugView
    {
        private SourceGrid.Grid g;
        private sbyte[] previous;
        private sbyte[] current;
        private IDebugee debugee;
        /// <summary>
        /// Cells painted red by the last refresh; the next refresh turns them black before
        /// collecting new ones.
        /// </summary>
        private Collection redCells;
        private SourceGrid.Cells.Views.Cell redView;
        private SourceGrid.Cells.Views.Cell blackView;
        private Hashtable symbolTable;
        /// <summary>
        /// Read once in the constructor; attachDebugee replaces the debugee but leaves this value
        /// as it was.
        /// </summary>
        private int ramSize;
        private TabPage tab;
        private string[] symbolNames;

        public SymbolicMemoryView(IDebugee debugee, Hashtable symbolTable)
        {
            this.symbolTable = symbolTable;
            this.debugee = debugee;
            ramSize = debugee.RamSize;
        }

        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        private void buildTab()
        {
            //== don't build until we have to
            if (g != null)
            {
                // Later calls only put the existing grid back if it has been removed from the tab.
                if (!tab.Controls.Contains(this.g))
                    tab.Controls.Add(this.g);

                return;
            }

            this.g = new SourceGrid.Grid();
            Cursor.Current = Cursors.WaitCursor;
            g.SuspendLayout();
            this.g.Rows.Clear();
            redCells = new Collection();
            // Both buffers start at zero, matching the "00" text every row starts with, so the
            // first refresh marks only nonzero registers red.
            previous = new sbyte[checked(ramSize + 1)];
            current = new sbyte[checked(ramSize + 1)];
            // Indexed by address: an entry that is not null names a register and gets a row. The
            // array must hold at least ramSize entries.
            symbolNames = debugee.specialFunctionRegisters();
            redView = new SourceGrid.Cells.Views.Cell();
            blackView = new SourceGrid.Cells.Views.Cell();
            redView.ForeColor = Color.Red;
            blackView.ForeColor = Color.Black;
            this.g.BorderStyle = BorderStyle.FixedSingle;
            this.g.ColumnsCount = 4;
            this.g.FixedRows = 1;
            this.g.Rows.Insert(0);
            this.g[0, 0] = new SourceGrid.Cells.ColumnHeader("Address");
            this.g[0, 1] = new SourceGrid.Cells.ColumnHeader("Hex");
            this.g[0, 2] = new SourceGrid.Cells.ColumnHeader("Decimal");
            this.g[0, 3] = new SourceGrid.Cells.ColumnHeader("Symbol Name");

            int row = 1;

            for (int i = 0, to_ = checked(ramSize - 1); i <= to_; i = checked(i + 1))
            {
                if (symbolNames[i] != null)
                {
                    this.g.Rows.Insert(row);
                    // Address as three hex digits, e.g. address 10 gives "00A".
                    this.g[row, 0] = new SourceGrid.Cells.Cell(getHex(i, 3));
                    this.g[row, 1] = new SourceGrid.Cells.Cell("00");
                    this.g[row, 2] = new SourceGrid.Cells.Cell("00");
                    this.g[row, 3] = new SourceGrid.Cells.Cell(symbolNames[i]);
                    row = checked(row + 1);
                }
            }

            this.g.AutoSizeCells();
            this.g.Dock = DockStyle.Fill;
            tab.Controls.Add(this.g);
            g.Visible = true;
            g.ResumeLayout();
            Cursor.Current = Cursors.Default;
        }

        public object createTab()
        {
            tab = new TabPage();
            tab.Text = "Special Function Registers  ";
            tab.ImageKey = "SFR.bmp";
            tab.Tag = this;
            return tab;
        }

        public void attachDebugee(IDebugee debugee)
        {
            this.debugee = debugee;
        }

        public void refreshView(bool stepped)
        {
            this.buildTab();
            // Reads ramSize bytes from address 0 into current.
            this.debugee.getRAM(0, ramSize, this.current);
            int row = 0;
            foreach (SourceGrid.Cells.Cell cc in this.redCells)
                cc.View = blackView;


            this.redCells = new Collection();
            for (int i = 0, to_ = checked(ramSize - 1); i <= to_; i = checked(i + 1))
            {
                if (symbolNames[i] != null)
                {
                    // Advanced only for named addresses, in the same order buildTab inserted rows,
                    // so row 1 is the first named address.
                    row = checked(row + 1);
                    sbyte x = this.current[i];
                    if (x != this.previous[i])
                    {
                        SourceGrid.Cells.Cell c = g[row, 1];
                        // Masking with 255 turns the signed byte into 0 to 255, e.g. -1 gives 255,
                        // shown as "FF".
                        c.Value = getHex(current[i] & 255, 2);
                        c.View = this.redView;
                        redCells.Add(c);
                        c = g[row, 2];
                        c.Value = current[i] & 255;
                        c.View = this.redView;
                        redCells.Add(c);
                        // Storing the new value keeps the register black on later refreshes until
                        // it changes again.
                        previous[i] = x;
                    }
                }
            }

            this.g.Refresh();
        }

        /// <summary>
        /// Maps 0 to 9 to their digit and 10 to 15 to A to F through character code 65 + i - 10,
        /// e.g. 12 gives 67, "C".
        /// </summary>
        private string getHexDigit(int i)
        {
            string res;
            if ((i < 10))
            {
                res = Conversions.ToString(i);
            }
            else
            {
                res = Conversions.ToString(Strings.Chr(checked(65 + i - 10)));
            }

            return res;
        }

        /// <summary>
        /// Builds exactly places digits, lowest first, prepending each one and dropping higher
        /// digits. E.g. v = 300, places = 2: 300 % 16 = 12 gives "C", v = 18; 18 % 16 = 2 gives
        /// "2C", the low two digits of 0x12C.
        /// </summary>
        private string getHex(int v, int places)
        {
            string result = "";
            int to_ = checked(places - 1);
            int i = 0;
            for (; i <= to_; i = checked(i + 1))
            {
                result = getHexDigit(v % 16) + result;
                v = v / 16;
            }

            return result;
        }

        /// <summary>
        /// The view object itself serves as its key.
        /// </summary>
        public object uniqueKey
        {
            get { return this; }
        }
    }
}
