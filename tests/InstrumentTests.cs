using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BELNONOR.Core;
using BELNONOR.SheetEditors.Instruments;
using com.solvaria.openBELNONOR;
using com.solvaria.sim.components.VirtualInstruments;
using com.solvaria.sim.components.userio;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The logic analyser (.VLI) and the pin trace logger (.VLG) on a running breadboard: a
    /// 555 (C 1u, R1 = R2 = 10k: high ln2 C (R1 + R2), low ln2 C R2) and a switch from VDD
    /// to a pull-down, each watched by a probe T and S of both instruments. The sheets join the
    /// solution as the program adds them, the instruments are dropped into the panes of the
    /// three-pane layout, and the runtime is built and launched as RunSim does after its checks
    /// (the year and Solution.IsLicensed stop it here).
    /// </summary>
    [Collection("Application")]
    public class InstrumentTests
    {
        static readonly double High = Math.Log(2) * 1e-6 * 20e3, Low = Math.Log(2) * 1e-6 * 10e3;

        static string Part(string cls, int x, int y, params string[] props) =>
            "<component><X>" + x + "</X><Y>" + y + "</Y><rotation>0</rotation><locked>False</locked><class>" + cls + "</class><properties>"
            + string.Concat(Enumerable.Range(0, props.Length / 2).Select(i => "<property><name>" + props[2 * i] + "</name><value>" + props[2 * i + 1] + "</value></property>"))
            + "</properties></component>\n";

        static string Link(int x1, int y1, int x2, int y2) =>
            "<g czoom=\"1\" stroke=\"blue\" virtual=\"False\" stroke-width=\"3\"><line x1=\"" + x1 + "\" y1=\"" + y1 + "\" x2=\"" + x2 + "\" y2=\"" + y2 + "\" width=\"3\" layer=\"\" /></g>\n";

        /// <summary>
        /// The breadboard as BreadBoard.getXML writes it; the probes name their instrument sheet.
        /// The 555's output (pin 3 at 228,142) and the switch's far side (114,114) each run to a
        /// probe of each instrument; C1, R1 and R2 give the 555 its times.
        /// </summary>
        static string Breadboard(string analyser, string logger, string c) =>
            "<breadboard type=\"Breadboard\"><GX><XOFFSET>0</XOFFSET><YOFFSET>0</YOFFSET><ZOOM>1</ZOOM></GX><properties></properties><components>\n"
            + Part("com.solvaria.sim.components.VirtualInstruments.LogicAnalyserProbe", 300, 158, "Instrument", analyser, "Name", "T")
            + Part("com.solvaria.sim.components.VirtualInstruments.LogicAnalyserProbe", 350, 158, "Instrument", analyser, "Name", "S")
            + Part("com.solvaria.sim.components.VirtualInstruments.LogicAnalyserProbe", 300, 258, "Instrument", logger, "Name", "T")
            + Part("com.solvaria.sim.components.VirtualInstruments.LogicAnalyserProbe", 350, 258, "Instrument", logger, "Name", "S")
            + Part("com.solvaria.sim.components.Circuit.Pulldown", 150, 200)
            + Part("com.solvaria.sim.components.userio.ToggleSwitch", 100, 100)
            + Part("com.solvaria.sim.components.timers.NE555", 200, 100, "C", "C1", "R1-ASTABLE", "R1", "R2-ASTABLE", "R2")
            + Part("com.solvaria.sim.components.Circuit.VDD", 28, 28)
            + Part("com.solvaria.sim.components.Breadboard.Radial", 100, 250, "Value", c, "ValueType", "Capacitance", "ID", "C1")
            + Part("com.solvaria.sim.components.Breadboard.Resistor", 150, 280, "Resistance", "10k", "ID", "R1")
            + Part("com.solvaria.sim.components.Breadboard.Resistor", 150, 320, "Resistance", "10k", "ID", "R2")
            + "</components><links><g id=\"NETLIST_REPRESENTATION\" stroke=\"blue\" stroke-width=\"1\">\n"
            + Link(228, 142, 300, 200) + Link(300, 200, 300, 300)
            + Link(28, 28, 86, 114) + Link(114, 114, 150, 200) + Link(114, 114, 350, 200) + Link(350, 200, 350, 300)
            + "</g><g id=\"JUNCTIONS\" stroke=\"black\" fill=\"black\"></g></links></breadboard>\n";

        class Bench
        {
            public BELNONORApplication App;
            public BELNONORSolutionX Solution;
            public BreadboardSheetWindowsDesktop Sheet;
            public VirtualInstrument Analyser;
            public PinTraceLogger Logger;
            public ToggleSwitch Switch;
            public OpenBELNONORModel Model;
        }

        /// <summary>
        /// The solution with its three sheets, the analyser on a 5 ms/div time base (its saved
        /// settings, trace mode and time base index 7), launched.
        /// </summary>
        static Bench Launch(string c = "1u", bool launch = true)
        {
            var b = new Bench { App = Shell.Start() };
            Shell.NewArduinoSimSolution(b.App, "Scope");
            b.Solution = b.App.CurrentSolution;
            BELNONORProjectX prj = b.Solution.StartUpProject;
            string analyser = "[" + prj.DisplayName + "]LogicAnalyser1.VLI", logger = "[" + prj.DisplayName + "]TraceLog1.VLG";
            File.WriteAllText(new Uri(b.Solution.SolutionDirectory, "LogicAnalyser1.VLI").LocalPath,
                "<VIRTUAL-LOGIC-ANALYSER>\r\n\t<SETTINGS mode=\"1\"  timebase=\"7\"  />\r\n</VIRTUAL-LOGIC-ANALYSER>\r\n");
            File.WriteAllText(new Uri(b.Solution.SolutionDirectory, "Scope.BELNONOR").LocalPath, Breadboard(analyser, logger, c));
            // What Add > Logic Analyser and Add > Pin Trace Logger do once their dialog is
            // confirmed, then Add > Existing Item with the breadboard.
            foreach (string file in new[] { "LogicAnalyser1.VLI", "TraceLog1.VLG", "Scope.BELNONOR" })
                prj.AddDesign(b.Solution, prj, new Uri(b.Solution.SolutionDirectory, file), null);
            b.Analyser = (VirtualInstrument)prj.GetNamedDesignSheet(analyser);
            b.Logger = (PinTraceLogger)prj.GetNamedDesignSheet(logger);
            b.Sheet = (BreadboardSheetWindowsDesktop)prj.GetNamedDesignSheet("[" + prj.DisplayName + "]Scope.BELNONOR");
            b.App.SelectDesignSheet(b.Sheet);
            // The layout button for three panes, then each instrument dragged from the solution
            // tree onto a pane (ViewManager's DragDropHandler).
            b.App.SelectView(2);
            Panel[] panes = b.App.GetViewManager.View.Controls.OfType<Panel>().ToArray();
            b.App.SelectDesignSheet(b.Analyser, panes[1]);
            b.App.SelectDesignSheet(b.Logger, panes[0]);
            Application.DoEvents();
            if (!launch)
                return b;

            Shell.BuildAndLaunch(b.Solution, b.Sheet);
            b.Model = (OpenBELNONORModel)b.Sheet.UI.OpenBELNONORModel;
            b.Switch = (ToggleSwitch)b.Sheet.Breadboard.Components.ComponentList.Single(c => c != null && c.Name.EndsWith(".ToggleSwitch")).BELNONORComponent;
            return b;
        }

        /// <summary>
        /// Runs the message loop for the given milliseconds, calling each at every turn.
        /// </summary>
        static void Run(int ms, Action each = null)
        {
            var clock = Stopwatch.StartNew();
            while (clock.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                each?.Invoke();
                System.Threading.Thread.Sleep(5);
            }
        }

        static void Stop(Bench b)
        {
            b.Solution.StopSim();
            Run(600);   // the refresh threads of both instruments finish
            b.Solution.DisposeRuntime();
            b.App.SaveAll();
            b.App.CloseSolution();
        }

        /// <summary>
        /// The analyser re-arms after each capture it shows, and only then (the sheet repaints
        /// every 50 ms here, as when it is uncovered or laid out): each capture holds the 555's
        /// edges, at times from the capture's start that differ by the 555's high and low times.
        /// </summary>
        [Fact]
        public void TheLogicAnalyserShowsThe555sEdgesCaptureAfterCapture()
        {
            Bench b = Launch();
            LogicAnalyserProbe t = b.Analyser.LogicProbes.Single(p => p.Name == "T");
            var captures = new List<List<VoltageSample>>();
            var paint = Stopwatch.StartNew();
            Run(3000, () =>
            {
                if (t.samples != null && !captures.Contains(t.samples))
                    captures.Add(t.samples);
                if (paint.ElapsedMilliseconds > 50)
                {
                    b.Analyser.getRuntime().Refresh();
                    paint.Restart();
                }
            });
            Stop(b);

            // The capture armed at launch ends with the model's first step (0.1 s) before any
            // edge, and the last was still running when the run stopped.
            var shown = captures.Skip(1).Take(captures.Count - 2).ToList();
            Assert.True(shown.Count >= 3, "captures: " + shown.Count);
            foreach (List<VoltageSample> c in shown)
            {
                var edges = c.Skip(1).ToList();
                // The capture runs its 20 divisions of 5 ms, its last edge within a period of the end.
                Assert.InRange(c.Last().time, 0.1 - High - Low, 0.11);
                for (int i = 1; i < edges.Count; i++)
                {
                    Assert.NotEqual(edges[i - 1].voltage, edges[i].voltage);
                    Assert.Equal(edges[i - 1].voltage > 0.5 ? High : Low, edges[i].time - edges[i - 1].time, 4);
                }
            }
        }

        /// <summary>
        /// The logger lists each change of its probes, newest first, as a row of the time the
        /// model stamps on the change and the probes' levels: the 555's edges, two a period, and
        /// the switch going on and off when it is clicked.
        /// </summary>
        [Fact]
        public void ThePinTraceLoggerListsEachChangeWithItsTimeAndTheProbesLevels()
        {
            Bench b = Launch();
            SourceGrid.Grid grid = b.Logger.getRuntime().Controls.OfType<SourceGrid.Grid>().Single();
            var clicks = new List<double>();
            for (int i = 0; i < 2; i++)
            {
                Run(1000);
                b.Switch.mousePressed(null);
                clicks.Add(b.Model.ElapsedTime);
            }
            Run(1000);
            Stop(b);

            Assert.Equal(new object[] { "TimeStamp", "T", "S" }, Enumerable.Range(0, 3).Select(c => grid[0, c].Value));
            var rows = Enumerable.Range(1, grid.RowsCount - 1).Reverse()
                .Select(r => new { Time = double.Parse(((string)grid[r, 0].Value).Split(' ')[0]), Dt = double.Parse(((string)grid[r, 0].Value).Split('(', ')')[1]), T = (string)grid[r, 1].Value, S = (string)grid[r, 2].Value })
                .ToList();
            Assert.True(rows.Count > 100, "rows: " + rows.Count);
            // Each row is later than the one below it, its dt the time between them; the 555's
            // edges come two a period.
            for (int i = 1; i < rows.Count; i++)
            {
                Assert.True(rows[i].Time > rows[i - 1].Time);
                Assert.Equal(rows[i - 1].Time - rows[i].Time, rows[i].Dt, 9);
            }
            var flips = Enumerable.Range(1, rows.Count - 1).Where(i => rows[i].T != rows[i - 1].T).ToList();
            int edges = flips.Count(i => rows[i].Time > clicks[0] && rows[i].Time <= clicks[1]);
            Assert.InRange((double)edges, 2 * (clicks[1] - clicks[0]) / (High + Low) - 2, 2 * (clicks[1] - clicks[0]) / (High + Low) + 2);
            // Each level lasts as the analyser shows it, from the edge that started it (the first
            // high, from the empty capacitor, is longer).
            for (int k = 2; k < flips.Count; k++)
                Assert.Equal(rows[flips[k - 1]].T == "1" ? High : Low, rows[flips[k]].Time - rows[flips[k - 1]].Time, 4);
            // The switch goes on and off, each at the model's time of its click (its change
            // comes with the next step, at most the 555's longest).
            var toggles = Enumerable.Range(1, rows.Count - 1).Where(i => rows[i].S != rows[i - 1].S).ToList();
            Assert.Equal(new[] { "1", "0" }, toggles.Select(i => rows[i].S));
            for (int k = 0; k < 2; k++)
                Assert.InRange(rows[toggles[k]].Time - clicks[k], -1e-9, High);
        }

        /// <summary>
        /// With C 10n (about 4.8 kHz) the logger's rows come faster than the grid keeps them: the
        /// window answers within a second at every turn, and the newest row is within a second of
        /// the model's time.
        /// </summary>
        [Fact]
        public void ThePinTraceLoggerKeepsUpWithAFast555AndTheWindowAnswers()
        {
            Bench b = Launch("10n");
            SourceGrid.Grid grid = b.Logger.getRuntime().Controls.OfType<SourceGrid.Grid>().Single();
            var turn = Stopwatch.StartNew();
            long longest = 0;
            Run(4000, () => { longest = Math.Max(longest, turn.ElapsedMilliseconds); turn.Restart(); });
            double model = b.Model.ElapsedTime, newest = double.Parse(((string)grid[1, 0].Value).Split(' ')[0]);
            Stop(b);
            Assert.InRange(longest, 0, 1000);
            Assert.InRange(model - newest, 0, 1);
        }

        static void Click(Control c) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });

        /// <summary>
        /// A probe's Instrument drop-down in the properties panel lists the solution's instrument
        /// sheets; the logger picked there for the analyser's probe T takes T as its own probe.
        /// </summary>
        [Fact]
        public void TheProbesInstrumentListOffersTheAnalyserAndTheLogger()
        {
            Bench b = Launch(launch: false);
            Component t = Shell.Parts(b.Sheet).First(c => c.BELNONORComponent is LogicAnalyserProbe);
            b.Sheet.SelectComponent(t);
            Control names = b.App.PropertyEditor.Controls["Panel1"], values = b.App.PropertyEditor.Controls["Panel2"];
            Click(names.Controls["Instrument"]);
            Click(values.Controls.OfType<PictureBox>().Single());
            ListBox list = values.Controls.OfType<ListBox>().Single();
            Assert.Equal(new[] { "--Scope--", "LogicAnalyser1.VLI", "TraceLog1.VLG" }, list.Items.Cast<object>().Select(i => i.ToString()));
            list.SelectedIndex = 2;
            Click(list);
            Assert.Contains(t.BELNONORComponent, Shell.Find<LogControlBox>(b.Logger.getEditor()).Probes);
            b.App.SaveAll();
            b.App.CloseSolution();
        }
    }
}
