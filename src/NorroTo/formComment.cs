using System.Drawing;
using System.Windows.Forms;

namespace NorroTo
{
    /// <summary>
    /// Edits a comment property's text in a multi-line box.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class formComment : Form
    {
        public TextBox TextBox1 = new TextBox();

        public formComment()
        {
            Text = "Comment";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 300);
            MinimizeBox = false;
            TextBox1.Multiline = true;
            TextBox1.AcceptsReturn = true;
            TextBox1.ScrollBars = ScrollBars.Both;
            TextBox1.WordWrap = false;
            TextBox1.SetBounds(8, 8, 384, 250);
            TextBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(236, 266, 75, 25);
            ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(317, 266, 75, 25);
            cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.Add(TextBox1);
            Controls.Add(ok);
            Controls.Add(cancel);
            CancelButton = cancel;
        }
    }
}
