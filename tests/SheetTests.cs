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
    /// The sheets around a running sketch: the serial monitor, the Arduino editor's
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
            AddNewItem dlg = new AddNewItem((BELNONORSolution)app.CurrentSolution, prj);
            dlg.defaultName = name;
            dlg.AddBreadboard();
            prj.AddDesign(app.CurrentSolution, prj, new Uri(app.CurrentSolution.SolutionDirectory, dlg.defaultName), null);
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

        // A test's own source on one net, to drive a part's inputs as another part would.
        class Driver : com.solvaria.sim.OpenBELNONORComponent
        {
            public com.solvaria.interfaces.IOpenBELNONORVoltage Pin;
            public override int PinCount => 1;
            public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
            {
                Pin = portInterface.getPin(1);
                Pin.RegisterAsVoltageSource(this, 0.0);
            }
        }

        /// <summary>
        /// A model whose part 0 is the given part and whose parts 1.. are drivers, driver i + 1 on
        /// the part's pin pins[i].
        /// </summary>
        static Driver[] Drive(com.solvaria.openBELNONOR.OpenBELNONORModel model, Placed part, params int[] pins)
        {
            for (int i = 0; i < pins.Length; i++)
                model.addLinks(new[] { 0, i + 1 }, new[] { pins[i], 1 }, new[] { "N" + i, "N" + i });
            var errors = new com.solvaria.openBELNONOR.OpenBELNONORWiringErrors();
            part.Part.wirePins(model.getComponentPins(0, part.Part, part.Part.PinCount), errors);
            var drivers = new Driver[pins.Length];
            for (int i = 0; i < pins.Length; i++)
            {
                drivers[i] = new Driver();
                drivers[i].wirePins(model.getComponentPins(i + 1, drivers[i], 1), errors);
            }
            return drivers;
        }

        static bool SamePicture(System.Drawing.Bitmap a, System.Drawing.Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        return false;
            return true;
        }

        /// <summary>
        /// The Arduino TFT (an HD44780 text display) with increment entry mode: a space written
        /// after return home lands on the first cell, and one written after a cursor shift left
        /// lands on the cell just written, each blanking the A there.
        /// </summary>
        [Fact]
        public void TheArduinoTftWritesAtHomeAfterReturnHomeAndOneCellBackAfterACursorShiftLeft()
        {
            var sheet = new Sheet();
            var lcd = new Placed(sheet, new com.solvaria.sim.components.dsiplay.lcd.ArduinoTFT(), 0, 10, 10);
            var model = new com.solvaria.openBELNONOR.OpenBELNONORModel(new Board(), 11);
            // E, RS and D0..D7 (pins 1, 2, 4..11); R/W is left unwired, so every transfer writes.
            Driver[] d = Drive(model, lcd, 1, 2, 4, 5, 6, 7, 8, 9, 10, 11);
            var schedule = model.getScheduler;
            double t = 0;
            Action settle = () => { t += 0.001; schedule.initStep(); schedule.Sweep(t); };
            Action<bool, int> send = (rs, value) =>
            {
                for (int bit = 0; bit < 8; bit++)
                    d[2 + bit].Pin.BooleanVoltage = ((value >> bit) & 1) == 1;
                d[1].Pin.BooleanVoltage = rs;
                d[0].Pin.BooleanVoltage = true;
                settle();
                d[0].Pin.BooleanVoltage = false;
                settle();
            };
            // A frame as the run loop makes it: the part updates its drawing, then the sheet paints.
            Func<System.Drawing.Bitmap> frame = () => { lcd.Part.draw(); return sheet.Picture(); };

            send(false, 0x06);                  // entry mode: increment
            System.Drawing.Bitmap blank = frame();
            send(true, 'A');
            Assert.False(SamePicture(blank, frame()));
            send(false, 0x02);                  // return home
            send(true, ' ');
            Assert.True(SamePicture(blank, frame()), "return home");
            send(true, 'A');                    // on the second cell
            send(false, 0x10);                  // cursor shift left
            send(true, ' ');
            Assert.True(SamePicture(blank, frame()), "cursor shift left");
        }

        /// <summary>
        /// The MAX7219 bit-banged as LedControl does (16 bits, MSB first, latched by LOAD): with
        /// decoding on, digit 0 written as 3 with its decimal point drives segments a and DP and
        /// leaves e dark.
        /// </summary>
        [Fact]
        public void TheMax7219ShowsADecodedDigitWithItsDecimalPoint()
        {
            var sheet = new Sheet();
            var max = new Placed(sheet, new com.solvaria.sim.components.display.led.MAX7219(), 0, 100, 100);
            var model = new com.solvaria.openBELNONOR.OpenBELNONORModel(new Board(), 7);
            // Segments a (pin 14), e (21) and DP (22) each on a net of their own.
            model.addLinks(new[] { 0, 4 }, new[] { 14, 1 }, new[] { "A", "A" });
            model.addLinks(new[] { 0, 5 }, new[] { 21, 1 }, new[] { "E", "E" });
            model.addLinks(new[] { 0, 6 }, new[] { 22, 1 }, new[] { "DP", "DP" });
            // DIN (pin 1), LOAD (12) and CLK (13).
            Driver[] d = Drive(model, max, 1, 12, 13);
            com.solvaria.interfaces.IOpenBELNONORVoltage a = model.GetNet(4, 1), e = model.GetNet(5, 1), dp = model.GetNet(6, 1);
            var schedule = model.getScheduler;
            double t = 0;
            Action settle = () => { t += 0.001; schedule.initStep(); schedule.Sweep(t); };
            Action<int> write = word =>
            {
                d[1].Pin.BooleanVoltage = false;
                settle();
                for (int bit = 15; bit >= 0; bit--)
                {
                    d[0].Pin.BooleanVoltage = ((word >> bit) & 1) == 1;
                    d[2].Pin.BooleanVoltage = true;
                    settle();
                    d[2].Pin.BooleanVoltage = false;
                    settle();
                }
                d[1].Pin.BooleanVoltage = true;
                settle();
            };
            write(0x0C01);      // shutdown register: normal operation
            write(0x0901);      // decode mode: digit 0
            write(0x0B00);      // scan limit: digit 0 only
            write(0x0183);      // digit 0: 3 with the decimal point

            model.startSim();
            try
            {
                // The segments are driven a first, DP last.
                Assert.True(WaitFor(() => dp.BooleanVoltage || e.BooleanVoltage), "no segment driven");
                Assert.True(a.BooleanVoltage && dp.BooleanVoltage && !e.BooleanVoltage, "a " + a.BooleanVoltage + ", DP " + dp.BooleanVoltage + ", e " + e.BooleanVoltage);
            }
            finally
            {
                model.stopSim();
            }
        }

        static bool WaitFor(Func<bool> condition)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > 10000) return false;
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// The sheet's screen as the model sees it when nothing on it has changed: it repaints,
        /// running OnFrame on the model's thread, only when a part reports a change.
        /// </summary>
        class QuietBoard : com.solvaria.interfaces.IDirty
        {
            public Action OnFrame;
            public bool Dirty() { OnFrame?.Invoke(); return false; }
            public bool CheckDirty() => false;
            public void RuntimeNotifications() { }
            public void Render() { }
        }

        /// <summary>
        /// An 8x8 LED matrix whose LED at column 1, row 1 is driven, then released: the sheet is
        /// repainted once the LED has gone dark, and shows it dark.
        /// </summary>
        [Fact]
        public void ADotMatrixLedGoesDarkOnTheSheetOnceItIsNoLongerDriven()
        {
            var sheet = new Sheet();
            var matrix = new Placed(sheet, new com.solvaria.sim.components.display.led.DotMatrix8x8(), 0, 100, 50);
            var board = new QuietBoard();
            var model = new com.solvaria.openBELNONOR.OpenBELNONORModel(board, 3);
            // Column 1 (pin 1) held low, row 1 (pin 9) driven high.
            Driver[] d = Drive(model, matrix, 1, 9);
            d[1].Pin.BooleanVoltage = true;

            // The LED's hot spot as each repaint shows it (lit rgb(255,180,180), dark rgb(52,0,0));
            // the first lit repaint releases the row.
            int lamp = -1;
            bool released = false;
            board.OnFrame = () =>
            {
                using (var bmp = sheet.Picture())
                    lamp = bmp.GetPixel(107, 56).R;
                if (lamp == 255 && !released)
                {
                    released = true;
                    d[1].Pin.BooleanVoltage = false;
                }
            };
            model.startSim();
            try
            {
                Assert.True(WaitFor(() => released), "lit: lamp " + lamp);
                Assert.True(WaitFor(() => lamp == 52), "released: lamp " + lamp);
            }
            finally
            {
                model.stopSim();
            }
        }

        /// <summary>
        /// A T6963 graphic LCD whose host fills its first four rows (auto write from address 0)
        /// before the display is first painted, then sets the address pointer home, which
        /// redraws the screen: the rows show black.
        /// </summary>
        [Fact]
        public void AGraphicLcdKeepsWhatTheHostWritesBeforeItIsFirstPainted()
        {
            var sheet = new Sheet();
            var lcd = new Placed(sheet, new com.solvaria.sim.components.display.lcd.T6963(), 0, 100, 100);
            var model = new com.solvaria.openBELNONOR.OpenBELNONORModel(new Board(), 14);
            // C/D (pin 4), /RD (5), /WR (6), /CE (15), /RST (16) and D0..D7 (7..14); /CE stays low.
            Driver[] d = Drive(model, lcd, 4, 5, 6, 15, 16, 7, 8, 9, 10, 11, 12, 13, 14);
            var schedule = model.getScheduler;
            double t = 0;
            Action settle = () => { t += 0.001; schedule.initStep(); schedule.Sweep(t); };
            // A byte latched on the rising edge of /WR: a command with C/D high, else data.
            Action<bool, int> send = (command, value) =>
            {
                d[0].Pin.BooleanVoltage = command;
                for (int bit = 0; bit < 8; bit++)
                    d[5 + bit].Pin.BooleanVoltage = ((value >> bit) & 1) == 1;
                d[2].Pin.BooleanVoltage = true;
                settle();
                d[2].Pin.BooleanVoltage = false;
                settle();
            };
            Action home = () => { send(false, 0); send(false, 0); send(true, 0x24); };   // address pointer 0
            d[1].Pin.BooleanVoltage = true;     // /RD high
            settle();

            home();
            send(true, 0xB0);                   // data auto write
            for (int i = 0; i < 64; i++)
                send(false, 0xFF);
            send(true, 0xB2);                   // auto reset
            sheet.Picture().Dispose();          // the first paint
            home();
            // The screen's top rows (rgb(120,154,13) where blank).
            using (var bmp = sheet.Picture())
                Assert.Equal(System.Drawing.Color.FromArgb(0, 0, 0).ToArgb(), bmp.GetPixel(200, 145).ToArgb());
        }

        /// <summary>
        /// The bytes a device sends the T6963 shield's proxy, in the order they arrived.
        /// </summary>
        class Fifo : com.solvaria.interfaces.IFifoStream
        {
            public readonly Queue<byte> Bytes = new Queue<byte>();
            public byte Pop() => Bytes.Dequeue();
            public int Peek() => throw new NotSupportedException();
            public int Peek(int n) => throw new NotSupportedException();
            public void Skip(int n) => throw new NotSupportedException();
            public int Available() => throw new NotSupportedException();
            public int Read(byte[] readInto, int offset, int len) => throw new NotSupportedException();
        }

        /// <summary>
        /// A T6963 graphic LCD on the shield, written through its proxy: framed commands (marker
        /// 0x62, length with the command flag 0x80) auto write 64 data bytes 0xFF from address 0
        /// and set the address pointer home, which redraws the screen: its top rows show black.
        /// </summary>
        [Fact]
        public void TheT6963ShieldTakesTheCommandsADeviceSends()
        {
            var sheet = new Sheet();
            var lcd = new com.solvaria.sim.components.display.lcd.T6963();
            new Placed(sheet, lcd, 0, 100, 100);
            var proxy = new BELNONOR.Core.CDK.T6963Proxy(null, null, 1, new com.solvaria.sim.components.shields.VZ_T6963(lcd));
            sheet.Picture().Dispose();          // the first paint
            var fifo = new Fifo();
            // Auto write, 0xFF 64 times, auto reset, data 0 twice, address pointer.
            foreach (byte b in new byte[] { 0x62, 0x81, 0xB0, 0x62, 0x40, 0xFF, 0x62, 0x81, 0xB2, 0x62, 0x02, 0x00, 0x62, 0x81, 0x24 })
                fifo.Bytes.Enqueue(b);

            proxy.HandleResponse(fifo, fifo.Bytes.Count);

            using (var bmp = sheet.Picture())
                Assert.Equal(System.Drawing.Color.FromArgb(0, 0, 0).ToArgb(), bmp.GetPixel(200, 145).ToArgb());
        }
    }
}
