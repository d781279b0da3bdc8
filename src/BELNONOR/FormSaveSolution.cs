using System;
using System.IO;
using System.Windows.Forms;

namespace BELNONOR
{
	/// <summary>
	/// Asks for a solution's name and the folder it goes in; the solution then lives in
	/// location\name\ (targetDir).
	/// </summary>
	public class FormSaveSolution : Form
	{
		public TextBox txtLocation;
		public TextBox txtName;
		private Button butBrowse;
		private Button butOK;
		private Button butCancel;
		private Label lblWhy;

		public FormSaveSolution()
		{
			Text = "Save Solution";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new System.Drawing.Size(460, 110);
			Label lblName = new Label { Text = "Name", Left = 10, Top = 14, Width = 70 };
			txtName = new TextBox { Left = 85, Top = 10, Width = 280 };
			Label lblLocation = new Label { Text = "Location", Left = 10, Top = 44, Width = 70 };
			txtLocation = new TextBox { Left = 85, Top = 40, Width = 280 };
			butBrowse = new Button { Text = "Browse...", Left = 372, Top = 39, Width = 80 };
			butOK = new Button { Text = "OK", Left = 290, Top = 76, DialogResult = DialogResult.OK };
			butCancel = new Button { Text = "Cancel", Left = 375, Top = 76, DialogResult = DialogResult.Cancel };
			lblWhy = new Label { Left = 10, Top = 80, Width = 270, ForeColor = System.Drawing.Color.DarkRed };
			Controls.AddRange(new Control[] { lblName, txtName, lblLocation, txtLocation, butBrowse, butOK, butCancel, lblWhy });
			AcceptButton = butOK;
			CancelButton = butCancel;
			// OK with a blank name keeps the dialog open and says why (the solution would be
			// written into the location itself). A location typed relative is handed on from the
			// current folder, whole, so location + name makes a path.
			FormClosing += (s, e) =>
			{
				if (DialogResult != DialogResult.OK)
					return;
				if (txtName.Text.Trim() == "")
				{
					lblWhy.Text = "The solution needs a name.";
					e.Cancel = true;
					return;
				}
				txtLocation.Text = Path.Combine(Directory.GetCurrentDirectory(), txtLocation.Text);
			};
			butBrowse.Click += (s, e) =>
			{
				using (FolderBrowserDialog dlg = new FolderBrowserDialog())
				{
					dlg.SelectedPath = txtLocation.Text;
					if (dlg.ShowDialog(this) == DialogResult.OK)
						txtLocation.Text = dlg.SelectedPath;
				}
			};
		}

		public string targetDir
		{
			get { return txtLocation.Text + Path.DirectorySeparatorChar + txtName.Text + Path.DirectorySeparatorChar; }
		}
	}
}
