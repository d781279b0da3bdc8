using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using ATMegaBELNONOR;
using BELNONOR.Core;
using com.lornedex.apt;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using com.solvaria.sim.components.userio;
using Xunit;
using static BELNONOR.Tests.TestBench;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The AVR component. Each part is made as the core makes a placed part (Component
    /// with its ReferenceClass: the part built on its properties and an SVG on the sheet, then
    /// propertyChanged and initSVGRenderer), the nets resolved into an OpenBELNONORModel, each part
    /// wired with the pins the model hands it, and the model's run loop started as LaunchRuntime
    /// starts it. The HEX file goes through AppEngine.HEXReaderService to the services stand-in
    /// (stubs/server, started by .ci/run). The class runs on its own, after the others: the
    /// drawing engine fills its shared colour table on first use without a lock.
    /// </summary>
    [Collection("AvrComponent")]
    public class AvrComponentTests
    {
        [CollectionDefinition("AvrComponent", DisableParallelization = true)]
        public class Alone { }

        /// <summary>
        /// Wiring errors as the sheet's run check collects them.
        /// </summary>
        class WiringErrors : IopenBELNONORWiringErrors
        {
            public readonly List<string> Warnings = new List<string>();
            public void addWarning(string reason) { Warnings.Add(reason); }
            public void addCriticalError(string reason) => throw new NotSupportedException();
            public void addSuggestion(string reason) => throw new NotSupportedException();
            public bool IsStaticAnalysis { get; set; }
        }

        /// <summary>
        /// The breadboard: an ATmega328 (DIP28), or the Arduino Uno board, as part 0, an LED as
        /// part 1, with the given nets.
        /// </summary>
        class Breadboard
        {
            public readonly Solution Solution = new Solution("belnonor-avr-");
            public readonly Sheet Sheet;
            public readonly OpenNorroTo AvrProperties = new OpenNorroTo();
            public readonly DeviceSim Avr;
            public readonly Led1 Led;
            public readonly OpenBELNONORModel Model;
            public IopenBELNONORPortInterface LedPins;
            public readonly WiringErrors Errors = new WiringErrors();

            public Breadboard(string hex, params int[][] nets) : this(false, hex, nets) { }

            public Breadboard(bool uno, string hex, params int[][] nets) : this(uno ? typeof(ATMega328Uno) : typeof(ATMega328), hex, nets) { }

            public Breadboard(Type avr, string hex, params int[][] nets)
            {
                Solution.WriteFile("program.hex", hex);
                Sheet = new Sheet(Solution.Toolkit);

                var avrPart = new Placed(0, avr.FullName, Sheet, Solution.Toolkit);
                Avr = (DeviceSim)Activator.CreateInstance(avr, AvrProperties, avrPart.Svg, Solution);
                avrPart.Part = Avr;
                Avr.BELNONORComponent = avrPart;
                AvrProperties.getNamedProperty("Filename").Value = "program.hex";
                Avr.propertyChanged();
                Avr.initSVGRenderer();
                Avr.initSVGRendererOverlay();

                var ledPart = new Placed(1, "com.solvaria.sim.components.userio.Led1", Sheet, Solution.Toolkit);
                Led = new Led1();
                ledPart.Part = Led;
                Led.Properties = new OpenNorroTo();
                Led.SVG = ledPart.Svg;
                Led.PlatformToolkit = Solution.Toolkit;
                Led.initialise();
                Led.BELNONORComponent = ledPart;
                Led.propertyChanged();

                Model = new OpenBELNONORModel(new Board(), 2, null, null, new Dictionary<string, IRuntimeProperty>());
                Model.Resolve(NetMap(nets));
                Avr.wirePins(Model.getComponentPins(0, Avr, Avr.PinCount), Errors);
                LedPins = Model.getComponentPins(1, Led, Led.PinCount);
                Led.wirePins(LedPins, Errors);
            }

            /// <summary>
            /// Runs the model's loop as LaunchRuntime does until the condition holds or the time
            /// (ms) passes, then stops it and waits for its rip-up (which stores the EEPROM property).
            /// </summary>
            public void Run(Func<bool> until, int ms = 5000)
            {
                Model.startSim();
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (!until() && clock.ElapsedMilliseconds < ms)
                    Thread.Sleep(1);
                Model.stopSim();
                while (AvrProperties.getNamedProperty("eeprom-avr").Value == "" && clock.ElapsedMilliseconds < 10000)
                    Thread.Sleep(1);
            }
        }

        /// <summary>
        /// The nets as the net mapping service returns them: per net a 24-bit pin count, then per
        /// pin a 24-bit part, a 24-bit pin and the net name. Each net is given as part, pin pairs.
        /// </summary>
        static byte[] NetMap(int[][] nets)
        {
            var s = new MemoryStream();
            foreach (int[] net in nets)
            {
                int count = net.Length / 2;
                s.Write(new byte[] { 0, 0, (byte)count }, 0, 3);
                for (int i = 0; i < net.Length; i += 2)
                {
                    s.Write(new byte[] { 0, 0, (byte)net[i], 0, 0, (byte)net[i + 1], 1, (byte)'N' }, 0, 8);
                }
            }
            return s.ToArray();
        }

        static ushort LDI(int d, int k) => (ushort)(0xE000 | ((k & 0xF0) << 4) | ((d - 16) << 4) | (k & 0x0F));
        static ushort OUT(int a, int r) => (ushort)(0xB800 | ((a & 0x30) << 5) | ((r & 0x1F) << 4) | (a & 0x0F));
        static ushort RJMP(int k) => (ushort)(0xC000 | (k & 0x0FFF));
        const ushort SBIW_R24_1 = 0x9701;
        static ushort BRNE(int k) => (ushort)(0xF401 | ((k & 0x7F) << 3));
        const int DDRB = 0x04, PORTB = 0x05;

        // PB5 high, about 1 ms (4000 turns of SBIW/BRNE at 16 MHz), PB5 low, 1 ms, again.
        static readonly string Blink = Hex(
            LDI(16, 0x20), OUT(DDRB, 16), LDI(18, 0x00),
            OUT(PORTB, 16), LDI(24, 0xA0), LDI(25, 0x0F), SBIW_R24_1, BRNE(-2),
            OUT(PORTB, 18), LDI(24, 0xA0), LDI(25, 0x0F), SBIW_R24_1, BRNE(-2),
            RJMP(-11));

        [Fact]
        public void HexProgramBlinksTheLedOnPB5()
        {
            // PB5 is DIP28 pin 19; the LED's anode (its pin 1) is on the same net.
            var bb = new Breadboard(Blink, new[] { 0, 19, 1, 1 });
            IOpenBELNONORVoltage anode = bb.LedPins.getPin(1);
            Assert.True(anode.isARegisteredVoltageSink(bb.Avr));
            int highs = 0, lows = 0;

            bb.Run(() =>
            {
                if (anode.isARegisteredVoltageSource(bb.Avr))
                {
                    if (anode.Voltage == 1.0) highs++; else if (anode.Voltage == 0.0) lows++;
                }
                return highs > 3 && lows > 3;
            });

            Assert.Empty(bb.Errors.Warnings);
            Assert.True(highs > 3 && lows > 3, "LED pin high " + highs + " times, low " + lows + " times");
        }

        [Fact]
        public void HexProgramBlinksTheLedOnAnATtiny85()
        {
            // PB5 is the 8-pin DIP's pin 1.
            var bb = new Breadboard(typeof(ATtiny85), Blink, new[] { 0, 1, 1, 1 });
            IOpenBELNONORVoltage anode = bb.LedPins.getPin(1);
            int highs = 0, lows = 0;

            bb.Run(() =>
            {
                if (anode.Voltage == 1.0) highs++; else if (anode.Voltage == 0.0) lows++;
                return highs > 3 && lows > 3;
            });

            Assert.True(highs > 3 && lows > 3, "LED pin high " + highs + " times, low " + lows + " times");
        }

        [Fact]
        public void ProgramPrintingACharacterReachesTheConsole()
        {
            // On the Uno board, its serial pins D0/D1 left free.
            var bb = new Breadboard(true, Hex(
                LDI(16, 0x08), 0x9300, 0x00C1,      // STS UCSR0B, R16: TXEN0
                LDI(16, 103), 0x9300, 0x00C4,       // STS UBRR0L, R16: 9600 baud
                LDI(16, 'A'), 0x9300, 0x00C6,       // STS UDR0, R16
                RJMP(-1)));
            List<int> console = bb.Solution.Console.Out;

            bb.Run(() => { lock (console) return console.Count > 0; });

            Assert.Equal(new[] { (int)'A' }, console);
        }

        [Fact]
        public void MalformedHexFileIsReportedAndNothingRuns()
        {
            // The second record's checksum is wrong.
            string[] lines = Blink.Split('\n');
            int sum = Convert.ToInt32(lines[1].Substring(lines[1].Length - 2), 16);
            lines[1] = lines[1].Substring(0, lines[1].Length - 2) + ((sum + 1) & 0xFF).ToString("X2");
            string hex = string.Join("\n", lines);
            var bb = new Breadboard(hex, new[] { 0, 19, 1, 1 });
            IOpenBELNONORVoltage anode = bb.LedPins.getPin(1);

            bb.Run(() => false, 300);

            string warning = Assert.Single(bb.Errors.Warnings);
            Assert.StartsWith("ERROR: ", warning);
            Assert.Contains("checksum", warning);
            Assert.False(anode.isARegisteredVoltageSource(bb.Avr));
        }
            class LineListener : SerialPortListener
        {
            public int Lines;
            public void serialEvent(SerialPortEvent e) { Lines++; }
        }

        [Fact]
        public void CoprocessorRunsEmbeddedFirmwareAndItsSerialPortCarriesTheLine()
        {
            // As a uVM board binds its Uno (BindCoprocessor, wireCoprocessorPins, step): the
            // firmware comes embedded, and what it prints goes to the board's virtual serial port,
            // a line at a time.
            var solution = new Solution("belnonor-avr-");
            var uno = new ATMega328Uno(null, new OpenNorroTo(), null, solution);
            uno.ConfigureAsCoprocessor();
            SerialPort port = uno.CreateVirtualSerialPort();
            var listener = new LineListener();
            port.addListener(listener);
            uno.Firmware = "Embedded:" + Hex(
                LDI(16, 0x08), 0x9300, 0x00C1,      // STS UCSR0B, R16: TXEN0
                LDI(16, 'H'), 0x9300, 0x00C6,       // STS UDR0, R16
                LDI(16, 'i'), 0x9300, 0x00C6,
                LDI(16, '\n'), 0x9300, 0x00C6,
                RJMP(-1));
            var model = new OpenBELNONORModel(new Board(), 1, null, null, new Dictionary<string, IRuntimeProperty>());
            var errors = new WiringErrors();
            uno.wirePins(model.getComponentPins(0, uno, uno.PinCount), errors);

            for (int i = 0; i < 100 && listener.Lines == 0; i++)
            {
                var info = new OpenBELNONORStepInfoImpl();
                info.ForecastTimeStep = 1e-4;
                uno.step(info.ForecastTimeStep, info);
            }

            Assert.Empty(errors.Warnings);
            Assert.Equal(1, listener.Lines);
            var line = new byte[8];
            int n = port.OutputStream.Read(line, 0, line.Length);
            Assert.Equal("Hi", Encoding.ASCII.GetString(line, 0, n));
        }

        [Fact]
        public void CoprocessorOnABootloaderDeviceWithAPlainSerialPortStillSteps()
        {
            // The firmware names a BelnonorIO device while its Bootloader COM names an OS serial
            // port: no bootloader is built, and the board steps and stops as one without it.
            var solution = new Solution("belnonor-avr-");
            IopenNorroTo props = new OpenNorroTo();
            IopenBELNONORProperty port = props.createProperty("Bootloader COM");
            port.Value = "/dev/ttyS0";
            props.add(port);
            var uno = new ATMega328Uno(null, props, null, solution);
            uno.ConfigureAsCoprocessor();
            uno.Firmware = "BelnonorIO:BelnonorIO";
            var model = new OpenBELNONORModel(new Board(), 1, null, null, new Dictionary<string, IRuntimeProperty>());
            uno.wirePins(model.getComponentPins(0, uno, uno.PinCount), new WiringErrors());

            var info = new OpenBELNONORStepInfoImpl();
            info.ForecastTimeStep = 1e-4;
            uno.step(info.ForecastTimeStep, info);
            uno.ripUp();
            Assert.Equal(1e-4, info.ActualElapsedTime);
        }

        /// <summary>
        /// A Java blink sketch on an Uno placed on a sheet and left at its default AVR App, the
        /// Arduino IDE's monitor, with no exported HEX: Run past its checks, then what
        /// launchLornedexApplications does for the board. Time passes for the sheet while no AVR
        /// program is loaded, so each delay(500) holds D13 for half a second of the board's time.
        /// </summary>
        [Collection("Application")]
        public class OnARunningSheet
        {
            [Fact]
            public void ABlinkSketchTogglesD13OnAnUnoLeftAtItsDefaultAvrApp()
            {
                BELNONORApplication app = Shell.Start();
                BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
                BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
                File.WriteAllText(new Uri(app.CurrentSolution.SolutionDirectory, "Blink.java").LocalPath,
                    "import solvaria.alriTor.boards.*;\npublic class Blink extends BelnonorDUO {\n" +
                    "  public void setup() { pinMode(13, OUTPUT); }\n" +
                    "  public void loop() { digitalWrite(13, HIGH); delay(500); digitalWrite(13, LOW); delay(500); }\n}\n");
                var source = new SourceProjectSheet(prj, new Uri(app.CurrentSolution.SolutionDirectory, "Source0.SRC"), "Java");
                prj.AddDesign(source);
                source.addSourceFile("Blink.java");
                app.SelectNewComponent("com.solvaria.sim.components.uVM.containers.ArduinoStandard");
                Shell.Click(sheet, 80, 100);
                Component board = Shell.Parts(sheet).Last();
                sheet.AddNet("D13");
                Shell.Click(sheet, 40, 250);
                Assert.Equal(DeviceSim.PROGRAM_ARDUINO_MONITOR, board.getPropertyValue("AVR App"));
                ((com.solvaria.sim.OpenBELNONORComponent)board.BELNONORComponent).Properties.getNamedProperty("Java App").Value = source.getProjectExtendedName;
                app.SaveAll();

                // The desktop opener the monitor hands the sketch to (README): here one that does nothing.
                string bin = Path.Combine(app.CurrentSolution.SolutionDirectory.LocalPath, "bin");
                Directory.CreateDirectory(bin);
                System.Diagnostics.Process.Start("ln", "-s /bin/true \"" + bin + "/xdg-open\"").WaitForExit();
                string path = Environment.GetEnvironmentVariable("PATH");
                Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
                try { Shell.BuildAndLaunch(app.CurrentSolution, sheet); }
                finally { Environment.SetEnvironmentVariable("PATH", path); }
                LornedexApp sketch = app.CreateApp(board.getPropertyValue("Java App"));
                var uvm = (com.solvaria.sim.components.uVM.uVM)board.BELNONORComponent;
                sketch.Host = uvm;
                sketch.StartSim(uvm, sheet, app.CurrentSolution, null, null, app.LicenseManager.CurrentLicenseProvider, board.getPropertyValue("VSCode BelnonorIO"));
                sketch.start();
                var toggles = new List<double>();
                bool level = false;
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (toggles.Count < 4 && clock.ElapsedMilliseconds < 20000)
                {
                    System.Windows.Forms.Application.DoEvents();
                    if (board.Nets.getPin(14).isHigh() != level)
                    {
                        level = !level;
                        toggles.Add(uvm.CurrentTime);
                    }
                }
                sketch.StopSim();
                app.CurrentSolution.StopSim();
                app.CurrentSolution.DisposeRuntime();
                app.CloseSolution();
                Assert.True(toggles.Count == 4, "D13 toggled at " + string.Join(", ", toggles) + " s");
                // Each toggle is seen at the next poll, so one interval can be a poll short or long.
                Assert.InRange((toggles[3] - toggles[0]) / 3, 0.4, 0.6);
            }
        }
    }
}
