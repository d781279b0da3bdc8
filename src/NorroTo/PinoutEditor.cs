/*
 * Edits a chip's pinout in a dialog: a SourceGrid table with one row per pin, holding its number,
 * name and IO type, plus optional DIP footprint fields for display name, spacing and a PNG logo.
 * The pin count combo box drives resizeGrid, which builds the grid on first use and afterwards
 * only adds or removes rows, so names already typed survive a count change. Deserialise fills the
 * grid from Base64 of comma-joined name and type pairs. serialise writes a footprint block and a
 * pin block, each Base64-encoded, joined by a comma. OK and Cancel only set DialogResult and close
 * the form.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace NorroTo
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PinoutEditor : System.Windows.Forms.Form
    {

        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // base.Dispose runs in finally so the form itself is still disposed if disposing the
            // designer components throws.
            try
            {
                if (disposing && components is not null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            panelGrid = new Panel();
            lstPinCount = new ComboBox();
            Label1 = new Label();
            GroupBox1 = new GroupBox();
            Button1 = new Button();
            Label4 = new Label();
            PictureBox1 = new PictureBox();
            lstSpacing = new ComboBox();
            Label2 = new Label();
            Label3 = new Label();
            txtName = new TextBox();
            checkDIP = new CheckBox();
            Button2 = new Button();
            Button3 = new Button();
            GroupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)PictureBox1).BeginInit();
            SuspendLayout();
            // 
            // panelGrid
            // 
            panelGrid.Location = new Point(12, 166);
            panelGrid.Name = "panelGrid";
            panelGrid.Size = new Size(381, 384);
            panelGrid.TabIndex = 0;
            // 
            // lstPinCount
            // 
            lstPinCount.FormattingEnabled = true;
            lstPinCount.Location = new Point(73, 6);
            lstPinCount.Name = "lstPinCount";
            lstPinCount.Size = new Size(112, 21);
            lstPinCount.TabIndex = 1;
            // 
            // Label1
            // 
            Label1.AutoSize = true;
            Label1.Location = new Point(12, 9);
            Label1.Name = "Label1";
            Label1.Size = new Size(55, 13);
            Label1.TabIndex = 2;
            Label1.Text = "PinCount";
            // 
            // GroupBox1
            // 
            GroupBox1.Controls.Add(Button1);
            GroupBox1.Controls.Add(Label4);
            GroupBox1.Controls.Add(PictureBox1);
            GroupBox1.Controls.Add(lstSpacing);
            GroupBox1.Controls.Add(Label2);
            GroupBox1.Controls.Add(Label3);
            GroupBox1.Controls.Add(txtName);
            GroupBox1.Enabled = false;
            GroupBox1.Location = new Point(12, 48);
            GroupBox1.Name = "GroupBox1";
            GroupBox1.Size = new Size(381, 112);
            GroupBox1.TabIndex = 5;
            GroupBox1.TabStop = false;
            // 
            // Button1
            // 
            Button1.Location = new Point(95, 80);
            Button1.Name = "Button1";
            Button1.Size = new Size(74, 25);
            Button1.TabIndex = 13;
            Button1.Text = "Browse...";
            Button1.UseVisualStyleBackColor = true;
            // 
            // Label4
            // 
            Label4.AutoSize = true;
            Label4.Location = new Point(52, 83);
            Label4.Name = "Label4";
            Label4.Size = new Size(33, 13);
            Label4.TabIndex = 12;
            Label4.Text = "Logo";
            Label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // PictureBox1
            // 
            PictureBox1.Location = new Point(266, 23);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new Size(92, 79);
            PictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            PictureBox1.TabIndex = 11;
            PictureBox1.TabStop = false;
            // 
            // lstSpacing
            // 
            lstSpacing.FormattingEnabled = true;
            lstSpacing.Location = new Point(91, 51);
            lstSpacing.Name = "lstSpacing";
            lstSpacing.Size = new Size(79, 21);
            lstSpacing.TabIndex = 10;
            // 
            // Label2
            // 
            Label2.AutoSize = true;
            Label2.Location = new Point(17, 54);
            Label2.Name = "Label2";
            Label2.Size = new Size(68, 13);
            Label2.TabIndex = 9;
            Label2.Text = "DIP Spacing";
            Label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // Label3
            // 
            Label3.AutoSize = true;
            Label3.Location = new Point(9, 26);
            Label3.Name = "Label3";
            Label3.Size = new Size(76, 13);
            Label3.TabIndex = 8;
            Label3.Text = "Display Name";
            Label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtName
            // 
            txtName.Location = new Point(91, 23);
            txtName.Name = "txtName";
            txtName.Size = new Size(145, 22);
            txtName.TabIndex = 7;
            // 
            // checkDIP
            // 
            checkDIP.AutoSize = true;
            checkDIP.Location = new Point(15, 33);
            checkDIP.Name = "checkDIP";
            checkDIP.Size = new Size(160, 17);
            checkDIP.TabIndex = 6;
            checkDIP.Text = "Add Default DIP Footprint";
            checkDIP.UseVisualStyleBackColor = true;
            // 
            // Button2
            // 
            Button2.Location = new Point(253, 9);
            Button2.Name = "Button2";
            Button2.Size = new Size(65, 25);
            Button2.TabIndex = 7;
            Button2.Text = "OK";
            Button2.UseVisualStyleBackColor = true;
            // 
            // Button3
            // 
            Button3.Location = new Point(324, 10);
            Button3.Name = "Button3";
            Button3.Size = new Size(65, 24);
            Button3.TabIndex = 8;
            Button3.Text = "Cancel";
            Button3.UseVisualStyleBackColor = true;
            // 
            // PinoutEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(401, 555);
            Controls.Add(Button3);
            Controls.Add(Button2);
            Controls.Add(checkDIP);
            Controls.Add(GroupBox1);
            Controls.Add(Label1);
            Controls.Add(lstPinCount);
            Controls.Add(panelGrid);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "PinoutEditor";
            Text = "PinoutEditor";
            GroupBox1.ResumeLayout(false);
            GroupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)PictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private Panel _panelGrid;

        internal virtual Panel panelGrid
        {
            get
            {
                return _panelGrid;
            }
            // Synchronized locks the form instance while the handler is moved from the old panel
            // to the new one, so the assignment in InitializeComponent is what attaches
            // panelGrid_Resize.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Resize = panelGrid_Resize;
                Panel value_ = _panelGrid;
                if (value_ is not null)
                    value_.Resize -= value_Resize;
                _panelGrid = value;
                value_ = _panelGrid;
                if (value_ is not null)
                    value_.Resize += value_Resize;
            }
        }

        private ComboBox _lstPinCount;

        internal virtual ComboBox lstPinCount
        {
            get
            {
                return _lstPinCount;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lstPinCount = value;
            }
        }

        private Label _Label1;

        internal virtual Label Label1
        {
            get
            {
                return _Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        private GroupBox _GroupBox1;

        internal virtual GroupBox GroupBox1
        {
            get
            {
                return _GroupBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _GroupBox1 = value;
            }
        }

        private CheckBox _checkDIP;

        internal virtual CheckBox checkDIP
        {
            get
            {
                return _checkDIP;
            }
            // Same handler-moving pattern as panelGrid: whichever CheckBox is stored here is the
            // one whose CheckedChanged toggles the footprint group.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_CheckedChanged = checkDIP_CheckedChanged;
                CheckBox value_ = _checkDIP;
                if (value_ is not null)
                    value_.CheckedChanged -= value_CheckedChanged;
                _checkDIP = value;
                value_ = _checkDIP;
                if (value_ is not null)
                    value_.CheckedChanged += value_CheckedChanged;
            }
        }

        private Label _Label2;

        internal virtual Label Label2
        {
            get
            {
                return _Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }

        private Label _Label3;

        internal virtual Label Label3
        {
            get
            {
                return _Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label3 = value;
            }
        }

        private TextBox _txtName;

        internal virtual TextBox txtName
        {
            get
            {
                return _txtName;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtName = value;
            }
        }

        private ComboBox _lstSpacing;

        internal virtual ComboBox lstSpacing
        {
            get
            {
                return _lstSpacing;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lstSpacing = value;
            }
        }

        private Button _Button1;

        internal virtual Button Button1
        {
            get
            {
                return _Button1;
            }
            // Browse, OK and Cancel buttons follow the same pattern, so their Click handlers are
            // attached when InitializeComponent assigns them.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = Button1_Click;
                Button value_ = _Button1;
                if (value_ is not null)
                    value_.Click -= value_Click;
                _Button1 = value;
                value_ = _Button1;
                if (value_ is not null)
                    value_.Click += value_Click;
            }
        }

        private Label _Label4;

        internal virtual Label Label4
        {
            get
            {
                return _Label4;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label4 = value;
            }
        }

        private PictureBox _PictureBox1;

        internal virtual PictureBox PictureBox1
        {
            get
            {
                return _PictureBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _PictureBox1 = value;
            }
        }

        private Button _Button2;

        internal virtual Button Button2
        {
            get
            {
                return _Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = Button2_Click;
                Button value_ = _Button2;
                if (value_ is not null)
                    value_.Click -= value_Click;
                _Button2 = value;
                value_ = _Button2;
                if (value_ is not null)
                    value_.Click += value_Click;
            }
        }

        private Button _Button3;

        internal virtual Button Button3
        {
            get
            {
                return _Button3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Click = Button3_Click;
                Button value_ = _Button3;
                if (value_ is not null)
                    value_.Click -= value_Click;
                _Button3 = value;
                value_ = _Button3;
                if (value_ is not null)
                    value_.Click += value_Click;
            }
        }

        /// <summary>
        /// Load is hooked here, but the combo boxes are only filled when the form loads; until then
        /// lstPinCount has no items and no TextChanged handler.
        /// </summary>
        public PinoutEditor() : base()
        {
            Load += PinoutEditor_Load;
            scaleFactor = 1;

            //This call is required by the Windows Form Designer.
            InitializeComponent();
        }
        /// <summary>
        /// Column indexes in the grid; row 0 is the header, so pin n sits in row n.
        /// </summary>
        private const int COL_PIN = 0;
        private const int COL_NAME = 1;
        private const int COL_IO = 2;
        /// <summary>
        /// The pin grid, created by resizeGrid on first use; while it is null, serialise returns an
        /// empty string.
        /// </summary>
        private SourceGrid.Grid g;
        private string b64Original;
        private SourceGrid.Grid gOld = default;
        private Bitmap bmp = default;
        private Bitmap bmpView = default;
        private int coordRow;
        private double scaleFactor;
        private Rectangle clipping;
        private bool scaled;

        private SourceGrid.Cells.Editors.ComboBox groupEditor;
        private string[] groups = new[] { "default" };

        private SourceGrid.Cells.Editors.ComboBox pinTypeEditor;
        /// <summary>
        /// Choices offered by the IO column's drop-down; new rows start at "??".
        /// </summary>
        private string[] pinTypes = new[] { "in", "out", "tris", "gnd", "vcc", "nc", "??" };
        private string componentSourceFile;
        private string persisted;
        /// <summary>
        /// Base64 of the chosen PNG file's raw bytes; it stays null until Browse succeeds, and then
        /// the footprint's logo field is empty.
        /// </summary>
        private string logoB64;
        private void PinoutEditor_Load(object sender, EventArgs e)
        {
            // Loads all of the items in the pin count drop down list
            string[] pinsArray =
            {
                "1",
                "2",
                "3",
                "4",
                "6",
                "8",
                "12",
                "10",
                "14",
                "16",
                "18",
                "20",
                "24",
                "28",
                "32",
                "40",
            };
            foreach (string pins in pinsArray)
            {
                lstPinCount.Items.Add(pins);
            }
            // From here on every change to the pin count text, typed or selected, calls
            // resizeGrid.
            lstPinCount.TextChanged += PinCountChanged;
            // adds spacings to dip spacing list
            lstSpacing.Items.Add("3");
            // The item carries a trailing space; serialiseDIP keeps only the first character, so
            // it is stored as 5.
            lstSpacing.Items.Add("5 ");
            // Sets the default spacing that serialiseDIP reads.
            lstSpacing.Text = "3";
        }
        public void Deserialise(string storedValue)
        {
            // A null or empty value falls back to 14 unnamed pins. The grid is built here, as
            // below: the TextChanged handler is only attached once Load has run.
            if ((storedValue ?? "") == "")
            {
                lstPinCount.Text = "14";
                resizeGrid();
                return;
            }
            // Decodes the Base64 to UTF-8 text and splits on commas, giving name, type, name, type
            // and so on, then one empty element from the trailing comma.
            string[] lst = new UTF8Encoding().GetString(Convert.FromBase64String(storedValue)).Split(',');
            // The pin count is half the element count, rounded down. For example, 14 pins give 29
            // elements and 3 pins give 7.
            int count = lst.Length / 2;
            // If Load has run, setting Text also fires PinCountChanged; the second resizeGrid call
            // then finds count + 1 rows and changes nothing.
            lstPinCount.Text = count.ToString();
            // create/resize grid as dictated by lstPinCount
            resizeGrid();
            int ii = 0;
            // ii walks the flat list two at a time while ij is the grid row; pin 2, for example,
            // reads elements 2 and 3.
            for (int ij = 1, loopTo = count; ij <= loopTo; ij++)
            {
                // Names are written back as stored, so a ";" that serialise put in place of a
                // comma stays a ";".
                g[ij, COL_NAME].Value = lst[ii];
                ii += 1;
                // next column (e.g. io pin)
                g[ij, COL_IO].Value = lst[ii];
                ii += 1;
            }
        }
        private void PinCountChanged(object sender, EventArgs e)
        {
            resizeGrid();
        }
        public string serialise()
        {
            if (g is null)
            {
                return "";
            }
            else
            {
                // The count comes from the combo box, not from the grid; text that is not a number
                // makes Conversions.ToInteger throw here, and nothing in this method catches it.
                int count = Conversions.ToInteger(lstPinCount.Text);
                string s = "";
                // For two pins named A and B with types in and out, s becomes "A,in,B,out,".
                for (var p = 1; p <= count; p++)
                {
                    // A comma would split the name into two fields, so it is written as ";".
                    s = Conversions.ToString(s + ("" + g[p, COL_NAME].Value).Replace(",", ";") + "," + g[p, COL_IO].Value + ",");
                }
                UTF8Encoding encoding = new();
                // With the footprint box unchecked, serialiseDIP returns "", so the result starts
                // with a comma followed by the pin block.
                return serialiseDIP() + "," + Convert.ToBase64String(encoding.GetBytes(s));
            }
        }

        private string serialiseDIP()
        {
            UTF8Encoding encoding = new();
            if (checkDIP.Checked)
            {
                // Fields are the display name, the first character of the spacing text and the
                // logo Base64, each followed by a comma; an empty spacing text makes Substring
                // throw, and a null logoB64 adds nothing.
                string dataStr = txtName.Text.Replace(",", ";") + "," + lstSpacing.Text.Substring(0, 1) + "," + logoB64 + ",";
                // The footprint fields are joined with commas before encoding, so a comma inside
                // the display name is written as ";" rather than adding an extra field.
                return Convert.ToBase64String(encoding.GetBytes(dataStr));
            }
            else
            {
                return "";
            }
        }
        // creates or recreates grid based upon value of combo box
        private void resizeGrid()
        {
            try
            {
                // A pin count that cannot be parsed throws here, and the catch below ends the
                // method before the grid is changed.
                int count = Conversions.ToInteger(lstPinCount.Text);
                int ii = 1;
                // Three cases: with no grid yet, build it and fill from row 1; with fewer pins
                // than rows, trim; otherwise append from the current row count.
                if (g is null)
                {
                    g = new();
                    panelGrid.Controls.Add(g);
                }
                else if (count < g.Rows.Count)
                {
                    // The row count is pins plus the header, so going from 14 pins (15 rows) to 8
                    // removes rows until 9 remain; when the count already matches, nothing is
                    // removed and the method returns.
                    while (count + 1 < g.Rows.Count)
                    {
                        g.Rows.Remove(g.Rows.Count - 1);
                    }

                    return;
                }
                else
                {
                    // Appending starts at the first missing pin row: going from 8 pins (9 rows) to
                    // 14 sets ii to 9 and inserts rows 9 to 14.
                    ii = g.Rows.Count;
                }
                g.AutoSize = true;
                g.Dock = DockStyle.Fill;
                int numCol = 3;
                string s = "";
                var editor = new SourceGrid.Cells.Editors.TextBox(s.GetType());
                g.BorderStyle = BorderStyle.FixedSingle;
                // ii stays 1 only for a newly created grid, so the header row and column widths
                // are set up once.
                if (ii == 1)
                {
                    // add header row (well... column)
                    g.ColumnsCount = numCol;
                    g.FixedRows = 1;
                    g.Rows.Insert(0);
                    g[0, COL_PIN] = new SourceGrid.Cells.ColumnHeader("Pin");
                    g.Columns[COL_PIN].Width = 40;
                    g[0, COL_NAME] = new SourceGrid.Cells.ColumnHeader("Name");
                    g.Columns[COL_NAME].Width = 50;
                    g[0, COL_IO] = new SourceGrid.Cells.ColumnHeader("IO");
                    g.Columns[COL_IO].Width = 50;
                }

                // Pin type drop-down editor.
                pinTypeEditor = new SourceGrid.Cells.Editors.ComboBox(s.GetType());
                // A fresh editor is made on every call that reaches this point; only rows added in
                // this call use it.
                pinTypeEditor.StandardValues = pinTypes;
                pinTypeEditor.EditableMode = SourceGrid.EditableMode.SingleClick | SourceGrid.EditableMode.AnyKey | SourceGrid.EditableMode.Focus;

                // add pin rows
                for (var p = ii; p <= count; p++)
                {
                    g.Rows.Insert(p);
                    // New rows default to the name PinN and the type "??"; existing rows are not
                    // touched, so their edited values remain.
                    g[p, COL_PIN] = new SourceGrid.Cells.Cell(Conversions.ToString(p));
                    g[p, COL_NAME] = new SourceGrid.Cells.Cell("Pin" + Conversions.ToString(p), editor);
                    g[p, COL_IO] = new SourceGrid.Cells.Cell("??", pinTypeEditor);
                }

                g.Dock = DockStyle.Fill;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Panel resizes also run resizeGrid; with an unchanged pin count it adds or removes
        /// nothing.
        /// </summary>
        private void panelGrid_Resize(object sender, EventArgs e)
        {
            resizeGrid();
        }

        private void checkDIP_CheckedChanged(object sender, EventArgs e)
        {
            // GroupBox1 starts disabled in InitializeComponent, so the footprint fields can only
            // be edited while the box is checked.
            GroupBox1.Enabled = checkDIP.Checked;
        }

        private void Button2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Button3_Click(object sender, EventArgs e)
        {
            // Return nothing
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new();
            // Any exception is swallowed; if the Bitmap constructor fails, logoB64 has already
            // been updated while the preview keeps the old image.
            try
            {
                dlg.Filter = "Logo Image|*.png";
                // Cancelling the dialog leaves logoB64 and the preview unchanged.
                if (dlg.ShowDialog() == DialogResult.OK && System.IO.File.Exists(dlg.FileName))
                {
                    // Convert to base 64 with Base64string
                    logoB64 = Convert.ToBase64String(File.ReadAllBytes(dlg.FileName));

                    // logoB64 holds the file's original bytes, so the magenta transparency applied
                    // below affects only the preview.
                    var img = new Bitmap(dlg.FileName);
                    img.MakeTransparent(Color.Magenta);
                    // PictureBox1 uses AutoSize, so the box takes the image's own size.
                    PictureBox1.Image = img;

                }
            }
            catch (Exception ex)
            {
            }
        }


    }

    /// <summary>
    /// Pairs a display text with a stored value; ToString returns the display text, which is what
    /// WinForms list controls show for an object item.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SelectionItem
    {
        public string displayName;
        public string value;
        public SelectionItem(string displayName_, string value_)
        {
            displayName = displayName_;
            this.value = value_;
        }
        /// <summary>
        /// The single-argument form uses the same text for both display and value.
        /// </summary>
        public SelectionItem(string value_)
        {
            this.displayName = value_;
            this.value = value_;
        }
        public override string ToString()
        {
            return displayName;
        }
    }
}
