using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ATMegaBELNONOR;
using BELNONOR.Core;
using BELNONOR.Languages.AnyEditor;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using DebugViewer;
using Xunit;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The outside tools the builds hand on to: MPASMWIN (the stand-in stubs/mpasm, on Debian's
    /// gpasm) for PIC assembler sources; the Arduino IDE, opened on the sketch through the desktop
    /// opener, for the Uno's "Arduino IDE Monitor".
    /// </summary>
    [Collection("Application")]
    public class ToolchainTests
    {
        static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        const string Blink =
            "        list p=16f84a\n" +
            "        #include <p16f84a.inc>\n" +
            "count   equ 0x0C\n" +
            "        org 0\n" +
            "start   bsf STATUS,RP0\n" +          // 5
            "        bcf TRISB,0\n" +
            "        bcf STATUS,RP0\n" +
            "loop    movlw 1\n" +                 // 8
            "        xorwf PORTB,f\n" +
            "        movlw 4\n" +                 // 10
            "        movwf count\n" +
            "dl      decfsz count,f\n" +
            "        goto dl\n" +
            "        goto loop\n" +
            "        __CONFIG _CP_OFF & _WDT_OFF & _XT_OSC\n" +   // 15: the word at 0x2007, past the 1K program
            "        end\n";


        /// <summary>
        /// An MPASM source project in a solution whose folder has capitals, built as buildMPASM
        /// does behind its PIC licence check for a 16F84A: a source with two wrong lines lists
        /// both with their lines (a click marks the line); mended, it builds, is loaded into a
        /// 16F84A (its configuration word past the program left out), steps line by line (the
        /// listing's 2007 is not read as PC 7) and toggles RB0.
        /// </summary>
        [Fact]
        public void AnAsmSourceBuildsThroughTheMpasmStandInStepsAndBlinks()
        {
            BELNONORApplication app = Shell.Start();
            SourceProjectSheet sheet = Shell.NewSourceSheet(app, "Blinky", "MPASM", "Blink.asm");
            BELNONORProjectX prj = app.CurrentSolution.StartUpProject;
            BELNONOREditor editor = Shell.Find<BELNONOREditor>(sheet.getEditor());
            editor.SourceText = Blink.Replace("xorwf PORTB,f", "xorwf PORTX,f").Replace("movwf count", "movwff count");
            app.SaveAll();

            string before = MicrochipCodeGen.MPASMLocation;
            MicrochipCodeGen.MPASMLocation = Path.Combine(Repo, "stubs/mpasm/MPASMWIN");
            try
            {
                // What buildMPASM does once IsPicMicroLicensed lets it.
                FieldInfo generator = typeof(SourceProjectSheet).GetField("theCodeGenerator", BindingFlags.Instance | BindingFlags.NonPublic);
                var files = (List<string>)typeof(SourceProjectSheet).GetMethod("getSourceFiles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sheet, null);
                Func<bool> build = () =>
                {
                    var codeGen = new MicrochipCodeGen(prj);
                    generator.SetValue(sheet, codeGen);
                    return codeGen.Build(files, "", new IDebugView[] { sheet.DebugMessages }, new string[] { "16F84A" });
                };

                Assert.False(build());
                SourceGrid.Grid list = Shell.Find<SourceGrid.Grid>((Control)sheet.DebugMessages.createTab());
                string shown = "";
                for (int row = 1; row < list.RowsCount; row++)
                    shown += list[row, 1].Value + "\n";
                Assert.Matches("Error\\[113\\].*Blink.asm 9 : .*PORTX", shown);
                Assert.Matches("Error\\[181\\].*Blink.asm 11 : .*movwff", shown);
                MethodInfo click = typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic);
                for (int y = 0; y < 200 && editor.CurrentLine != 11; y += 4)
                    click.Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 100, y, 0) });
                Assert.Equal(11, editor.CurrentLine);

                editor.SourceText = Blink;
                app.SaveAll();
                Assert.True(build(), shown);
            }
            finally
            {
                MicrochipCodeGen.MPASMLocation = before;
            }

            // The 16F84A on its own nets, its program given by the source project's debugger.
            var model = new OpenBELNONORModel(null, 2, null, new Debugger(), null);
            model.Resolve(OwnNets(1, 18));
            IopenNorroTo props = new OpenNorroTo();
            var pic = (IopenBELNONORInterface)Activator.CreateInstance(typeof(OpenBELNONORModel).Assembly.GetType("belnonor.componentImpl.PICMICROS.PIC16F84A", true), props, null, new Solution(null));
            props.getNamedProperty("Project").Value = "[" + prj.DisplayName + "]Source0.SRC";
            pic.GetType().GetMethod("setProperties").Invoke(pic, new object[] { props });
            IopenBELNONORPortInterface pins = model.getComponentPins(1, pic, 18);
            pic.wirePins(pins, new OpenBELNONORWiringErrors());
            var cpu = (IDebugee)pic.GetType().GetMethod("getDebuggableCPU").Invoke(pic, null);
            sheet.AttachDebugee(cpu);
            Action<int> run = cycles =>
            {
                var info = new OpenBELNONORStepInfoImpl();
                info.ForecastTimeStep = cycles * 1e-6;
                pic.step(info.ForecastTimeStep, info);
                pic.sweepPins(info.ForecastTimeStep);
            };

            var lines = new List<int>();
            for (int i = 0; i < 8; i++)
            {
                sheet.doStep();
                run(2);
                sheet.notifyHalt();
                lines.Add(editor.CurrentLine);
            }
            Assert.Equal(new[] { 6, 7, 8, 9, 10, 11, 12, 13 }, lines);

            IOpenBELNONORVoltage rb0 = pins.getPin(6);
            cpu.go();
            int changes = 0;
            bool level = rb0.isHigh();
            for (int i = 0; i < 40; i++)
            {
                run(10);
                if (rb0.isHigh() != level) { changes++; level = rb0.isHigh(); }
            }
            Assert.True(changes >= 2, "RB0 changed " + changes + " times");
            app.CloseSolution();
        }

        /// <summary>
        /// The Uno as an Arduino board binds it (BindCoprocessor, then wireCoprocessorPins with the
        /// board's default "AVR App", "Arduino IDE Monitor"): wiring hands the sketch
        /// &lt;folder&gt;/&lt;folder&gt;.ino to the desktop opener (here one on PATH that notes its
        /// argument, where the IDE would open), and the &lt;folder&gt;.ino.standard.hex that the
        /// IDE's Export compiled Binary then writes is loaded and runs: D13 blinks.
        /// </summary>
        [Fact]
        public void TheUnosIdeMonitorOpensTheSketchAndRunsTheExportedBinary()
        {
            var solution = new Solution("Blinky");
            string dir = solution.SolutionDirectory.LocalPath;
            string name = Path.GetFileName(dir.TrimEnd('/'));
            string bin = Path.Combine(dir, "bin");
            Directory.CreateDirectory(bin);
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + dir + "opened\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(bin, "xdg-open") + "\"").WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            var uno = new ATMega328Uno(null, new OpenNorroTo(), null, solution);
            IopenBELNONORPortInterface pins;
            try
            {
                uno.ConfigureAsCoprocessor();
                uno.Firmware = DeviceSim.PROGRAM_ARDUINO_MONITOR;
                var model = new OpenBELNONORModel(new Board(), 1, null, null, new Dictionary<string, IRuntimeProperty>());
                model.Resolve(OwnNets(0, uno.PinCount));
                pins = model.getComponentPins(0, uno, uno.PinCount);
                uno.wirePins(pins, new OpenBELNONORWiringErrors());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
            string opened = Path.Combine(dir, "opened");
            for (int i = 0; i < 100 && !File.Exists(opened); i++)
                System.Threading.Thread.Sleep(50);
            Assert.Equal(dir + name + ".ino", File.ReadAllText(opened).Trim());

            // PB5 (D13) high, about 1 ms, low, 1 ms, again.
            Func<int, int, int> ldi = (d, k) => 0xE000 | ((k & 0xF0) << 4) | ((d - 16) << 4) | (k & 0x0F);
            Func<int, int, int> output = (a, r) => 0xB800 | ((a & 0x30) << 5) | ((r & 0x1F) << 4) | (a & 0x0F);
            File.WriteAllText(Path.Combine(dir, name + ".ino.standard.hex"), TestBench.Hex(
                ldi(16, 0x20), output(4, 16), ldi(18, 0),
                output(5, 16), ldi(24, 0xA0), ldi(25, 0x0F), 0x9701, 0xF7F1,
                output(5, 18), ldi(24, 0xA0), ldi(25, 0x0F), 0x9701, 0xF7F1,
                0xC000 | (-11 & 0xFFF)));
            IOpenBELNONORVoltage d13 = pins.getPin(14);
            int changes = 0;
            bool level = d13.isHigh();
            for (int i = 0; i < 3000 && changes < 4; i++)
            {
                var info = new OpenBELNONORStepInfoImpl();
                info.ForecastTimeStep = 1e-4;
                uno.step(info.ForecastTimeStep, info);
                uno.sweepPins(info.ForecastTimeStep);
                if (d13.isHigh() != level) { changes++; level = d13.isHigh(); }
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(changes >= 4, "D13 changed " + changes + " times");
        }

        /// <summary>
        /// A net map where each pin of the component is its own net.
        /// </summary>
        static byte[] OwnNets(int component, int pinCount)
        {
            var nets = new MemoryStream();
            for (int pin = 1; pin <= pinCount; pin++)
                nets.Write(new byte[] { 0, 0, 1, 0, 0, (byte)component, 0, 0, (byte)pin, 1, (byte)'N' }, 0, 11);
            return nets.ToArray();
        }

        class Debugger : IDebugger
        {
            public void attach(IDebugee debugee, string debuggerName) { }
            public void notifyHalt(string debuggerName, string debuggeeMessage) { }
        }
    }
}
