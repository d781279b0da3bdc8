using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace NorroTo
{
    /// <summary>
    /// Edits an EEPROM property. Its value is either a file name (a .csv or .mch file, the filter
    /// comes from the property's editor parameters) or the contents inline as hex bytes each
    /// followed by a comma, e.g. "0a,ff,", as the devices store and read them. PropertyValue is
    /// the chosen file while its contents are left unedited, else the edited bytes inline.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class EEPROMEdit : Form
    {
        private readonly IopenBELNONORProperty prop;
        private readonly TextBox txtFile = new TextBox();
        private readonly TextBox txtData = new TextBox();
        private string loadedData;

        public EEPROMEdit(IopenBELNONORProperty prop, IopenBELNONORProperty psize)
        {
            this.prop = prop;
            Text = "EEPROM";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(470, 330);
            MinimizeBox = false;

            Label lblFile = new Label { Text = "File" };
            lblFile.SetBounds(8, 11, 40, 20);
            txtFile.SetBounds(50, 8, 330, 21);
            txtFile.ReadOnly = true;
            txtFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Button browse = new Button { Text = "Load..." };
            browse.SetBounds(387, 7, 75, 23);
            browse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            browse.Click += Browse_Click;

            Label lblSize = new Label();
            lblSize.SetBounds(8, 36, 454, 18);
            string size = psize == null ? null : psize.Value;
            lblSize.Text = "Hex bytes, 16 a line" + (string.IsNullOrEmpty(size) ? "" : " (size " + size + ")");

            txtData.Multiline = true;
            txtData.ScrollBars = ScrollBars.Vertical;
            txtData.Font = new Font(FontFamily.GenericMonospace, 9);
            txtData.SetBounds(8, 56, 454, 232);
            txtData.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(306, 297, 75, 25);
            ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ok.Click += Ok_Click;
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(387, 297, 75, 25);
            cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { lblFile, txtFile, browse, lblSize, txtData, ok, cancel });
            CancelButton = cancel;

            string value = prop.Value ?? "";
            if (value != "" && !value.Contains(",") && File.Exists(value))
                LoadFile(value);
            else
                txtData.Text = Layout(value);
            loadedData = txtData.Text;
        }

        public string PropertyValue { get; private set; }

        private void LoadFile(string fileName)
        {
            txtFile.Text = fileName;
            txtData.Text = Layout(File.ReadAllText(fileName));
            loadedData = txtData.Text;
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = prop.CustomEditorParams;
            if (dlg.ShowDialog() == DialogResult.OK && File.Exists(dlg.FileName))
                LoadFile(dlg.FileName);
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (txtFile.Text != "" && txtData.Text == loadedData)
            {
                PropertyValue = txtFile.Text;
            }
            else
            {
                StringBuilder inline = new StringBuilder();
                foreach (string b in Bytes(txtData.Text))
                {
                    if (!byte.TryParse(b, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte _))
                    {
                        MessageBox.Show(this, "\"" + b + "\" is not a hex byte.", Text);
                        return;
                    }
                    inline.Append(b).Append(',');
                }
                PropertyValue = inline.ToString();
            }
            DialogResult = DialogResult.OK;
        }

        private static string[] Bytes(string text)
        {
            return text.Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        // The bytes of a stored value laid out 16 to a line.
        private static string Layout(string value)
        {
            StringBuilder text = new StringBuilder();
            string[] bytes = Bytes(value);
            for (int i = 0; i < bytes.Length; i++)
            {
                text.Append(bytes[i]).Append(',');
                if (i % 16 == 15)
                    text.Append("\r\n");
            }
            return text.ToString();
        }
    }
}
