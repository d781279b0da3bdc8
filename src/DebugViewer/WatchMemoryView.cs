/*
 * Shows a user-chosen list of symbols as a watch grid of address, hex value, decimal value and
 * name, and keeps that list in the application's saved settings as WATCHES XML. The list lives in
 * watched, a VB Collection keyed by each name. initialiseWatch rebuilds symbolTable, the part of
 * the full table that the list names, and then the grid rows in list order. The toolbar's add,
 * delete, up and down buttons edit watched and then call initialiseWatch. refreshView reads RAM
 * and compares each row's byte with previous, painting changed values red until the next refresh.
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
    public class WatchMemoryView : IDebugView
    {
        private SourceGrid.Grid g;
        private sbyte[] previous;
        private sbyte[] current;
        private IDebugee debugee;
        private Collection redCells;
        private SourceGrid.Cells.Views.Cell redView;
        private SourceGrid.Cells.Views.Cell blackView;
        /// <summary>
        /// Every known symbol name mapped to its address; it fills the combo and filters the watch
        /// list.
        /// </summary>
        private Hashtable symbolTableAll;
        /// <summary>
        /// Watched names found in symbolTableAll, rebuilt by initialiseWatch and used by
        /// refreshView to find each row's address.
        /// </summary>
        private Hashtable symbolTable;
        /// <summary>
        /// Names in display order, each added with itself as key so Contains and Remove work by
        /// name; positions count from 1.
        /// </summary>
        private Collection watched;
        private ComboBox lst;
        private ImageList srcImages;

        public WatchMemoryView(IDebugee debugee, Hashtable symbolTableAll, System.Xml.XmlDocument watches)
        {
            this.symbolTableAll = symbolTableAll;
            this.debugee = debugee;
            this.watched = new Collection();
            // A missing setting yields an empty WATCHES element, so the list starts empty.
            string watchesXml = Interaction.GetSetting("BELNONOR", "PICMICRO", "WATCHES", "<WATCHES/>");
            System.Xml.XmlDocument xw = new System.Xml.XmlDocument();
            // With no resolver, the XML cannot pull in external resources.
            xw.XmlResolver = null;
            try
            {
                xw.LoadXml(watchesXml);
                // The text of each WATCH becomes a name. Malformed XML, or a second copy of a name
                // that makes Collection.Add throw, ends the load in the catch, keeping the names
                // added so far.
                foreach (System.Xml.XmlNode o in xw.DocumentElement.SelectNodes("//WATCHES/WATCH"))
                    watched.Add(o.FirstChild.Value, o.FirstChild.Value);
            }
            catch (Exception e)
            {
            }
        }

        public List<IDebugAssert> getAsserts()
        {
            return null;
        }

        private string getXML()
        {
            // Writes the same WATCHES/WATCH shape the constructor reads, one element per name in
            // list order.
            string result = "<WATCHES>\r\n";
            foreach (object o in this.watched)
                result = result + "\t<WATCH>" + Conversions.ToString(o) + "</WATCH>\r\n";
            result = result + "</WATCHES>\r\n";
            return result;
        }

        public object uniqueKey
        {
            // Keyed by the full symbol table, so two watch views built over the same table share a
            // key.
            get { return symbolTableAll; }
        }

        public object createTab()
        {
            TabPage t = new TabPage();
            t.Text = "Watch   ";
            t.ImageKey = "Watch.bmp";
            var gridPanel = new Panel();
            var toolPanel = new Panel();
            srcImages = new ImageList();
            srcImages.TransparentColor = Color.Magenta;
            srcImages.Images.Add("UP", utils.getEmbeddedBitmap("DebugViewer.UpArrow.bmp"));
            srcImages.Images.Add("DOWN", utils.getEmbeddedBitmap("DebugViewer.DownArrow.bmp"));
            srcImages.Images.Add("DEL", utils.getEmbeddedBitmap("DebugViewer.DeleteHS.png"));

            gridPanel.Dock = DockStyle.Fill;
            var addButton = new Button();
            addButton.Text = "Add Symbol";
            addButton.Bounds = new Rectangle(10, 10, 100, 20);
            toolPanel.Controls.Add(addButton);
            toolPanel.Size = new Size(10, 50);
            toolPanel.Dock = DockStyle.Top;
            addButton.Click += addWatchElement;

            var delButton = new Button();
            delButton.ImageKey = "DEL";
            delButton.ImageList = srcImages;
            delButton.Bounds = new Rectangle(370, 10, 20, 20);
            delButton.ImageAlign = ContentAlignment.MiddleCenter;
            delButton.Click += handleDelWatch;

            var upButton = new Button();
            utils.getEmbeddedBitmap("DebugViewer.UpArrow.bmp");
            upButton.ImageList = srcImages;
            upButton.ImageKey = "UP";
            upButton.Bounds = new Rectangle(395, 10, 20, 20);
            upButton.ImageAlign = ContentAlignment.MiddleCenter;
            upButton.Click += handleIncWatch;

            var downButton = new Button();
            downButton.ImageList = srcImages;
            downButton.ImageKey = "DOWN";
            downButton.Bounds = new Rectangle(420, 10, 20, 20);
            downButton.ImageAlign = ContentAlignment.MiddleCenter;
            downButton.Click += handleDecWatch;

            toolPanel.Controls.Add(delButton);
            toolPanel.Controls.Add(downButton);
            toolPanel.Controls.Add(upButton);

            this.lst = new ComboBox();
            // Sorted, drop-down-only list of every symbol name; its Text is the name that
            // addWatchElement adds.
            this.lst.Sorted = true;
            var combo = lst;
            combo.DropDownStyle = ComboBoxStyle.DropDownList;

            foreach (object key in this.symbolTableAll.Keys)
                combo.Items.Add(Conversions.ToString(key));

            combo.Bounds = new Rectangle(120, 10, 250, 25);
            toolPanel.Controls.Add(combo);

            this.g = new SourceGrid.Grid();
            this.g.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.g.Dock = DockStyle.Fill;
            gridPanel.Controls.Add(this.g);
            gridPanel.Top = 50;
            t.Controls.Add(gridPanel);
            t.Controls.Add(toolPanel);
            g.Visible = true;
            // Builds the header and the rows for any names loaded in the constructor.
            initialiseWatch();
            t.Tag = this;
            return t;
        }

        private void addWatchElement(object sender, EventArgs e)
        {
            // A name already in the list is ignored. A name not in the full table is still kept
            // and saved, but it gets no row.
            if (!watched.Contains(this.lst.Text))
            {
                this.watched.Add(this.lst.Text, this.lst.Text);
                this.initialiseWatch();
                // The whole list is saved again after each add.
                Interaction.SaveSetting("BELNONOR", "PICMICRO", "WATCHES", getXML());
            }
        }

        private void handleDelWatch(object sender, EventArgs e)
        {
            try
            {
                // The selected row's symbol name is the key of its watch, since a watched name that
                // is not in the symbol table has no row. With nothing selected, the lookup throws and
                // the catch swallows it.
                int index = this.g.Selection.GetSelectionRegion().GetRowsIndex()[0];
                watched.Remove(Conversions.ToString(this.g[index, 3].Value));
                this.initialiseWatch();
            }
            catch (Exception ex)
            {
            }
        }

        // The list position (from 1) of the watch shown in a grid row.
        private int listIndex(int row)
        {
            // Column 3 holds the symbol name.
            string sym = Conversions.ToString(this.g[row, 3].Value);
            int i = 1;
            foreach (object o in this.watched)
            {
                if (Conversions.ToString(o) == sym)
                    return i;
                i = checked(i + 1);
            }
            // With no match the row number is used; rows equal list positions as long as every
            // name before the row's name has a row.
            return row;
        }

        private void handleIncWatch(object sender, EventArgs e)
        {
            try
            {
                // First selected row index; with no row selected the indexing throws and the catch
                // ignores the click.
                int row = this.g.Selection.GetSelectionRegion().GetRowsIndex()[0];
                int index = listIndex(row);
                // The first watch cannot move up.
                if (index == 1)
                    return;
                Collection w = new Collection();
                // The counter starts one ahead, so it equals index at the entry just above the
                // selection. That entry is held in last, the selected one after it is added, and
                // then last follows it. E.g. list A,B,C with B selected (index 2): A is held, B
                // added, A added, C added, giving B,A,C.
                int i = 2;
                string last = null;
                foreach (object o in this.watched)
                {
                    string s = Conversions.ToString(o);
                    if ((last != null))
                    {
                        w.Add(s, s);
                        w.Add(last, last);
                        last = null;
                    }
                    else if ((i == index))
                    {
                        last = s;
                    }
                    else
                    {
                        w.Add(s, s);
                    }

                    i = checked(i + 1);
                }

                this.watched = w;
                initialiseWatch();
                // Reselects the moved watch one row higher, so repeated clicks keep moving it up.
                this.g.Selection.SelectRow(checked(row - 1), true);
            }
            catch (Exception ex)
            {
            }
        }

        private void handleDecWatch(object sender, EventArgs e)
        {
            try
            {
                int row = this.g.Selection.GetSelectionRegion().GetRowsIndex()[0];
                int index = listIndex(row);
                // The last watch cannot move down.
                if (index == watched.Count)
                    return;
                Collection w = new Collection();
                // The counter matches list positions, so the selected entry is held in last and
                // added after the entry that follows it. E.g. A,B,C with B selected (index 2): A
                // is added, B held, then C and B added, giving A,C,B.
                int i = 1;
                string last = null;
                foreach (object o in this.watched)
                {
                    string s = Conversions.ToString(o);
                    if ((last != null))
                    {
                        w.Add(s, s);
                        w.Add(last, last);
                        last = null;
                    }
                    else if ((i == index))
                    {
                        last = s;
                    }
                    else
                    {
                        w.Add(s, s);
                    }

                    i = checked(i + 1);
                }

                this.watched = w;
                initialiseWatch();
                // Reselects the moved watch one row lower.
                this.g.Selection.SelectRow(checked(row + 1), true);
            }
            catch (Exception ex)
            {
            }
        }

        public void refreshView(bool stepped)
        {
            try
            {
                // Every address the buffer holds is read fresh, so a watched symbol at any address
                // shows its current value.
                this.debugee.getRAM(0, this.current.Length, this.current);
                foreach (SourceGrid.Cells.Cell cc in this.redCells)
                    cc.View = blackView;


                this.redCells = new Collection();
                int r = 1;
                // Row 0 is the header, and rows 1 to Count - 1 are watches.
                int to_ = checked(g.Rows.Count - 1);
                r = 1;
                for (; r <= to_; r = checked(r + 1))
                {
                    string sym = Conversions.ToString(g[r, 3].Value);
                    // Each row's address comes from symbolTable by the name in column 3; that name
                    // was in the table when the row was built.
                    int addr = Conversions.ToInteger(symbolTable[sym]);
                    // An address outside the 4097-byte buffer throws, and the catch then skips the
                    // remaining rows for this refresh.
                    sbyte x = this.current[addr];
                    if (x != this.previous[addr])
                    {
                        SourceGrid.Cells.Cell c = g[r, 1];
                        // Masking with 255 gives 0 to 255, e.g. -128 becomes 128, shown as "80".
                        c.Value = getHex(x & 255, 2);
                        c.View = this.redView;
                        redCells.Add(c);
                        c = g[r, 2];
                        c.Value = x & 255;
                        c.View = this.redView;
                        redCells.Add(c);
                        // Storing the new value keeps the cell black on later refreshes until the
                        // value changes again.
                        previous[addr] = x;
                    }
                }
            }
            catch (Exception e)
            {
            }

            this.g.Refresh();
        }

        private void initialiseWatch()
        {
            // Holds only watched names that the full table knows, each name once.
            this.symbolTable = new Hashtable();
            foreach (object o in this.watched)
            {
                string s = Conversions.ToString(o);
                if ((this.symbolTableAll.ContainsKey(s)) & !symbolTable.ContainsKey(s))
                {
                    this.symbolTable.Add(s, symbolTableAll[s]);
                }
            }

            // A rebuild drops all rows and forgets the red cells.
            this.g.Rows.Clear();
            this.redCells = new Collection();
            // Fresh zeroed buffers for addresses 0 to 4096 match the "00" text in each new row, so
            // the next refresh marks only nonzero values red.
            this.previous = new sbyte[4096 + 1];
            this.current = new sbyte[4096 + 1];
            string[] symbolNames = new string[checked(symbolTable.Count + 1)];
            foreach (object key in this.symbolTable.Keys)
            {
                string k = Conversions.ToString(key);
                int addr = Conversions.ToInteger(symbolTable[k]);
                if ((addr >= 0) & (addr <= this.symbolTable.Count))
                    symbolNames[addr] = k;
            }

            this.redView = new SourceGrid.Cells.Views.Cell();
            this.blackView = new SourceGrid.Cells.Views.Cell();
            this.redView.ForeColor = Color.Red;
            this.blackView.ForeColor = Color.Black;

            this.g.BorderStyle = BorderStyle.FixedSingle;
            this.g.ColumnsCount = 4;
            this.g.SelectionMode = SourceGrid.GridSelectionMode.Row;
            this.g.FixedRows = 1;
            this.g.Rows.Insert(0);
            this.g[0, 0] = new SourceGrid.Cells.ColumnHeader("Address");
            this.g[0, 1] = new SourceGrid.Cells.ColumnHeader("Hex");
            this.g[0, 2] = new SourceGrid.Cells.ColumnHeader("Decimal");
            this.g[0, 3] = new SourceGrid.Cells.ColumnHeader("Symbol Name");

            int row = 1;
            // Rows follow list order and skip names with no address, so up and down moves show up
            // here.
            foreach (object o in this.watched)
            {
                string sym = Conversions.ToString(o);
                if (this.symbolTable.ContainsKey(sym))
                {
                    this.g.Rows.Insert(row);
                    // Address as three hex digits, e.g. address 32 gives "020".
                    this.g[row, 0] = new SourceGrid.Cells.Cell(this.getHex(Conversions.ToInteger(symbolTable[sym]), 3));
                    this.g[row, 1] = new SourceGrid.Cells.Cell("00");
                    this.g[row, 2] = new SourceGrid.Cells.Cell("00");
                    this.g[row, 3] = new SourceGrid.Cells.Cell(sym);
                    row = checked(row + 1);
                }
            }

            this.g.AutoSizeCells();
            this.g.Refresh();
        }

        public void attachDebugee(IDebugee debugee)
        {
            this.debugee = debugee;
        }

        /// <summary>
        /// Maps 0 to 9 to their digit and 10 to 15 to A to F through character code 65 + i - 10,
        /// e.g. 11 gives 66, "B".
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
        /// Builds exactly places digits, lowest first, dropping higher ones. E.g. v = 171, places =
        /// 2: 171 % 16 = 11 gives "B", v = 10; 10 % 16 = 10 gives "AB".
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
    }
}
