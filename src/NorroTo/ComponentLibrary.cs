using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace NorroTo
{
    /// <summary>
    /// Picks a part from the DIP IC library. serialised is the chosen entry's four lines (label,
    /// description, pin count, comma-separated pin names), which the DIP IC's Library property
    /// loads into its own properties. The library ships embedded as NorroTo.ComponentLibrary.txt,
    /// one entry of four lines per part with a blank line between entries.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ComponentLibrary : Form
    {
        private readonly ListBox lstParts = new ListBox();
        private readonly Label lblPins = new Label();
        private readonly List<string[]> parts = new List<string[]>();

        public string serialised;

        public ComponentLibrary()
        {
            Text = "Component Library";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 300);
            MinimizeBox = false;
            lstParts.SetBounds(8, 8, 344, 200);
            lstParts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstParts.SelectedIndexChanged += Part_Selected;
            lstParts.DoubleClick += Ok_Click;
            lblPins.SetBounds(8, 214, 344, 44);
            lblPins.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Button ok = new Button { Text = "OK" };
            ok.SetBounds(196, 266, 75, 25);
            ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ok.Click += Ok_Click;
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(277, 266, 75, 25);
            cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { lstParts, lblPins, ok, cancel });
            CancelButton = cancel;

            using (Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream("NorroTo.ComponentLibrary.txt"))
            using (StreamReader reader = new StreamReader(stm))
            {
                List<string> entry = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim() != "")
                        entry.Add(line.Trim());
                    if (entry.Count == 4)
                    {
                        parts.Add(entry.ToArray());
                        lstParts.Items.Add(entry[0] + " - " + entry[1]);
                        entry.Clear();
                    }
                }
            }
        }

        private void Part_Selected(object sender, EventArgs e)
        {
            if (lstParts.SelectedIndex >= 0)
            {
                string[] part = parts[lstParts.SelectedIndex];
                lblPins.Text = part[2] + " pins: " + part[3];
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            if (lstParts.SelectedIndex >= 0)
            {
                serialised = string.Join("\r\n", parts[lstParts.SelectedIndex]);
                DialogResult = DialogResult.OK;
            }
        }
    }
}
