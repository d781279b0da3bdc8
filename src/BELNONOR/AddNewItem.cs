using System;
using System.Windows.Forms;
using BELNONOR.Core;

namespace BELNONOR
{
	/// <summary>
	/// The "Add New Item" dialog: the kind of item being added, and its file name (defaultName),
	/// which the user may change or pick from disk.
	/// </summary>
	public class AddNewItem : Form
	{
		private BELNONORSolution solution_;
		private BELNONORProjectX project_;
		private ListView lstItems;
		private TextBox txtName;
		private Button butBrowse;
		private Button butOK;
		private Button butCancel;
		private string fileFilter;

		/// <summary>
		/// The solution and project are kept as given; the dialog reads neither.
		/// </summary>
		public AddNewItem(BELNONORSolution solution, BELNONORProjectX project)
		{
			solution_ = solution;
			project_ = project;
			Text = "Add New Item";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new System.Drawing.Size(460, 260);
			lstItems = new ListView { Left = 10, Top = 10, Width = 440, Height = 170, View = View.List, MultiSelect = false };
			Label lblName = new Label { Text = "Name", Left = 10, Top = 194, Width = 60 };
			txtName = new TextBox { Left = 75, Top = 190, Width = 290 };
			// Browse stays hidden until AddSourceFileProject sets fileFilter, which browse needs.
			butBrowse = new Button { Text = "Browse...", Left = 372, Top = 189, Width = 80, Visible = false };
			butOK = new Button { Text = "Add", Left = 290, Top = 226, DialogResult = DialogResult.OK };
			butCancel = new Button { Text = "Cancel", Left = 375, Top = 226, DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { lstItems, lblName, txtName, butBrowse, butOK, butCancel });
			AcceptButton = butOK;
			CancelButton = butCancel;
			butBrowse.Click += browse;
		}

		public string defaultName
		{
			get { return txtName.Text; }
			set { txtName.Text = value; }
		}

		private void addItem(string title)
		{
			ListViewItem item = lstItems.Items.Add(BELNONOROptions.Translate(title));
			// With MultiSelect off, selecting each new item drops the last one, so the item added
			// last is selected.
			item.Selected = true;
		}

		public void AddBreadboard() { addItem("Breadboard"); }
		public void AddLogicAnalyser() { addItem("Logic Analyser"); }
		public void AddPipingCode() { addItem("GrapeVine"); }
		public void addCDK() { addItem("Pin Diagram (CDK)"); }
		public void AddXmlCode() { addItem("XML"); }
		public void AddHeader() { addItem("C Header"); }
		public void AddCPP() { addItem("C++ Source"); }
		public void AddAlriTorAppCode() { addItem("Boogie Source"); }
		public void AddInoCode() { addItem("Arduino Sketch"); }

		public void AddSourceProject(string projectType)
		{
			addItem(projectType + " Source Project");
		}

		/// <summary>
		/// A source file may also be an existing one, picked with the filter (e.g. "*.ino").
		/// </summary>
		public void AddSourceFileProject(string language, string filter)
		{
			addItem(language + " Source File");
			// For language "Arduino" and filter "*.ino" this gives "Arduino (*.ino)|*.ino", the
			// description|pattern pair that OpenFileDialog expects.
			fileFilter = language + " (" + filter + ")|" + filter;
			butBrowse.Visible = true;
		}

		private void browse(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = fileFilter;
				// A name that does not exist yet may be typed, for a new file.
				dlg.CheckFileExists = false;
				// Only the file name is kept, not its folder.
				if (dlg.ShowDialog(this) == DialogResult.OK)
					defaultName = System.IO.Path.GetFileName(dlg.FileName);
			}
		}
	}
}
