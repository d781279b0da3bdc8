using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELNONOR.Core;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// Editing on a breadboard sheet and the sheets beside it, in the running application.
    /// </summary>
    [Collection("Application")]
    public class BreadboardTests
    {
        /// <summary>
        /// A netlist file (.NET) in a project keeps its nets through Save All, and an edit made in
        /// its sheet is what Save All writes.
        /// </summary>
        [Fact]
        public void SaveAllWritesANetlistSheetsTextBackToItsFile()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Nets");
            Uri file = new Uri(app.CurrentSolution.SolutionDirectory, "Board.NET");
            const string nets = "<NETS><NET><PIN componentId=\"0\" pin=\"1\" /></NET></NETS>";
            File.WriteAllText(file.LocalPath, nets);
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            var sheet = (NetlistDesignSheet)prj.AddDesign(app.CurrentSolution, prj, file, null);

            app.SaveAll();
            Assert.Equal(nets, File.ReadAllText(file.LocalPath));

            TextBox text = sheet.getEditor().Controls.OfType<TextBox>().Single();
            text.Text = nets.Replace("pin=\"1\"", "pin=\"2\"");
            app.SaveAll();
            Assert.Equal(text.Text, File.ReadAllText(file.LocalPath));
            app.CloseSolution();
        }
    }
}
