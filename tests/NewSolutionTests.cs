using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELNONOR.Core;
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

        /// <summary>
        /// Runs a File > New handler; its Save Solution dialog, once shown, gets the name and a new
        /// folder under the temp folder, and OK.
        /// </summary>
        static void New(Action handler, string name)
        {
            string location = Path.Combine(Path.GetTempPath(), "belnonor-new-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            EventHandler confirm = (s, e) =>
            {
                FormSaveSolution dlg = Application.OpenForms.OfType<FormSaveSolution>().FirstOrDefault(f => f.Visible);
                if (dlg == null || dlg.DialogResult == DialogResult.OK)
                    return;
                dlg.txtLocation.Text = location;
                dlg.txtName.Text = name;
                dlg.DialogResult = DialogResult.OK;
            };
            Application.Idle += confirm;
            try
            {
                handler();
            }
            finally
            {
                Application.Idle -= confirm;
            }
        }

        static string Saved(BELNONORApplication app, string file)
        {
            return File.ReadAllText(new Uri(app.CurrentSolution.SolutionDirectory, file).LocalPath);
        }

        [Fact]
        public void ABoogieSolutionHasTheTemplateBreadboardAndABoogieSourceSheet()
        {
            BELNONORApplication app = Start();
            New(app.OpenNewBoogieSolution, "Boogie1");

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
            New(app.OpenNewDROIDSolution, "Droid1");

            Assert.Equal(new[] { "BoogieBB.BELNONOR" }, app.CurrentSolution.FindSheetType("Breadboard").Select(s => s.DisplayName));
            Assert.Contains("language=\"DROIDINO\"", Saved(app, "Source0.SRC"));
            Assert.Contains("<DESIGN>Source0.SRC</DESIGN>", Saved(app, "Droid1.SIM"));
            app.CloseSolution();
        }

        [Fact]
        public void ADROIDINOSolutionsSketchIsSavedAndOpensAgainFromItsVSM()
        {
            BELNONORApplication app = Start();
            New(() => app.OpenNewDROIDINOSolution(false), "Dino1");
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
    }
}
