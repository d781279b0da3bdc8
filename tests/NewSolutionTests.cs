using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELNONOR.Core;
using BELNONOR.SheetEditors.Instruments;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// File > New for the solution types that come with sheets of their own (Boogie, DROID,
    /// DROIDINO), through the application's own handlers; their dialog is filled in and confirmed
    /// as the user would.
    /// </summary>
    [Collection("Application")]
    public class NewSolutionTests
    {
        static BELNONORApplication Start()
        {
            BELNONORApplication app = new BELNONORApplication();
            BELNONORCore.BELNONORApp = app;
            app.ShowMain();
            return app;
        }

        static string Saved(BELNONORApplication app, string file)
        {
            return File.ReadAllText(new Uri(app.CurrentSolution.SolutionDirectory, file).LocalPath);
        }

        [Fact]
        public void ABoogieSolutionHasTheTemplateBreadboardAndABoogieSourceSheet()
        {
            BELNONORApplication app = Start();
            Shell.New(app.OpenNewBoogieSolution, "Boogie1");

            Assert.Equal(new[] { "BoogieBB.BELNONOR" }, app.CurrentSolution.FindSheetType("Breadboard").Select(s => s.DisplayName));
            SourceProjectSheet source = (SourceProjectSheet)app.CurrentSolution.GetNamedDesignSheet("[Boogie1]Source0.SRC");
            Assert.Equal("BELNONOR", source.Language);
            Assert.Contains("<breadboard", Saved(app, "BoogieBB.BELNONOR"));
            Assert.Contains("language=\"BELNONOR\"", Saved(app, "Source0.SRC"));
            app.CloseSolution();
        }

        [Fact]
        public void ADROIDSolutionHasABreadboardAndADROIDINOSourceSheet()
        {
            BELNONORApplication app = Start();
            Shell.New(app.OpenNewDROIDSolution, "Droid1");

            Assert.Equal(new[] { "BoogieBB.BELNONOR" }, app.CurrentSolution.FindSheetType("Breadboard").Select(s => s.DisplayName));
            Assert.Contains("language=\"DROIDINO\"", Saved(app, "Source0.SRC"));
            Assert.Contains("<DESIGN>Source0.SRC</DESIGN>", Saved(app, "Droid1.SIM"));
            app.CloseSolution();
        }

        [Fact]
        public void ADROIDINOSolutionsSketchIsSavedAndOpensAgainFromItsVSM()
        {
            BELNONORApplication app = Start();
            Shell.New(() => app.OpenNewDROIDINOSolution(false), "Dino1");
            string solutionFile = app.CurrentSolution.SolutionVSM.LocalPath;

            Assert.Contains("<SOURCE>Dino1.java</SOURCE>", Saved(app, "Source0.SRC"));
            Assert.Contains("public class Dino1 extends Droidino", Saved(app, "Dino1.java"));
            app.CloseSolution();

            // File > Open Solution of the saved .VSM: the same two sheets, the sketch in its editor.
            app.OpenSolutionFromFilename(solutionFile);
            Assert.Equal("Dino1", app.CurrentSolution.StartUpProject.DisplayName);
            Assert.Single(app.CurrentSolution.FindSheetType("Breadboard"));
            SourceProjectSheet source = (SourceProjectSheet)app.CurrentSolution.GetNamedDesignSheet("[Dino1]Source0.SRC");
            Assert.Contains("Dino1.java", source.ToXml(true));
            // Reading it back names the DROIDINO sheet ARDUINO (older Droidino projects); that
            // counts as a change, so it is saved before closing.
            app.SaveAll();
            app.CloseSolution();
        }

        /// <summary>
        /// The solution tree's context menu: Add Pin Trace Logger on the project adds a logger
        /// sheet once its dialog is confirmed, and Add Existing Project on the solution adds the
        /// project of the .SIM picked in its file dialog, with its sheets.
        /// </summary>
        [Fact]
        public void TheTreesMenuAddsAPinTraceLoggerAndAnExistingProject()
        {
            BELNONORApplication app = Start();
            Shell.New(app.OpenNewBoogieSolution, "Other");
            string other = app.CurrentSolution.StartUpProject.DesignFile.LocalPath;
            app.CloseSolution();
            Shell.NewArduinoSimSolution(app, "Main");
            var solution = (BELNONORSolution)app.CurrentSolution;
            TreeView tree = solution.getControl().Controls.OfType<TreeView>().Single();
            void Command(TreeNode node, string text, Action<Form> answer)
            {
                typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(tree, new object[] { new MouseEventArgs(MouseButtons.Right, 1, node.Bounds.X + 2, node.Bounds.Y + 2, 0) });
                ToolStripItem item = tree.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);
                Assert.True(item.Available);
                Shell.WithDialogs(item.PerformClick, answer);
            }

            Command(solution.StartUpProject.Node, "Add Pin Trace Logger", dlg => dlg.DialogResult = DialogResult.OK);
            Assert.IsType<PinTraceLogger>(solution.GetNamedDesignSheet("[Main]TraceLog0.VLG"));
            app.SaveAll();   // closing a changed solution would ask first
            Command(solution.RootNode, "Add Existing Project", dlg => Shell.ChooseFile(dlg, other));
            Assert.Equal(new[] { "Main", "Other" }, solution.Projects.Select(p => p.DisplayName));
            Assert.NotNull(solution.GetNamedDesignSheet("[Other]BoogieBB.BELNONOR"));
            app.CloseSolution();
        }
        /// <summary>
        /// A sheet double-clicked in the solution tree shows in the pane, also where a pin trace
        /// logger was dragged onto it.
        /// </summary>
        [Fact]
        public void ASheetDoubleClickedInTheTreeShowsInThePane()
        {
            BELNONORApplication app = Start();
            BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            prj.AddDesign(app.CurrentSolution, prj, new Uri(app.CurrentSolution.SolutionDirectory, "TraceLog1.VLG"), null);
            app.SelectView(0);
            Panel pane = app.GetViewManager.View.Controls.OfType<Panel>().Single();
            app.SelectDesignSheet(prj.GetNamedDesignSheet("[Gates]TraceLog1.VLG"), pane);
            TreeView tree = ((BELNONORSolution)app.CurrentSolution).getControl().Controls.OfType<TreeView>().Single();
            tree.SelectedNode = sheet.Node;
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { EventArgs.Empty });
            Assert.Equal(new Control[] { sheet.getEditor() }, pane.Controls.Cast<Control>());
            app.SaveAll();
            app.CloseSolution();
        }
    }
}
