using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BELNONOR.Core;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The sheets around a running sketch (issue 26): the serial monitor, the Arduino editor's
    /// prompts filled from the wired nets, and the layout of the view panes.
    /// </summary>
    [Collection("Application")]
    public class SheetTests
    {
        /// <summary>
        /// The pointer comes onto the sheet at x, y and clicks there (a new part picked up by the
        /// pointer's move is put down on the release); then the window paints.
        /// </summary>
        static void Click(BreadboardSheetWindowsDesktop sheet, int x, int y, MouseButtons button = MouseButtons.Left)
        {
            sheet.UI.MouseMove(x - 1, y, 0);
            sheet.UI.MouseMove(x, y, 0);
            sheet.UI.MouseDown(x, y, (int)button, button == MouseButtons.Left, button == MouseButtons.Right);
            sheet.UI.MouseUp(x, y, (int)button);
            Application.DoEvents();
        }

        static void Wire(BreadboardSheetWindowsDesktop sheet, Component from, int fromPin, Component to, int toPin)
        {
            ZalraTro.pinRef a = sheet.UI.getPinsForComponent(from).Values.Single(p => p.PinNumber == fromPin);
            ZalraTro.pinRef b = sheet.UI.getPinsForComponent(to).Values.Single(p => p.PinNumber == toPin);
            sheet.UI.LinkMode = true;
            Click(sheet, a.XScreen, a.YScreen);
            Click(sheet, b.XScreen, b.YScreen);
            Click(sheet, b.XScreen, b.YScreen, MouseButtons.Right);
        }

        static Component[] Parts(BreadboardSheetWindowsDesktop sheet) =>
            sheet.Breadboard.Components.ComponentList.Where(c => c != null).ToArray();

        /// <summary>
        /// A new breadboard sheet in the solution's project, as Add > SolvaRia makes it, shown.
        /// </summary>
        static BreadboardSheetWindowsDesktop AddBreadboard(BELNONORApplication app, string name)
        {
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            AddNewItem dsx = new AddNewItem((BELNONORSolution)app.CurrentSolution, prj);
            dsx.defaultName = name;
            dsx.AddBreadboard();
            prj.AddDesign(app.CurrentSolution, prj, new Uri(app.CurrentSolution.SolutionDirectory, dsx.defaultName), null);
            var sheet = (BreadboardSheetWindowsDesktop)prj.GetNamedDesignSheet("[" + prj.DisplayName + "]" + name);
            app.SelectDesignSheet(sheet);
            return sheet;
        }

        /// <summary>
        /// Runs the action; the first InputBox it shows gives its text to the result and is
        /// confirmed.
        /// </summary>
        static string Prompted(Action action)
        {
            string shown = null;
            EventHandler read = (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal);
                if (box == null || shown != null)
                    return;
                shown = AllControls(box).OfType<TextBox>().First().Text;
                box.DialogResult = DialogResult.OK;
            };
            Application.Idle += read;
            try
            {
                action();
            }
            finally
            {
                Application.Idle -= read;
            }
            return shown;
        }

        static IEnumerable<Control> AllControls(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(AllControls(x)));

        [Fact]
        public void TheLiquidCrystalPromptShowsThePinsWiredToTheHD44780()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Lcd");
            BreadboardSheetWindowsDesktop sheet = AddBreadboard(app, "Lcd.BELNONOR");
            app.SelectNewComponent("com.solvaria.sim.components.display.lcd.HD44780");
            Click(sheet, 100, 200);
            Component lcd = Parts(sheet).Single();
            // rs (pin 2), enable (pin 1), d4..d7 (pins 8..11) to net labels D12, D11, D5..D2.
            var wiring = new[] { Tuple.Create(2, "D12"), Tuple.Create(1, "D11"), Tuple.Create(8, "D5"), Tuple.Create(9, "D4"), Tuple.Create(10, "D3"), Tuple.Create(11, "D2") };
            int x = 40;
            foreach (var w in wiring)
            {
                sheet.AddNet(w.Item2);
                Click(sheet, x, 60);
                x += 60;
                Component label = Parts(sheet).Last();
                Wire(sheet, label, 1, lcd, w.Item1);
            }

            var editor = new ArduinoEditor(null, null, "Lcd");
            string prompt = Prompted(() => editor.AddComponent("LCD"));
            Assert.Equal("12, 11, 5, 4, 3, 2", prompt);
            app.SaveAll();
            app.CloseSolution();
        }
        /// <summary>
        /// The sheet shown in each pane of the current view, top to bottom (null: an empty pane).
        /// </summary>
        static DesignSheet[] Panes(BELNONORApplication app)
        {
            Panel[] panes = app.GetViewManager.View.Controls.OfType<Panel>().Reverse().ToArray();
            DesignSheet[] sheets = app.CurrentSolution.StartUpProject.Designs.Cast<DesignSheet>().ToArray();
            return panes.Select(p => sheets.FirstOrDefault(s => p.Controls.Contains(s.getEditor()))).ToArray();
        }

        [Fact]
        public void AViewWithAnEmptyPaneReopensWithEachSheetInItsPane()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Panes");
            BreadboardSheetWindowsDesktop board = AddBreadboard(app, "Board.BELNONOR");
            BreadboardSheetWindowsDesktop copy = AddBreadboard(app, "Copy.BELNONOR");
            // View 3; the two sheets dropped into its middle and bottom panes.
            app.SelectView(2);
            Panel[] panes = app.GetViewManager.View.Controls.OfType<Panel>().Reverse().ToArray();
            app.SelectDesignSheet(copy, panes[1]);
            app.SelectDesignSheet(board, panes[2]);
            Assert.Equal(new DesignSheet[] { null, copy, board }, Panes(app));
            string solutionFile = app.CurrentSolution.SolutionVSM.LocalPath;
            app.SaveAll();
            app.CloseSolution();

            app.OpenSolutionFromFilename(solutionFile);
            app.SelectView(2);
            DesignSheet[] reopened = Panes(app);
            Assert.Equal(new[] { null, "Copy.BELNONOR", "Board.BELNONOR" }, reopened.Select(s => s?.DisplayName));
            app.SaveAll();
            app.CloseSolution();
        }
    }
}
