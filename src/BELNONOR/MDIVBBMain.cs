using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace BELNONOR
{
	/// <summary>
	/// The main window: menus and toolbar over the fixed toolbars, the editors panel in the middle
	/// and, on the right, the solution tree above the properties panel; a status bar below. Its
	/// items call the application's own handlers.
	/// </summary>
	public class MDIVBBMain : Form
	{
		public Panel PanelEditors;
		public Panel PanelSolution;
		public Panel PanelProperties;
		public Panel PanelRHS;
		public Panel panelFixedToolbars;
		public ToolTip ToolTip;
		public ToolStripMenuItem DeleteToolStripMenuItem;
		public ToolStripDropDownButton TutorialList;
		public ToolStrip TutorialNavToolbar;
		public ToolStripButton butRunSim;
		public Panel PanelLicences;

		private MenuStrip menu;
		private ToolStrip toolbar;
		private ToolStripMenuItem menuRecent;
		private ToolStripButton butStopSim;
		private ToolStripMenuItem menuRun, menuStop, menuSaveAll, menuSaveAs, menuClose;
		private StatusStrip statusBar;
		private ToolStripStatusLabel statusLabel;
		private ToolStripStatusLabel statusSimTime;
		private ToolStripStatusLabel statusRealSim;
		private ToolStripProgressBar statusProgress;
		private int state;

		private delegate void doUpdateStatusLabel(string text);
		private delegate void doUpdateProgress(int val);
		private delegate void doUpdateStatus(double simTime, double realTime, string msg);

		public MDIVBBMain()
		{
			// The window registers itself as the application's main form before any of its parts
			// are built.
			BELNONORCore.BELNONORApp.MainForm = this;
			Text = "BELNONOR";
			Size = new Size(1200, 800);
			StartPosition = FormStartPosition.CenterScreen;
			ToolTip = new ToolTip();

			PanelEditors = new Panel { Dock = DockStyle.Fill, Visible = false };
			PanelSolution = new Panel { Dock = DockStyle.Top, Height = 280 };
			PanelProperties = new Panel { Dock = DockStyle.Fill };
			PanelRHS = new Panel { Dock = DockStyle.Right, Width = 300, Visible = false };
			// Inside PanelRHS the last control added docks first. So the solution tree takes the
			// top, the splitter sits under it and sizes it, and the properties panel fills the
			// rest.
			PanelRHS.Controls.Add(PanelProperties);
			PanelRHS.Controls.Add(new Splitter { Dock = DockStyle.Top });
			PanelRHS.Controls.Add(PanelSolution);
			panelFixedToolbars = new Panel { Dock = DockStyle.Top, Height = 28 };

			createMenus();
			createToolbars();
			createStatusBar();
			createLicences();

			// Docking goes from the last control added inwards: the fill panel is added first.
			Controls.Add(PanelLicences);
			// The editors and the licences panels both fill the same middle area. The licences
			// panel is hidden until Tools > Licences brings it to the front.
			Controls.Add(PanelEditors);
			// Docked to the right just inside PanelRHS, this splitter sizes the right-hand panel.
			Controls.Add(new Splitter { Dock = DockStyle.Right });
			Controls.Add(PanelRHS);
			Controls.Add(panelFixedToolbars);
			Controls.Add(TutorialNavToolbar);
			Controls.Add(toolbar);
			Controls.Add(menu);
			// The status bar is added last, so it docks first and spans the full width at the
			// bottom, under the right-hand panel.
			Controls.Add(statusBar);
			MainMenuStrip = menu;

			FormClosing += handleClosing;
		}

		private static ToolStripMenuItem item(string text, EventHandler click, Keys keys = Keys.None)
		{
			ToolStripMenuItem m = new ToolStripMenuItem(text, null, click);
			// With Keys.None the item gets no shortcut.
			if (keys != Keys.None)
				m.ShortcutKeys = keys;
			return m;
		}

		private BELNONORApplication App
		{
			get { return BELNONORCore.BELNONORApp; }
		}

		private void createMenus()
		{
			menu = new MenuStrip();

			ToolStripMenuItem menuNew = new ToolStripMenuItem("&New");
			menuNew.DropDownItems.AddRange(new ToolStripItem[] {
				item("Arduino &Simulation Solution...", (s, e) => newSolution(App.OpenNewArduinoSimSolution)),
				item("&Arduino Solution...", (s, e) => newSolution(App.OpenNewArduinoSolution)),
				item("&Boogie Solution...", (s, e) => newSolution(App.OpenNewBoogieSolution)),
				item("&DROID Solution...", (s, e) => newSolution(App.OpenNewDROIDSolution)),
				item("DROID&INO Solution...", (s, e) => newSolution(() => App.OpenNewDROIDINOSolution(false))) });
			menuRecent = new ToolStripMenuItem("&Recent Solutions");
			menuSaveAll = item("Save &All", (s, e) => App.SaveAll(), Keys.Control | Keys.S);
			menuSaveAs = item("Save Solution &As...", (s, e) => App.SaveAs());
			menuClose = item("&Close Solution", (s, e) => App.CloseSolution());
			ToolStripMenuItem menuFile = new ToolStripMenuItem("&File");
			// Filled as the File menu opens: an item with no entries yet has no drop-down to open.
			menuFile.DropDownOpening += (s, e) => fillRecent();
			menuFile.DropDownItems.AddRange(new ToolStripItem[] {
				menuNew,
				item("&Open Solution...", openSolution, Keys.Control | Keys.O),
				menuSaveAll, menuSaveAs, menuClose,
				new ToolStripSeparator(), menuRecent,
				new ToolStripSeparator(), item("E&xit", (s, e) => Close()) });

			DeleteToolStripMenuItem = item("&Delete", (s, e) => App.Delete(), Keys.Delete);
			ToolStripMenuItem menuEdit = new ToolStripMenuItem("&Edit");
			menuEdit.DropDownItems.AddRange(new ToolStripItem[] {
				item("&Undo", (s, e) => App.Undo(), Keys.Control | Keys.Z),
				item("&Redo", (s, e) => App.Redo(), Keys.Control | Keys.Y),
				new ToolStripSeparator(),
				item("Cu&t", (s, e) => App.Cut(), Keys.Control | Keys.X),
				item("&Copy", (s, e) => App.Copy(), Keys.Control | Keys.C),
				item("&Paste", (s, e) => App.Paste(), Keys.Control | Keys.V),
				DeleteToolStripMenuItem,
				new ToolStripSeparator(),
				item("Select &All", (s, e) => App.SelectAll(), Keys.Control | Keys.A) });

			ToolStripMenuItem menuView = new ToolStripMenuItem("&View");
			for (int i = 1; i <= 3; i++)
			{
				// The loop variable is copied because a for loop shares one i across all
				// iterations; capturing i itself would give every item the value 4. "View &1"
				// selects view 0.
				int view = i - 1;
				menuView.DropDownItems.Add(item("View &" + i, (s, e) => { if (App.GetViewManager != null) App.SelectView(view); }));
			}

			menuRun = item("&Run", (s, e) => App.RunSim(), Keys.F5);
			menuStop = item("&Stop", (s, e) => App.StopSim(), Keys.Shift | Keys.F5);
			ToolStripMenuItem menuSim = new ToolStripMenuItem("&Simulation");
			menuSim.DropDownItems.AddRange(new ToolStripItem[] { menuRun, menuStop });

			ToolStripMenuItem menuTools = new ToolStripMenuItem("&Tools");
			menuTools.DropDownItems.AddRange(new ToolStripItem[] {
				item("&Options...", (s, e) => showOptions()),
				item("&Licences", (s, e) => { PanelLicences.Visible = !PanelLicences.Visible; PanelLicences.BringToFront(); }) });

			menu.Items.AddRange(new ToolStripItem[] { menuFile, menuEdit, menuView, menuSim, menuTools });
		}

		// The options dialog; its changes reach the open solution's editors.
		private void showOptions()
		{
			// This is the same default form instance each time. Preferences are pushed only on OK
			// and only while a solution is open.
			if (My.MyProject.Forms.BELNONOROptions.ShowDialog(this) == DialogResult.OK && App.CurrentSolution != null)
				App.CurrentSolution.UpdatePreferences();
		}

		/// <summary>
		/// The licences view over the editors (Tools > Licences shows and hides it): LicensingA
		/// paints each feature with its state and buy buttons, scrolled by the bar, and takes
		/// the clicks on them.
		/// </summary>
		private void createLicences()
		{
			PanelLicences = new Panel { Dock = DockStyle.Fill, Visible = false, BackColor = Color.White };
			// Each feature gets 84 units of scroll. A small step moves one feature and a large
			// step four (336 = 4 × 84); with 5 features the maximum is 420.
			VScrollBar scroll = new VScrollBar { Dock = DockStyle.Right, SmallChange = 84, LargeChange = 336 };
			scroll.Maximum = BELNONORCore.getEmbeddedXMLDocument("LicenseFeatures.xml").SelectNodes("//FEATURE").Count * 84;
			// DrawView paints from scroll.Value, so each move of the bar repaints the panel.
			scroll.ValueChanged += (s, e) => PanelLicences.Invalidate();
			PanelLicences.Controls.Add(scroll);
			PanelLicences.Paint += (s, e) => LicensingA.DrawView(e.Graphics, scroll.Value);
			// Click coordinates are passed as panel coordinates.
			PanelLicences.MouseClick += (s, e) => LicensingA.Click(e.X, e.Y);
		}

		private void createToolbars()
		{
			toolbar = new ToolStrip();
			butRunSim = new ToolStripButton("Run", null, (s, e) => App.RunSim()) { ToolTipText = "Run the simulation" };
			butStopSim = new ToolStripButton("Stop", null, (s, e) => App.StopSim()) { ToolTipText = "Stop the simulation" };
			toolbar.Items.AddRange(new ToolStripItem[] {
				new ToolStripButton("Open", null, openSolution) { ToolTipText = "Open a solution" },
				new ToolStripButton("Save", null, (s, e) => App.SaveAll()) { ToolTipText = "Save all" },
				new ToolStripSeparator(),
				new ToolStripButton("Undo", null, (s, e) => App.Undo()),
				new ToolStripButton("Redo", null, (s, e) => App.Redo()),
				new ToolStripSeparator(),
				butRunSim, butStopSim });

			// The tutorial bar lists the solution's sibling folders; its Tag names the next one.
			TutorialNavToolbar = new ToolStrip { Visible = false };
			TutorialList = new ToolStripDropDownButton("Tutorials");
			// The clicked item's text is the name of the sibling folder to open.
			TutorialList.DropDownItemClicked += (s, e) => openTutorial(e.ClickedItem.Text);
			TutorialNavToolbar.Items.Add(TutorialList);
			// When Tag is not set there is no name, and openTutorial does nothing.
			TutorialNavToolbar.Items.Add(new ToolStripButton("Next", null, (s, e) => openTutorial(Conversions.ToString(TutorialList.Tag))));
		}

		private void createStatusBar()
		{
			statusBar = new StatusStrip();
			statusLabel = new ToolStripStatusLabel("Ready") { Spring = true, TextAlign = ContentAlignment.MiddleLeft };
			statusSimTime = new ToolStripStatusLabel("");
			// The real-time label stays hidden until StatusBarEnableRealSim turns it on.
			statusRealSim = new ToolStripStatusLabel("") { Visible = false };
			statusProgress = new ToolStripProgressBar { Visible = false };
			statusBar.Items.AddRange(new ToolStripItem[] { statusLabel, statusSimTime, statusRealSim, statusProgress });
		}

		// The open solution is closed first, as Open does (a new one would be laid over it); where
		// the user keeps it (Cancel at "Save Changes"), no new one is made.
		private void newSolution(Action openNew)
		{
			App.CloseSolution();
			// If CurrentSolution is still set here, the close was refused.
			if (App.CurrentSolution == null)
				openNew();
		}

		private void openSolution(object sender, EventArgs e)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Filter = "BELNONOR Solution|*.VSM|All files|*.*";
				dlg.InitialDirectory = App.CurrentPerspective.DefaultDirectory;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					App.CloseSolution();
					App.OpenSolutionFromFilename(dlg.FileName);
				}
			}
		}

		private void fillRecent()
		{
			// The list is rebuilt each time the menu opens, so it follows MostRecentlyUsed.
			menuRecent.DropDownItems.Clear();
			List recent = App.MostRecentlyUsed.RecentlyUsed;
			int count = Conversions.ToInteger(recent.ListCount);
			// At most ten entries are shown.
			for (int i = 0; i < count && i < 10; i++)
			{
				// The index is copied because filename takes it by ref; the loop counter is never
				// changed by the call.
				int index = i;
				string filename = App.MostRecentlyUsed.filename(ref index);
				// Empty slots are skipped, so menu positions need not match list indexes.
				if (string.IsNullOrEmpty(filename))
					continue;
				// filename is declared inside the loop, so each item opens its own file.
				menuRecent.DropDownItems.Add(item(filename, (s, e) =>
				{
					App.CloseSolution();
					App.OpenSolutionFromFilename(filename);
				}));
			}
			// The menu is disabled when no entry was added.
			menuRecent.Enabled = menuRecent.DropDownItems.Count > 0;
		}

		private void openTutorial(string name)
		{
			if (string.IsNullOrEmpty(name) || App.CurrentSolution == null || App.CurrentSolution.SolutionDirectory == null)
				return;
			// Tutorials are sibling folders of the solution's folder. The first *.VSM file found
			// in the named folder is opened.
			System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(App.CurrentSolution.SolutionDirectory.LocalPath).Parent;
			System.IO.FileInfo[] solutions = new System.IO.DirectoryInfo(System.IO.Path.Combine(dir.FullName, name)).GetFiles("*.VSM");
			// If the folder holds no solution file, the open solution is not closed.
			if (solutions.Length > 0)
			{
				App.CloseSolution();
				App.OpenSolutionFromFilename(solutions[0].FullName);
			}
		}

		private void handleClosing(object sender, FormClosingEventArgs e)
		{
			// Dispose closes an open solution, and stops a running one before it ends the program.
			App.Dispose();
		}

		public bool StatusBarEnableRealSim
		{
			get { return statusRealSim.Visible; }
			set { statusRealSim.Visible = value; }
		}

		/// <summary>
		/// Called from the simulation's thread with the simulated and real times.
		/// </summary>
		public void UpdateStatus(double simTime, double realTime, string msg)
		{
			// BeginInvoke posts the call to the UI thread and returns at once, so the simulation
			// thread does not wait for the UI. Times show three decimals: 1.23456 becomes "Sim
			// 1.235 s".
			if (InvokeRequired)
			{
				BeginInvoke(new doUpdateStatus(UpdateStatus), simTime, realTime, msg);
				return;
			}
			statusSimTime.Text = "Sim " + simTime.ToString("0.000") + " s";
			statusRealSim.Text = "Real " + realTime.ToString("0.000") + " s";
			// A null msg keeps the current label text.
			if (msg != null)
				statusLabel.Text = msg;
		}

		public void UpdateStatusLabel(string text)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new doUpdateStatusLabel(UpdateStatusLabel), text);
				return;
			}
			statusLabel.Text = text;
		}

		public void UpdateProgress(int val)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new doUpdateProgress(UpdateProgress), val);
				return;
			}
			// The bar shows only strictly between 0 and 100. The value is clamped, so 150 is set
			// as 100 and -5 as 0.
			statusProgress.Visible = val > 0 && val < 100;
			statusProgress.Value = Math.Max(0, Math.Min(100, val));
		}

		public void StopSim()
		{
			App.StopSim();
		}

		public void SetState(int value)
		{
			// The state must be stored before DoSetState reads it.
			state = value;
			DoSetState();
		}

		/// <summary>
		/// Enables the items for the state: with no solution only new/open; while running only stop.
		/// </summary>
		public void DoSetState()
		{
			bool open = state != BELNONORAppState.BELNONORAppSTART;
			// A paused simulation counts as running, so only Stop is enabled.
			bool running = state == BELNONORAppState.BELNONORAppRUNNING || state == BELNONORAppState.BELNONORAppPAUSED;
			menuSaveAll.Enabled = open && !running;
			menuSaveAs.Enabled = open && !running;
			menuClose.Enabled = open && !running;
			menuRun.Enabled = open && !running;
			butRunSim.Enabled = open && !running;
			menuStop.Enabled = running;
			butStopSim.Enabled = running;
			// The tutorial bar is only ever hidden here; something else has to show it.
			if (!open)
				TutorialNavToolbar.Visible = false;
		}
	}
}
