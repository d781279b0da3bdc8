using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
            Shell.WithDialogs(action, box =>
            {
                if (shown != null)
                    return;
                shown = Shell.AllControls(box).OfType<TextBox>().First().Text;
                box.DialogResult = DialogResult.OK;
            });
            return shown;
        }

        [Fact]
        public void TheLiquidCrystalPromptShowsThePinsWiredToTheHD44780()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Lcd");
            BreadboardSheetWindowsDesktop sheet = AddBreadboard(app, "Lcd.BELNONOR");
            app.SelectNewComponent("com.solvaria.sim.components.display.lcd.HD44780");
            Shell.Click(sheet, 100, 200);
            Component lcd = Shell.Parts(sheet).Single();
            // rs (pin 2), enable (pin 1), d4..d7 (pins 8..11) to net labels D12, D11, D5..D2.
            var wiring = new[] { Tuple.Create(2, "D12"), Tuple.Create(1, "D11"), Tuple.Create(8, "D5"), Tuple.Create(9, "D4"), Tuple.Create(10, "D3"), Tuple.Create(11, "D2") };
            int x = 40;
            foreach (var w in wiring)
            {
                sheet.AddNet(w.Item2);
                Shell.Click(sheet, x, 60);
                x += 60;
                Component label = Shell.Parts(sheet).Last();
                Shell.Wire(sheet, label, 1, lcd, w.Item1);
            }

            // The LCD button of the Arduino editor's code toolbox.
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
        const string EchoSketch =
            "import solvaria.alriTor.boards.*;\n" +
            "public class Echo extends BelnonorDUO {\n" +
            "  public void setup() { Serial.begin(9600); Serial.println(\"ready\"); }\n" +
            "  public void loop() { while (Serial.available() > 0) Serial.print((char) Serial.read()); delay(1); }\n" +
            "}\n";

        /// <summary>
        /// Runs the application's message loop until the condition holds or 20 s have passed.
        /// </summary>
        static bool Until(Func<bool> condition)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && clock.ElapsedMilliseconds < 20000)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        [Fact]
        public void ALineTypedIntoTheSerialMonitorComesBackFromTheEchoSketch()
        {
            BELNONORApplication app = Shell.Start();
            Shell.NewArduinoSimSolution(app, "Echo");
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            // The sketch, in a Java source project (Add Java Source Project, Add New Java Source File).
            File.WriteAllText(new Uri(app.CurrentSolution.SolutionDirectory, "Echo.java").LocalPath, EchoSketch);
            var source = new SourceProjectSheet(prj, new Uri(app.CurrentSolution.SolutionDirectory, "Source0.SRC"), "Java");
            prj.AddDesign(source);
            source.addSourceFile("Echo.java");
            // A serial monitor sheet (Add Existing Item of a .MON file).
            Uri monitorFile = new Uri(app.CurrentSolution.SolutionDirectory, "Monitor.MON");
            File.WriteAllText(monitorFile.LocalPath, "<DESIGN type=\"SerialMonitor\" > </DESIGN>");
            prj.AddDesign(app.CurrentSolution, prj, monitorFile, null);
            var monitor = (SerialMonitorDesignSheet)app.CurrentSolution.FindSheetType("SerialMonitor").Single();
            // The board running the sketch, on a breadboard.
            BreadboardSheetWindowsDesktop sheet = AddBreadboard(app, "Echo.BELNONOR");
            app.SelectNewComponent("com.solvaria.sim.components.uVM.containers.ArduinoStandard");
            Shell.Click(sheet, 200, 200);
            Component board = Shell.Parts(sheet).Single();
            // Its Java App, the sketch's project; its AVR coprocessor without a program (not the
            // Arduino IDE's monitor).
            var settings = ((com.solvaria.sim.OpenBELNONORComponent)board.BELNONORComponent).Properties;
            settings.getNamedProperty("Java App").Value = source.getProjectExtendedName;
            settings.getNamedProperty("AVR App").Value = "Echo.hex";
            app.SaveAll();

            // Run, past its checks (the year, Solution.IsLicensed), as RunSim goes on; then, past
            // the board's licence check, what launchLornedexApplications does for the board.
            BELNONORSolutionX solution = app.CurrentSolution;
            BELNONORCore.BELNONORApp.Exec.clear();
            Shell.BuildAndLaunch(solution, sheet);
            LornedexApp running = app.CreateApp(board.getPropertyValue("Java App"));
            running.Host = (com.solvaria.sim.components.uVM.uVM)board.BELNONORComponent;
            running.StartSim((com.lornedex.apt.PeripheralFactory)board.BELNONORComponent, solution, solution, null, null, app.LicenseManager.CurrentLicenseProvider, board.getPropertyValue("VSCode BelnonorIO"));
            running.start();
            try
            {
                Control[] controls = Shell.AllControls(monitor.getEditor()).ToArray();
                TextBox output = controls.OfType<TextBox>().Single(t => t.Multiline);
                Assert.True(Until(() => output.Text.Contains("ready")), output.Text);
                // Typed into the monitor and sent.
                controls.OfType<TextBox>().Single(t => !t.Multiline).Text = "hello";
                Button send = controls.OfType<Button>().Single(b => b.Text == "Send");
                typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(send, new object[] { EventArgs.Empty });
                Assert.True(Until(() => output.Text.Contains("ready\r\nhello")), output.Text);
            }
            finally
            {
                running.StopSim();
                solution.StopSim();
                solution.DisposeRuntime();
            }
            app.SaveAll();
            app.CloseSolution();
        }
    }
}
