/*
 * Drives the application as a user would, through its public methods, its menu items and protected
 * event handlers called by reflection, and then checks the files on disk, the tree, the panels and
 * static state. Most tests start the application with Shell.Start, make or open a solution in a
 * new temp folder, act, then save and close. The next test in the "Application" collection, which
 * xUnit never runs in parallel, therefore starts with no solution open. Modal dialogs are answered
 * through Shell.WithDialogs, which hands each visible modal form to a callback whenever the
 * program idles. Application.DoEvents lets painting and layout run where pins, nets or scroll
 * positions depend on them.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELNONOR.Core;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The shell: the application with its main window, driven as the user drives it
    /// through the menus; dialogs that block are filled in as their OK would leave them.
    /// </summary>
    [Collection("Application")]
    public class ShellTests
    {
        /// <summary>
        /// Builds a breadboard the way the confirmed add-item dialog would, places two parts by
        /// clicks and wires them. It then checks that save, close and reopen from the recent list
        /// keep the part classes in placement order and the one net.
        /// </summary>
        [Fact]
        public void NewSolutionWithABreadboardIsSavedClosedAndReopenedFromRecentFiles()
        {
            // Start also sets the static BELNONORCore.BELNONORApp, so each test replaces the
            // application the core sees.
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Blink");
            // Read now because CurrentSolution is null once the solution is closed (checked
            // below).
            string solutionFile = app.CurrentSolution.SolutionVSM.LocalPath;

            // Add > SolvaRia on the project, as AddNewBELNONORSheet does once its dialog is confirmed.
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            // The dialog is never shown; setting defaultName and calling AddBreadboard stands in
            // for the user's confirmed choice.
            AddNewItem dlg = new AddNewItem((BELNONORSolution)app.CurrentSolution, prj);
            dlg.defaultName = "Breadboard1.BELNONOR";
            dlg.AddBreadboard();
            // The solution directory URI ends in a separator (see the relative-location test), so
            // the file name resolves inside the solution folder.
            prj.AddDesign(app.CurrentSolution, prj, new Uri(app.CurrentSolution.SolutionDirectory, dlg.defaultName), null);
            // Design sheets are looked up as "[project display name]file name", the same form as
            // "[Blink Five]Source0.SRC" in the next test.
            BreadboardSheetWindowsDesktop sheet = (BreadboardSheetWindowsDesktop)prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dlg.defaultName);
            // Selecting the sheet shows it in the editors area, so the clicks and painting that
            // follow reach its UI.
            app.SelectDesignSheet(sheet);

            // Two parts from the toolbox, each put down with a click, then wired.
            app.SelectNewComponent("com.solvaria.sim.components.Logic.Inverter");
            // Click moves the pointer onto the point, presses and releases there, and the
            // picked-up part is put down on the release. The paint that follows registers the
            // part's pins, which Wire needs.
            Shell.Click(sheet, 40, 40);
            app.SelectNewComponent("com.solvaria.sim.components.Logic.Buffer");
            Shell.Click(sheet, 200, 120);
            // ComponentList can hold null slots, so they are dropped; the rest keep placement
            // order, making parts[0] the inverter and parts[1] the buffer.
            Component[] parts = sheet.Breadboard.Components.ComponentList.Where(c => c != null).ToArray();
            Assert.Equal(2, parts.Length);
            // The inverter's output (pin 2) to the buffer's input (pin 1).
            Shell.Wire(sheet, parts[0], 2, parts[1], 1);

            // Saving before the close puts the wire in the sheet file that the reopen reads.
            app.SaveAll();
            app.CloseSolution();
            Assert.Null(app.CurrentSolution);

            // File > Recent Solutions: the newest entry is the solution just saved.
            int first = 0;
            // The index is passed by reference, hence the local; 0 asks for the newest entry.
            string recent = app.MostRecentlyUsed.filename(ref first);
            Assert.Equal(solutionFile, recent);
            app.OpenSolutionFromFilename(recent);

            // Single fails the test if no sheet, or more than one, has this display name.
            BreadboardSheetWindowsDesktop reopened = (BreadboardSheetWindowsDesktop)app.CurrentSolution.FindSheetType("Breadboard").Single(s => s.DisplayName == "Breadboard1.BELNONOR");
            string[] classes = reopened.Breadboard.Components.ComponentList.Where(c => c != null).Select(c => c.BELNONORComponent.GetType().FullName).ToArray();
            Assert.Equal(new[] { "com.solvaria.sim.components.Logic.Inverter", "com.solvaria.sim.components.Logic.Buffer" }, classes);
            // The sheet's netlist, once the window has painted: one net, the wire.
            Application.DoEvents();
            // Nets gives one string per net, each pin as "componentId.pin". "0.2 1.1" is part 0's
            // pin 2 joined to part 1's pin 1: the inverter output and the buffer input wired
            // above.
            Assert.Equal(new[] { "0.2 1.1" }, Shell.Nets(reopened));
            app.CloseSolution();
        }

        /// <summary>
        /// Matches exact menu texts, mnemonic ampersand included (for example "&amp;Tools" then
        /// "&amp;Options..."). Single throws when an item is missing or doubled, so a renamed menu
        /// fails here.
        /// </summary>
        static ToolStripMenuItem Menu(BELNONORApplication app, string menu, string item)
        {
            ToolStripMenuItem top = app.MainForm.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(m => m.Text == menu);
            return top.DropDownItems.OfType<ToolStripMenuItem>().Single(m => m.Text == item);
        }

        /// <summary>
        /// A name with a space must survive as the folder name, in the file names and in the sketch
        /// reference inside Source0.SRC.
        /// </summary>
        [Fact]
        public void ASolutionNamedWithASpaceIsMadeSavedClosedAndReopenedWithItsSketch()
        {
            BELNONORApplication app = Shell.Start();
            string location = Shell.NewFolder();
            Shell.New(() => app.OpenNewDROIDINOSolution(false), "Blink Five", location);
            // New puts the solution in its own folder, named after the solution, under the given
            // location.
            string folder = Path.Combine(location, "Blink Five");
            Assert.True(File.Exists(Path.Combine(folder, "Blink Five.VSM")));
            Assert.True(File.Exists(Path.Combine(folder, "Blink Five.SIM")));
            Assert.Contains("<SOURCE>Blink Five.java</SOURCE>", File.ReadAllText(Path.Combine(folder, "Source0.SRC")));
            app.SaveAll();
            app.CloseSolution();

            // File > Recent Solutions: the newest entry, with its sketch in the editor.
            int first = 0;
            // Reopens from the newest recent-solutions entry, which is the solution just closed.
            app.OpenSolutionFromFilename(app.MostRecentlyUsed.filename(ref first));
            SourceProjectSheet source = (SourceProjectSheet)app.CurrentSolution.GetNamedDesignSheet("[Blink Five]Source0.SRC");
            string sketch = Path.Combine(folder, "Blink Five.java");
            // Reads the first eight lines of the sketch through the source sheet; at least one of
            // them must hold the class declaration.
            Assert.Contains(Enumerable.Range(0, 8).Select(i => source.getSourceLine(sketch, i)), line => line.Contains("extends Droidino"));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// The first idle presses OK on an empty name and records whether the dialog refused it; a
        /// later idle fills in a relative location and a name.
        /// </summary>
        [Fact]
        public void TheNewSolutionDialogRefusesABlankNameAndJoinsARelativeLocation()
        {
            BELNONORApplication app = Shell.Start();
            // A location typed relative to the current folder, without a trailing separator.
            string relative = "belnonor-rel-" + Guid.NewGuid().ToString("N");
            bool refused = false;
            try
            {
                Shell.WithDialogs(app.OpenNewDROIDSolution, dlg =>
                {
                    FormSaveSolution save = (FormSaveSolution)dlg;
                    // WithDialogs only answers a form whose DialogResult is None. The second
                    // branch can therefore run only if the dialog puts its result back to None
                    // after refusing the blank name.
                    if (save.txtName.Text == "" && !refused)
                    {
                        dlg.DialogResult = DialogResult.OK;
                        // Refusal means the form is still visible after OK and shows this exact
                        // label text; the refused flag sends any later idle to the filling branch.
                        refused = dlg.Visible && dlg.Controls.OfType<Label>().Any(l => l.Text == "The solution needs a name.");
                        return;
                    }
                    save.txtLocation.Text = relative;
                    save.txtName.Text = "Droid1";
                    dlg.DialogResult = DialogResult.OK;
                });
                Assert.True(refused);
                // The expected folder is the relative location joined to the current directory,
                // with the solution name appended.
                string folder = Path.Combine(Directory.GetCurrentDirectory(), relative, "Droid1");
                // The trailing separator is part of the expected Uri; without it the two Uris
                // differ.
                Assert.Equal(new Uri(folder + Path.DirectorySeparatorChar), app.CurrentSolution.SolutionDirectory);
                Assert.True(File.Exists(Path.Combine(folder, "Source0.SRC")));
                app.CloseSolution();
            }
            finally
            {
                // Cleanup runs even when an assertion fails; the recursive delete removes the
                // solution folder too.
                if (Directory.Exists(relative))
                    Directory.Delete(relative, true);
            }
        }

        [Fact]
        public void AFileThatIsNotASolutionLeavesTheProgramAtItsStart()
        {
            BELNONORApplication app = Shell.Start();
            string bad = Path.Combine(Shell.NewFolder(), "bad.VSM");
            File.WriteAllText(bad, "not a solution");
            string message = null;
            // "Invalid Solution File" is shown and answered.
            Shell.WithDialogs(() => app.OpenSolutionFromFilename(bad), dlg =>
            {
                // Joins every control's text and the title only to prove a dialog was shown;
                // message stays null otherwise.
                message = string.Join(" ", dlg.Controls.Cast<Control>().Select(c => c.Text)) + dlg.Text;
                dlg.DialogResult = DialogResult.OK;
            });
            Assert.NotNull(message);
            // After the refused file the application must look freshly started: no solution,
            // editors hidden, start state.
            Assert.Null(app.CurrentSolution);
            Assert.False(app.MainForm.PanelEditors.Visible);
            Assert.Equal(BELNONORAppState.BELNONORAppSTART, app.State);
        }

        /// <summary>
        /// The selected node is Breadboard1 while the context commands target Breadboard2, so
        /// acting on the selection instead of the clicked node fails the test.
        /// </summary>
        [Fact]
        public void TheTreesDeleteAndRenameActOnTheRightClickedNode()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Tree");
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            foreach (string name in new[] { "Breadboard1.BELNONOR", "Breadboard2.BELNONOR" })
            {
                AddNewItem dlg = new AddNewItem((BELNONORSolution)app.CurrentSolution, prj);
                dlg.defaultName = name;
                dlg.AddBreadboard();
                prj.AddDesign(app.CurrentSolution, prj, new Uri(app.CurrentSolution.SolutionDirectory, dlg.defaultName), null);
            }
            app.SaveAll();
            // The solution's control is expected to hold exactly one TreeView.
            TreeView tree = ((BELNONORSolution)app.CurrentSolution).getControl().Controls.OfType<TreeView>().Single();
            // Searches every node at any depth; it gives null when no node has the text and throws
            // when two do.
            Func<string, TreeNode> node = text => Nodes(tree.Nodes).SingleOrDefault(n => n.Text == text);
            // Calls the protected OnMouseDown 2 pixels inside the node's bounds, so MouseDown
            // handlers see a right click on that node.
            Action<TreeNode> rightClick = n => typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, n.Bounds.X + 2, n.Bounds.Y + 2, 0) });
            Func<string, ToolStripItem> command = text => tree.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
            tree.SelectedNode = node("Breadboard1.BELNONOR");

            // Rename on Breadboard2: the label of the right-clicked node is edited to a new name.
            rightClick(node("Breadboard2.BELNONOR"));
            command("Rename").PerformClick();
            Assert.True(node("Breadboard2.BELNONOR").IsEditing);
            Assert.False(node("Breadboard1.BELNONOR").IsEditing);
            // Calling OnAfterLabelEdit raises AfterLabelEdit with the new label, as if the user
            // had finished typing.
            typeof(TreeView).GetMethod("OnAfterLabelEdit", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(tree, new object[] { new NodeLabelEditEventArgs(node("Breadboard2.BELNONOR"), "Renamed.BELNONOR") });
            string dir = app.CurrentSolution.SolutionDirectory.LocalPath;
            Assert.True(File.Exists(Path.Combine(dir, "Renamed.BELNONOR")));
            Assert.True(File.Exists(Path.Combine(dir, "Breadboard1.BELNONOR")));

            // Delete on the renamed node, confirmed: it leaves the tree at once, with its file.
            TreeNode renamed = Nodes(tree.Nodes).Single(n => n.Tag is DesignSheet && ((DesignSheet)n.Tag).DesignFile.LocalPath.EndsWith("Renamed.BELNONOR"));
            rightClick(renamed);
            // Delete shows a confirmation dialog, answered with OK.
            Shell.WithDialogs(() => command("Delete").PerformClick(), dlg => dlg.DialogResult = DialogResult.OK);
            Assert.DoesNotContain(renamed, Nodes(tree.Nodes));
            Assert.False(File.Exists(Path.Combine(dir, "Renamed.BELNONOR")));
            Assert.NotNull(node("Breadboard1.BELNONOR"));
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// Flattens a tree depth first, each node before its children.
        /// </summary>
        static TreeNode[] Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Nodes(n.Nodes))).ToArray();
        }

        [Fact]
        public void TheFirstSolutionsPanesFillTheEditorsArea()
        {
            BELNONORApplication app = Shell.Start();
            // No solution is open yet, so the editors area starts hidden.
            Assert.False(app.MainForm.PanelEditors.Visible);
            Shell.New(() => app.OpenNewDROIDINOSolution(false), "Panes");
            // View 2: the breadboard's pane takes the top half of the editors area.
            DesignSheet breadboard = app.CurrentSolution.FindSheetType("Breadboard").Single();
            Panel pane = app.GetViewManager.getPanel(breadboard);
            // Accepts any height from a third of the editors area up to all of it; with a
            // 600-pixel area, 200 to 600 passes.
            Assert.InRange(pane.Height, app.MainForm.PanelEditors.Height / 3, app.MainForm.PanelEditors.Height);
            app.SaveAll();
            app.CloseSolution();
        }

        [Fact]
        public void AReopenedSolutionsBreadboardPartListScrollsToItsLastPart()
        {
            BELNONORApplication app = Shell.Start();
            Shell.New(app.OpenNewDROIDSolution, "Parts");
            app.SaveAll();
            app.CloseSolution();
            int first = 0;
            app.OpenSolutionFromFilename(app.MostRecentlyUsed.filename(ref first));
            // Lets the reopened window lay out its part list before its scroll bar is read.
            Application.DoEvents();

            // The part list's scroll bar, pulled to its end, brings the last part into sight.
            DesignSheet breadboard = app.CurrentSolution.FindSheetType("Breadboard").Single();
            // Reads the private panelBreadboard field by reflection, so renaming that field breaks
            // this test.
            FlowLayoutPanel list = (FlowLayoutPanel)typeof(BreadboardSheetWindowsDesktop).GetField("panelBreadboard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(breadboard);
            Control last = list.Controls[list.Controls.Count - 1];
            Assert.True(list.VerticalScroll.Visible);
            // A WinForms scroll bar's reachable end is Maximum - LargeChange + 1; with Maximum 999
            // and LargeChange 300 that is 700.
            list.VerticalScroll.Value = list.VerticalScroll.Maximum - list.VerticalScroll.LargeChange + 1;
            // At the end position, the last control's bottom must lie inside the visible client
            // height.
            Assert.InRange(last.Bottom, 0, list.ClientSize.Height);
            app.SaveAll();
            app.CloseSolution();
        }

        [Fact]
        public void ToolsOptionsOpensTheOptionsDialogAndKeepsAChange()
        {
            BELNONORApplication app = Shell.Start();
            // The option is static, so the finally block restores it and later tests see the
            // original value.
            bool before = BELNONOROptions.IsEditorShowLinesEnabled;
            try
            {
                Shell.WithDialogs(() => Menu(app, "&Tools", "&Options...").PerformClick(), dlg =>
                {
                    CheckBox lines = dlg.Controls.OfType<CheckBox>().Single(c => c.Text == "Show line numbers in editors");
                    lines.Checked = !lines.Checked;
                    // The dialog's AcceptButton is its OK, so the change is kept rather than
                    // cancelled.
                    dlg.AcceptButton.PerformClick();
                });
                Assert.Equal(!before, BELNONOROptions.IsEditorShowLinesEnabled);
            }
            finally
            {
                BELNONOROptions.IsEditorShowLinesEnabled = before;
            }
        }

        [Fact]
        public void ToolsLicencesPaintsEveryFeatureUnlicensed()
        {
            BELNONORApplication app = Shell.Start();
            // The menu item toggles the licences panel: this click shows it, the second one below
            // hides it.
            Menu(app, "&Tools", "&Licences").PerformClick();
            Panel view = app.MainForm.PanelLicences;
            Assert.True(view.Visible);
            // Refresh paints synchronously, which runs the drawing that records the buy buttons.
            view.Refresh();
            Application.DoEvents();
            // DrawView records a buy button for each feature that is not licensed: all of them.
            int features = BELNONORCore.getEmbeddedXMLDocument("LicenseFeatures.xml").SelectNodes("//FEATURE").Count;
            // buttons is a private static field of LicensingA, read by reflection.
            System.Collections.ICollection buttons = (System.Collections.ICollection)typeof(LicensingA).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(features, buttons.Count);
            Menu(app, "&Tools", "&Licences").PerformClick();
            Assert.False(view.Visible);
        }

        [Fact]
        public void ViewMenuItemsShowTheLayoutsOfTheViewStripButtons()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Views");
            // Takes the first ToolStrip found depth first in the solution's control.
            ToolStrip strip = Shell.Find<ToolStrip>(((BELNONORSolution)app.CurrentSolution).getControl());
            for (int i = 1; i <= 3; i++)
            {
                // The view-strip's button i, then View > View i: the same layout of i panes.
                strip.Items[i - 1].PerformClick();
                // The layout the strip button made; the menu item must keep this same instance,
                // not build a new one.
                Control layout = app.MainForm.PanelEditors.Controls[0];
                Menu(app, "&View", "View &" + i).PerformClick();
                Assert.Same(layout, app.MainForm.PanelEditors.Controls[0]);
                // Layout i holds exactly i direct child panels.
                Assert.Equal(i, layout.Controls.OfType<Panel>().Count());
            }
            app.CloseSolution();
        }

        [Fact]
        public void ASolutionSavedWithAnEmptyFirstPaneReopensShowingItsSheets()
        {
            BELNONORApplication app = Shell.Start();
            Shell.New(() => app.OpenNewDROIDINOSolution(false), "Moved");
            // The breadboard dragged from the tree onto the sketch's pane: the top pane is left empty.
            DesignSheet source = app.CurrentSolution.GetNamedDesignSheet("[Moved]Source0.SRC");
            // Passing the sketch editor's parent panel moves the breadboard into that pane,
            // leaving the top pane empty.
            app.SelectDesignSheet(app.CurrentSolution.FindSheetType("Breadboard").Single(), (Panel)source.getEditor().Parent);
            app.SaveAll();
            // The VSM text is read before closing so it holds what was just saved.
            string vsm = File.ReadAllText(app.CurrentSolution.SolutionVSM.LocalPath);
            app.CloseSolution();
            int first = 0;
            app.OpenSolutionFromFilename(app.MostRecentlyUsed.filename(ref first));
            Assert.Contains("<PANE></PANE>", vsm);
            // Contains searches all descendants, so the breadboard editor may sit in any pane.
            Assert.True(app.MainForm.PanelEditors.Contains(app.CurrentSolution.FindSheetType("Breadboard").Single().getEditor()));
            app.SaveAll();
            app.CloseSolution();
        }

        [Fact]
        public void AProjectAddedFromAnotherSolutionIsSavedInItsOwnFolderAndReopened()
        {
            BELNONORApplication app = Shell.Start();
            // The other solution, Gates: its sheet Gates.BELNONOR holds an inverter, a buffer and VDD.
            Shell.OpenGates(app);
            app.SaveAll();
            string other = app.CurrentSolution.StartUpProject.DesignFile.LocalPath;
            app.CloseSolution();
            // Main (saved as from a second Gates): its own sheet of the same name holds two inverters.
            Shell.OpenGates(app, Shell.GatesSheet.Replace("Logic.Buffer", "Logic.Inverter"));
            ((BELNONORSolution)app.CurrentSolution).Save(new FormSaveSolution { txtLocation = { Text = Shell.NewFolder() }, txtName = { Text = "Main" } });
            app.SaveAll();
            string vsm = app.CurrentSolution.SolutionVSM.LocalPath;
            // Takes a snapshot of each top-level file in both folders except Main's VSM, as path
            // plus content, so any rewritten, added or removed file changes the array.
            Func<string[]> files = () => new[] { Path.GetDirectoryName(vsm), Path.GetDirectoryName(other) }.SelectMany(Directory.GetFiles)
                .Where(f => f != vsm).Select(f => f + "\n" + File.ReadAllText(f)).ToArray();
            string[] before = files();

            // Add Existing Project on the solution node, once its file dialog gives Gates.SIM; then Ctrl+S:
            // the files of both folders but Main.VSM keep their content.
            app.AddExistingBELNONORProject(other);
            app.SaveAll();
            // Equal arrays mean adding the other project and saving left both folders' files
            // untouched.
            Assert.Equal(before, files());
            app.CloseSolution();
            int first = 0;
            app.OpenSolutionFromFilename(app.MostRecentlyUsed.filename(ref first));
            // Short type names of each sheet's parts, in placement order.
            Func<string, string[]> parts = name => Shell.Parts((BreadboardSheetX)app.CurrentSolution.GetNamedDesignSheet(name)).Select(c => c.BELNONORComponent.GetType().Name).ToArray();
            // Both projects hold a sheet named Gates.BELNONOR; the project prefix in brackets
            // keeps them apart.
            Assert.Equal(new[] { "Inverter", "Inverter", "VDD" }, parts("[Main]Gates.BELNONOR"));
            Assert.Equal(new[] { "Inverter", "Buffer", "VDD" }, parts("[Gates]Gates.BELNONOR"));
            app.CloseSolution();
        }

        [Fact]
        public void ABuyButtonAndTheAppExportAreHandedToTheDesktopsOpener()
        {
            // The desktop's opener (xdg-open) as a script that notes what it is handed.
            string bin = Shell.NewFolder(), opened = Path.Combine(bin, "opened"), path = Environment.GetEnvironmentVariable("PATH");
            // The script appends its first argument as one line to the "opened" file.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + opened + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            // Putting bin first on the colon-separated PATH makes this script the xdg-open found.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                BELNONORApplication app = Shell.Start();
                Menu(app, "&Tools", "&Licences").PerformClick();
                app.MainForm.PanelLicences.Refresh();
                // Takes the first buy button recorded by painting the licences panel.
                LicensingA.BuyButton buy = ((System.Collections.IEnumerable)typeof(LicensingA).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Cast<LicensingA.BuyButton>().First();
                // Calls the protected OnMouseClick 2 pixels inside the button's recorded corner.
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(app.MainForm.PanelLicences, new object[] { new MouseEventArgs(MouseButtons.Left, 1, buy.x + 2, buy.y + 2, 0) });
                Menu(app, "&Tools", "&Licences").PerformClick();

                // The App editor's export of a reopened DROIDINO solution's sketch (named ARDUINO then).
                Shell.New(() => app.OpenNewDROIDINOSolution(false), "Export", bin);
                app.CloseSolution();
                int first = 0;
                app.OpenSolutionFromFilename(app.MostRecentlyUsed.filename(ref first));
                app.ExportBELNONORProxy("[Export]Source0.SRC");
                app.SaveAll();
                app.CloseSolution();
                // The opener runs as a separate process, so the file is polled every 50 ms for up
                // to 5 seconds until it has two lines.
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while ((!File.Exists(opened) || File.ReadAllLines(opened).Length < 2) && clock.ElapsedMilliseconds < 5000)
                    System.Threading.Thread.Sleep(50);
                // Expects two lines in order: the store address carrying the button's url, then
                // the exported file's path.
                Assert.Equal(new[] { "http://www.store.example/PayPayPal.aspx?Product=" + buy.url, Path.Combine(bin, "Export", "Export.rpc") }, File.ReadAllLines(opened));
            }
            finally
            {
                // PATH is restored even when an assertion fails.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void APerspectivesSavedSettingsAreLoadedAgain()
        {
            BELNONORApplication app = Shell.Start();
            // Each call builds a fresh property set whose Speed starts at 1.
            Func<Properties> defaults = () => new Properties(app, "<properties><property><name>Speed</name><value>1</value></property></properties>", app.PlatformToolkit);
            BELNONORPerspective perspective = app.CurrentPerspective;
            perspective.setProperties(defaults(), app.PlatformToolkit);
            perspective.Properties.getNamedProperty("Speed").Value = "5";
            perspective.save();
            // A fresh set given to setProperties must come back with the saved value, 5 instead of
            // the default 1.
            Properties loaded = defaults();
            perspective.setProperties(loaded, app.PlatformToolkit);
            Assert.Equal("5", loaded.getNamedProperty("Speed").Value);
        }

        [Fact]
        public void MemoDataGoesToTheEntriesReadFromTheMemo()
        {
            // A list already holding "A" reads "B" with data 5 and 7, from a memo with a count
            // header and from the bare layout MemoListTo continues: the data is B's, not A's.
            foreach (bool header in new[] { true, false })
            {
                List list = new List();
                object a = "A", insert = null;
                list.AddItem(ref a, ref insert);
                if (header)
                {
                    // Count header 1, then item B with its data 5 and 7, each ended by a carriage
                    // return.
                    object memo = "1\rB\r5\r7\r";
                    list.MemoTo(ref memo);
                }
                else
                {
                    string memo = "B\r5\r7\r";
                    // start and count are both 1, and the memo string is passed by reference.
                    object start = 1, count = 1;
                    list.MemoListTo(ref memo, ref start, ref count);
                }
                // Index 1 is A, added first, with no data; index 2 is B with data 5 as a double.
                // The 7 is not checked.
                Assert.Equal(new object[] { "A", null, "B", 5.0 }, new[] { list[1], list.get_ItemData(1), list[2], list.get_ItemData(2) });
            }
        }

        [Fact]
        public void MicroTimeShowsEachUnitBelowAThousand()
        {
            // formatMicroTime is found on the module type by reflection and takes seconds as a
            // double.
            MethodInfo format = typeof(List).Assembly.GetType("BELNONOR.modBELNONOR").GetMethod("formatMicroTime");
            Func<double, object> show = t => format.Invoke(null, new object[] { t });
            // 1.9996 s is 1 s plus 0.9996 s, which is 999 ms and 0.6 ms, shown as 600 us.
            Assert.Equal("0m:1s:999ms:600us:0ns", show(1.9996));
            // 61.0012345 s is 1 m 1 s plus 0.0012345 s, which is 1 ms, 234 us and 500 ns.
            Assert.Equal("1m:1s:1ms:234us:500ns", show(61.0012345));
            Assert.Equal("0m:0s:700ms:0us:0ns", show(0.7));
        }

        [Fact]
        public void ALoneQuoteIsStrippedToNothing()
        {
            Assembly app = typeof(List).Assembly;
            // Each of the three quote-stripping helpers must give the same results.
            foreach (MethodInfo strip in new[] { app.GetType("BELNONOR.Utilities").GetMethod("trimQuotes"), app.GetType("BELNONOR.Utilities").GetMethod("removequotes"), app.GetType("BELNONOR.XMLUtils").GetMethod("RemoveStringQuotes") })
            {
                Assert.Equal("", strip.Invoke(null, new object[] { "\"" }));
                // Doubled quotes on both sides are all removed, not just one pair.
                Assert.Equal("ab", strip.Invoke(null, new object[] { "\"\"ab\"\"" }));
            }
        }
    }
}
