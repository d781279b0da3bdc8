using System;
using System.Linq;
using System.Windows.Forms;
using BELNONOR.Core;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The shell (issue 6): the application with its main window, driven as the user drives it
    /// through the menus; dialogs that block are filled in as their OK would leave them.
    /// </summary>
    [Collection("Application")]
    public class ShellTests
    {
        /// <summary>
        /// The pointer comes onto the sheet at x, y and clicks there (a new part picked up by the
        /// pointer's move is put down on the release); then the window paints, which registers the
        /// parts' pins with the drawing engine.
        /// </summary>
        static void Click(BreadboardSheetWindowsDesktop sheet, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            sheet.UI.MouseMove(x - 1, y, 0);
            sheet.UI.MouseMove(x, y, 0);
            sheet.UI.MouseDown(x, y, (int)button, button == MouseButtons.Left, button == MouseButtons.Right);
            sheet.UI.MouseUp(x, y, (int)button);
            Application.DoEvents();
        }

        /// <summary>
        /// The sheet's link tool (as its toolbar button sets it): a click on one pin, a click on
        /// the other, and a right click ends the wire.
        /// </summary>
        static void Wire(BreadboardSheetWindowsDesktop sheet, Component from, int fromPin, Component to, int toPin)
        {
            ZalraTro.pinRef a = sheet.UI.getPinsForComponent(from).Values.Single(p => p.PinNumber == fromPin);
            ZalraTro.pinRef b = sheet.UI.getPinsForComponent(to).Values.Single(p => p.PinNumber == toPin);
            sheet.UI.LinkMode = true;
            Click(sheet, a.XScreen, a.YScreen);
            Click(sheet, b.XScreen, b.YScreen);
            Click(sheet, b.XScreen, b.YScreen, MouseButtons.Right);
        }

        [Fact]
        public void NewSolutionWithABreadboardIsSavedClosedAndReopenedFromRecentFiles()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Blink");
            string solutionFile = app.CurrentSolution.SolutionVSM.LocalPath;

            // Add > SolvaRia on the project, as AddNewBELNONORSheet does once its dialog is confirmed.
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            AddNewItem dsx = new AddNewItem((BELNONORSolution)app.CurrentSolution, prj);
            dsx.defaultName = "Breadboard1.BELNONOR";
            dsx.AddBreadboard();
            prj.AddDesign(app.CurrentSolution, prj, new Uri(app.CurrentSolution.SolutionDirectory, dsx.defaultName), null);
            BreadboardSheetWindowsDesktop sheet = (BreadboardSheetWindowsDesktop)prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + dsx.defaultName);
            app.SelectDesignSheet(sheet);

            // Two parts from the toolbox, each put down with a click, then wired.
            app.SelectNewComponent("com.solvaria.sim.components.Logic.Inverter");
            Click(sheet, 40, 40);
            app.SelectNewComponent("com.solvaria.sim.components.Logic.Buffer");
            Click(sheet, 200, 120);
            Component[] parts = sheet.Breadboard.Components.ComponentList.Where(c => c != null).ToArray();
            Assert.Equal(2, parts.Length);
            // The inverter's output (pin 2) to the buffer's input (pin 1).
            Wire(sheet, parts[0], 2, parts[1], 1);

            app.SaveAll();
            app.CloseSolution();
            Assert.Null(app.CurrentSolution);

            // File > Recent Solutions: the newest entry is the solution just saved.
            int first = 0;
            string recent = app.MostRecentlyUsed.filename(ref first);
            Assert.Equal(solutionFile, recent);
            app.OpenSolutionFromFilename(recent);

            BreadboardSheetWindowsDesktop reopened = (BreadboardSheetWindowsDesktop)app.CurrentSolution.FindSheetType("Breadboard").Single(s => s.DisplayName == "Breadboard1.BELNONOR");
            string[] classes = reopened.Breadboard.Components.ComponentList.Where(c => c != null).Select(c => c.BELNONORComponent.GetType().FullName).ToArray();
            Assert.Equal(new[] { "com.solvaria.sim.components.Logic.Inverter", "com.solvaria.sim.components.Logic.Buffer" }, classes);
            // The sheet's netlist, once the window has painted: one net, the wire.
            Application.DoEvents();
            Assert.Equal(new[] { "0.2 1.1" }, Shell.Nets(reopened));
            app.CloseSolution();
        }
    }
}
