/*
 * Tests that build small circuits in an OpenBELNONORModel and check what the parts do. Each test
 * places parts, links pins into named nets with addLinks, then calls wirePins in order. Some tests
 * drive the model by hand: set a net, call initStep then Sweep at a time that advances, and read
 * nets back. Others start the simulation thread and poll with WaitFor until a frame callback or a
 * recorder reaches the expected state, stopping the run in a finally block. The nested Source,
 * Recorder, LiveValue and Analyser stand in for other parts, so single nets can be driven, watched
 * or changed.
 */
using System;
using System.Diagnostics;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.cdk.Animation.Expression;
using com.solvaria.sim;
using com.solvaria.sim.components.Circuit;
using com.solvaria.sim.components.Logic;
using com.solvaria.sim.components.Motors;
using com.solvaria.sim.components.display.lcd;
using com.solvaria.sim.components.timers;
using com.solvaria.sim.components.userio;
using com.solvaria.sim.components.VirtualInstruments;
using System.Collections.Generic;
using Xunit;
using ZalraTro.Platform;

namespace BELNONOR.Tests
{
    // The class runs on its own: the drawing engine fills its shared colour table on first use
    // without a lock, and these parts draw on other sheets while other classes do.
    [Collection("Component")]
    public class ComponentTests
    {
        /// <summary>
        /// DisableParallelization makes xUnit run this collection on its own, never alongside any
        /// other collection. The empty class exists only to carry the definition attribute.
        /// </summary>
        [CollectionDefinition("Component", DisableParallelization = true)]
        public class Serial { }

        // Wires every part into the model the way the breadboard sheet does (component id = index).
        static void Wire(OpenBELNONORModel model, params Placed[] parts)
        {
            // The loop index becomes the component id passed to getComponentPins. The order of the
            // parts argument must therefore match the ids used in addLinks, and it also sets the
            // wiring order.
            var errors = new OpenBELNONORWiringErrors();
            for (int i = 0; i < parts.Length; i++)
                parts[i].Part.wirePins(model.getComponentPins(i, parts[i].Part, parts[i].Part.PinCount), errors);
        }

        /// <summary>
        /// Polls the condition every 10 ms and returns false once more than 10 s have passed
        /// without it holding. The condition usually reads variables that the simulation thread's
        /// frame callback writes.
        /// </summary>
        static bool WaitFor(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > 10000) return false;
                System.Threading.Thread.Sleep(10);
            }
            return true;
        }

        [Fact]
        public void ASwitchThroughAnAndGateLightsTheLedOnlyWhenClosed()
        {
            var sheet = new Sheet();
            // Sinks are wired before the sources, so the sources' first levels reach them.
            var led = new Placed(sheet, new Led1(), 0, 300, 100);
            // Placed takes the sheet, the part, its component id and an x, y position. Any further
            // strings come as name/value property pairs, as in the switch below.
            var and = new Placed(sheet, new AND2(), 1, 200, 100);
            var pulldown = new Placed(sheet, new Pulldown(), 2, 140, 200);
            // The switch starts in its "1. On" setting, so the first wait below expects the lit
            // lamp and the click then opens it.
            var toggle = new Placed(sheet, new ToggleSwitch(), 3, 80, 150, "Switch", "1. On");
            var vdd = new Placed(sheet, new VDD(), 4, 20, 100);

            var board = new Board();
            // Sized for five components, ids 0 to 4, matching the Placed ids above.
            var model = new OpenBELNONORModel(board, 5);
            // VDD feeds the switch and the gate's second input; the switch's other side, held low
            // by the pull-down, is the gate's first input; the gate drives the LED.
            model.addLinks(new[] { 4, 3, 1 }, new[] { 1, 1, 2 }, new[] { "VDD", "VDD", "VDD" });
            // Component 3 pin 2 (the switch's other side), component 2 pin 1 (the pull-down) and
            // component 1 pin 1 (the gate's first input) share the SW net.
            model.addLinks(new[] { 3, 2, 1 }, new[] { 2, 1, 1 }, new[] { "SW", "SW", "SW" });
            // Gate pin 3 drives LED pin 1.
            model.addLinks(new[] { 1, 0 }, new[] { 3, 1 }, new[] { "OUT", "OUT" });
            Wire(model, led, and, pulldown, toggle, vdd);

            // Each frame the model draws, the LED's lamp is read off the sheet (the lit lamp is
            // rgb(255,0,0), the dark one rgb(92,0,0)); a pending click reaches the switch there too.
            int lamp = -1;
            bool click = false;
            // OnFrame runs on the simulation thread. lamp and click are the only state it shares
            // with the test thread.
            board.OnFrame = () =>
            {
                // The 400 by 300 bitmap covers every placement above, the rightmost being the LED
                // at x 300.
                using (var bmp = new System.Drawing.Bitmap(400, 300))
                {
                    using (var gr = System.Drawing.Graphics.FromImage(bmp))
                        sheet.g.draw(new GraphicsWinImpl(gr), true);
                    // Only the red channel is kept: 255 marks the lit lamp and 92 the dark one.
                    lamp = bmp.GetPixel(300, 93).R;
                }
                if (click)
                {
                    // The flag is cleared before the click, so one request gives exactly one
                    // mouseDown and one toggle.
                    click = false;
                    toggle.Part.mouseDown(1, 0, 0);
                }
            };

            model.startSim();
            try
            {
                Assert.True(WaitFor(() => lamp == 255), "closed switch: lamp " + lamp);
                click = true;
                Assert.True(WaitFor(() => lamp == 92), "open switch: lamp " + lamp);
            }
            finally
            {
                // Stopping in finally keeps a failed assertion from leaving the simulation thread
                // running.
                model.stopSim();
            }
        }

        [Fact]
        public void CdkExpressionsEvaluateAndAnUnknownFunctionReadsAsNothing()
        {
            // MUL(2,3) gives 6 and ADD(6,4) gives 10. The argument is the time passed to evaluate.
            Assert.Equal(10.0, new Evaluator(null, "ADD(MUL(2,3),4)").evaluate(0));
            // Before the part is triggered every expression gives 0.
            Assert.Equal(0.0, new Evaluator(null, "ADD(MUL(2,3),4)").evaluate(-1.0));
            // A function the language does not know reads as an unwired pin.
            Assert.Equal(0.0, new Evaluator(null, "FOO(2,3)").evaluate(0));
        }

        // A test's own source on one net, to drive inputs as another part would.
        class Source : OpenBELNONORComponent
        {
            /// <summary>
            /// Exposed so tests can set the level of this source's one net directly, through
            /// BooleanVoltage or Voltage.
            /// </summary>
            public IOpenBELNONORVoltage Pin;
            public override int PinCount => 1;
            public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
            {
                Pin = portInterface.getPin(1);
                // Registers as the net's driver with 0.0, so the net starts low until a test sets
                // it.
                Pin.RegisterAsVoltageSource(this, 0.0);
            }
        }

        [Fact]
        public void ADFlipFlopTakesDOnlyOnTheRisingClockEdge()
        {
            // Ids 0 to 2 are the flip-flop, D and CLK. Id 3 is never wired; it exists only so the
            // Q net can be found with GetNet(3, 1).
            var model = new OpenBELNONORModel(new Board(), 4);
            var ff = new DFlipFlop();
            var d = new Source();
            var clk = new Source();
            // Flip-flop pin 1 is D, pin 2 is CLK and pin 3 is Q. Each is linked to pin 1 of its
            // source or of slot 3.
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "D", "D" });
            model.addLinks(new[] { 0, 2 }, new[] { 2, 1 }, new[] { "CLK", "CLK" });
            model.addLinks(new[] { 0, 3 }, new[] { 3, 1 }, new[] { "Q", "Q" });
            var errors = new OpenBELNONORWiringErrors();
            // The flip-flop is wired before the sources that drive it.
            ff.wirePins(model.getComponentPins(0, ff, ff.PinCount), errors);
            d.wirePins(model.getComponentPins(1, d, 1), errors);
            clk.wirePins(model.getComponentPins(2, clk, 1), errors);
            IOpenBELNONORVoltage qNet = model.GetNet(3, 1);
            var schedule = model.getScheduler;
            double t = 0;
            // Each settle advances time by 1 ms and runs initStep before Sweep, so every change is
            // swept at a later time than the one before.
            Action settle = () => { t += 0.001; schedule.initStep(); schedule.Sweep(t); };

            d.Pin.BooleanVoltage = true;
            settle();
            Assert.False(qNet.BooleanVoltage);   // D alone does nothing
            clk.Pin.BooleanVoltage = true;
            settle();
            Assert.True(qNet.BooleanVoltage);    // rising edge takes D
            // D goes low while CLK is still high. The falling edge that follows must then keep the
            // earlier high on Q rather than take the new low.
            d.Pin.BooleanVoltage = false;
            settle();
            clk.Pin.BooleanVoltage = false;
            settle();
            Assert.True(qNet.BooleanVoltage);    // falling edge keeps it
        }
    
        [Fact]
        public void ASevenSegmentDisplayLightsTheSegmentsDrivenHighWhileItsAnodeIsLow()
        {
            var sheet = new Sheet();
            // Seg7 is id 0. Its pin 1 goes to VDD (id 1) and its pin 9, the anode, to VSS (id 2).
            var seg = new Placed(sheet, new Seg7(), 0, 100, 200);
            var vdd = new Placed(sheet, new VDD(), 1, 20, 250);
            var vss = new Placed(sheet, new VSS(), 2, 300, 50);
            var board = new Board();
            var model = new OpenBELNONORModel(board, 3);
            model.addLinks(new[] { 1, 0 }, new[] { 1, 1 }, new[] { "A", "A" });     // segment a high
            model.addLinks(new[] { 2, 0 }, new[] { 1, 9 }, new[] { "AN", "AN" });   // anode low
            Wire(model, seg, vdd, vss);

            // Segment a's centre and segment d's (left unwired) as the frames are drawn.
            int a = -1, d = -1;
            board.OnFrame = () =>
            {
                // Picture returns a bitmap of the sheet, disposed after each frame's two reads.
                using (var bmp = sheet.Picture())
                {
                    a = bmp.GetPixel(155, 100).R;
                    d = bmp.GetPixel(145, 185).R;
                }
            };
            model.startSim();
            try
            {
                Assert.True(WaitFor(() => a == 255), "segment a: " + a);
                // d comes from the same frame in which a was read as 255, so both describe one
                // drawing.
                Assert.Equal(32, d);
            }
            finally
            {
                model.stopSim();
            }
        }

        [Fact]
        public void AnHD44780TakesAFunctionSetOnTheFallingEnableEdgeAndShowsItsSecondLine()
        {
            var sheet = new Sheet();
            var lcd = new Placed(sheet, new HD44780(), 0, 10, 10);
            var model = new OpenBELNONORModel(new Board(), 12);
            // EN, RS and D0..D7 (pins 1, 2, 4..11) each driven by a source of the test's own.
            var pins = new[] { 1, 2, 4, 5, 6, 7, 8, 9, 10, 11 };
            var src = new Source[pins.Length];
            for (int i = 0; i < pins.Length; i++)
                model.addLinks(new[] { 0, i + 1 }, new[] { pins[i], 1 }, new[] { "N" + i, "N" + i });
            var errors = new OpenBELNONORWiringErrors();
            // The LCD is wired before its sources, like the other sinks in these tests.
            lcd.Part.wirePins(model.getComponentPins(0, lcd.Part, lcd.Part.PinCount), errors);
            for (int i = 0; i < pins.Length; i++)
            {
                src[i] = new Source();
                src[i].wirePins(model.getComponentPins(i + 1, src[i], 1), errors);
            }
            var schedule = model.getScheduler;
            double t = 0;
            Action settle = () => { t += 0.001; schedule.initStep(); schedule.Sweep(t); };
            // A single pixel where the second line sits. It matches the glass colour only once the
            // display runs two lines.
            Func<System.Drawing.Color> secondLine = () => { using (var bmp = sheet.Picture()) return bmp.GetPixel(60, 170); };
            var glass = System.Drawing.Color.FromArgb(108, 140, 43);

            Assert.NotEqual(glass, secondLine());        // one line shown after reset
            // FUNCTION_SET 0x38 (8 bits, two lines) on D0..D7 with RS low, clocked by EN.
            for (int bit = 0; bit < 8; bit++)
                src[2 + bit].Pin.BooleanVoltage = ((0x38 >> bit) & 1) == 1;
            src[0].Pin.BooleanVoltage = true;
            settle();
            Assert.NotEqual(glass, secondLine());        // EN high alone takes nothing
            // The falling EN edge latches the command. Only after it does the second-line pixel
            // change.
            src[0].Pin.BooleanVoltage = false;
            settle();
            Assert.Equal(glass, secondLine());
        }

        // A test's own listener on one net: each sweep's time and level, as an instrument sees them.
        class Recorder : OpenBELNONORComponent
        {
            public IOpenBELNONORVoltage Pin;
            /// <summary>
            /// Entries are (time, level) pairs. The 555 tests read successive entries as successive
            /// output toggles.
            /// </summary>
            public readonly List<KeyValuePair<double, bool>> Levels = new List<KeyValuePair<double, bool>>();
            public override int PinCount => 1;
            public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
            {
                Pin = portInterface.getPin(1);
                Pin.RegisterAsVoltageSink(this);
            }
            public override void sweepPins(double elapsedTime)
            {
                // Locked because sweeps run on the simulation thread while tests read the list
                // from theirs.
                lock (Levels) Levels.Add(new KeyValuePair<double, bool>(elapsedTime, Pin.BooleanVoltage));
            }
        }

        // An astable 555 with R1 = R2 = 10k and the capacitor c, its output on a recorder.
        static OpenBELNONORModel Astable555(IRuntimeProperty c, Recorder scope)
        {
            var sheet = new Sheet();
            // C, R1 and R2 name the sheet's passives, whose values the sheet hands the model.
            var timer = new Placed(sheet, new NE555(), 1, 100, 100, "C", "C1", "R1-ASTABLE", "R1", "R2-ASTABLE", "R2");
            var passives = new Dictionary<string, IRuntimeProperty>
            {
                { "C1", c },
                { "R1", new OpenBELNONORRuntimeProperty("10k") },
                { "R2", new OpenBELNONORRuntimeProperty("10k") },
            };
            // Two components: the recorder is id 0 and the timer id 1. Passives go in the fifth
            // argument.
            var model = new OpenBELNONORModel(new Board(), 2, null, null, passives);
            // The listener comes first, as sinks are wired before the source that drives them.
            model.addLinks(new[] { 1, 0 }, new[] { 3, 1 }, new[] { "OUT", "OUT" });
            var errors = new OpenBELNONORWiringErrors();
            scope.wirePins(model.getComponentPins(0, scope, 1), errors);
            timer.Part.wirePins(model.getComponentPins(1, timer.Part, timer.Part.PinCount), errors);
            return model;
        }

        [Fact]
        public void A555InAstableModeOscillatesWithTheTimesItsResistorsAndCapacitorGive()
        {
            var scope = new Recorder();
            var model = Astable555(new OpenBELNONORRuntimeProperty("10u"), scope);

            model.startSim();
            try
            {
                // Three entries give one full cycle: high, low, high.
                Assert.True(WaitFor(() => { lock (scope.Levels) return scope.Levels.Count >= 3; }));
            }
            finally
            {
                model.stopSim();
            }
            var l = scope.Levels;
            Assert.True(l[0].Value && !l[1].Value && l[2].Value);
            // High lasts ln 2 × 10 µF × 20 kΩ ≈ 0.13863 s. The comparison holds to 4 decimal
            // places.
            Assert.Equal(Math.Log(2) * 10e-6 * (10e3 + 10e3), l[1].Key - l[0].Key, 4);   // high: ln2 C (R1 + R2)
            // Low lasts ln 2 × 10 µF × 10 kΩ ≈ 0.06931 s.
            Assert.Equal(Math.Log(2) * 10e-6 * 10e3, l[2].Key - l[1].Key, 4);            // low: ln2 C R2
        }

        // A passive the user changes while the run goes on (as the sheet's pot tells its listeners).
        class LiveValue : IRuntimeProperty
        {
            readonly List<IRuntimePropertyChangedListener> listeners = new List<IRuntimePropertyChangedListener>();
            public LiveValue(string value) { Value = value; }
            public string Value { get; private set; }
            public void AddListener(IRuntimePropertyChangedListener listener) => listeners.Add(listener);
            public void Set(string value)
            {
                // Value changes before the listeners hear, so any listener that reads Value gets
                // the new setting.
                Value = value;
                foreach (var listener in listeners) listener.RuntimePropertyChanged(this, 0);
            }
        }

        [Fact]
        public void A555TakesANewCapacitorValueWhileItRuns()
        {
            var c = new LiveValue("10u");
            var scope = new Recorder();
            var model = Astable555(c, scope);

            int n;
            model.startSim();
            try
            {
                // Two entries mean the timer is already oscillating before the capacitor changes.
                Assert.True(WaitFor(() => { lock (scope.Levels) return scope.Levels.Count >= 2; }));
                c.Set("20u");
                // n marks the first entry that may come after the change. The toggle at n itself
                // may still end a half period timed with 10 µF.
                lock (scope.Levels) n = scope.Levels.Count;
                // Waiting for n + 3 entries makes sure l[n + 2] exists for the interval checked
                // below.
                Assert.True(WaitFor(() => { lock (scope.Levels) return scope.Levels.Count >= n + 3; }));
            }
            finally
            {
                model.stopSim();
            }
            // The level from toggle n + 1 on, set after the change, lasts as the new 20 µF gives.
            var l = scope.Levels;
            // If l[n + 1] is high, the expected time is ln 2 × 20 µF × 20 kΩ ≈ 0.27726 s. If it is
            // low, it is ln 2 × 20 µF × 10 kΩ ≈ 0.13863 s.
            double expected = Math.Log(2) * 20e-6 * (l[n + 1].Value ? 10e3 + 10e3 : 10e3);
            Assert.Equal(expected, l[n + 2].Key - l[n + 1].Key, 4);
        }

        [Fact]
        public void A555MonostableWithItsOutputUnwiredTakesATriggerAndSteps()
        {
            var sheet = new Sheet();
            // Only R-MONOSTABLE is mapped, to R1, so the part has no astable resistor values.
            var timer = new Placed(sheet, new NE555(), 1, 100, 100, "C", "C1", "R-MONOSTABLE", "R1");
            var passives = new Dictionary<string, IRuntimeProperty>
            {
                { "C1", new OpenBELNONORRuntimeProperty("10u") },
                { "R1", new OpenBELNONORRuntimeProperty("10k") },
            };
            var model = new OpenBELNONORModel(new Board(), 2, null, null, passives);
            // Only TRIG is wired, to a source of the test's own; OUT is left open.
            model.addLinks(new[] { 0, 1 }, new[] { 1, 2 }, new[] { "TRIG", "TRIG" });
            var trig = new Source();
            var errors = new OpenBELNONORWiringErrors();
            trig.wirePins(model.getComponentPins(0, trig, 1), errors);
            timer.Part.wirePins(model.getComponentPins(1, timer.Part, timer.Part.PinCount), errors);
            var schedule = model.getScheduler;
            double t = 0;
            Action settle = () => { t += 0.001; schedule.initStep(); schedule.Sweep(t); };

            // The rise is swept first so the next sweep sees a high-to-low change on TRIG.
            trig.Pin.BooleanVoltage = true;
            settle();
            trig.Pin.BooleanVoltage = false;   // a falling edge triggers
            settle();
            // With no output to drive, the step tells the run loop the part never changes.
            Assert.Throws<com.solvaria.exceptions.OpenBELNONORIllegalStepException>(() => timer.Part.step(0.001, new OpenBELNONORStepInfoImpl()));
        }

        // Wires the 555 as a monostable (10 µF, 10 kΩ): TRIG on a source of the test's own that
        // stays low, OUT on the scope.
        static void Monostable555(Placed timer, Recorder scope)
        {
            // The trigger source is id 0, the scope id 1 and the timer id 2. The model is never
            // started; tests step the timer directly.
            var model = new OpenBELNONORModel(new Board(), 3, null, null, new Dictionary<string, IRuntimeProperty>
            {
                { "C1", new OpenBELNONORRuntimeProperty("10u") },
                { "R1", new OpenBELNONORRuntimeProperty("10k") },
            });
            // Timer pin 2 is TRIG and pin 3 is OUT.
            model.addLinks(new[] { 0, 2 }, new[] { 1, 2 }, new[] { "TRIG", "TRIG" });
            model.addLinks(new[] { 1, 2 }, new[] { 1, 3 }, new[] { "OUT", "OUT" });
            var trig = new Source();
            var errors = new OpenBELNONORWiringErrors();
            // The source is never set, so TRIG stays at its starting 0.0.
            trig.wirePins(model.getComponentPins(0, trig, 1), errors);
            scope.wirePins(model.getComponentPins(1, scope, 1), errors);
            timer.Part.wirePins(model.getComponentPins(2, timer.Part, timer.Part.PinCount), errors);
        }

        [Fact]
        public void A555MonostableKeepsItsOutputLowUntilItIsTriggered()
        {
            // Id 2 matches the slot Monostable555 wires the timer into.
            var timer = new Placed(new Sheet(), new NE555(), 2, 100, 100, "C", "C1", "R-MONOSTABLE", "R1");
            var scope = new Recorder();
            Monostable555(timer, scope);

            // TRIG never falls, so the first step gives no pulse.
            timer.Part.step(0.001, new OpenBELNONORStepInfoImpl());
            // scope.Pin is the OUT net, read straight after one direct step of the timer.
            Assert.False(scope.Pin.BooleanVoltage);
        }

        [Fact]
        public void A555RewiredFromMonostableToAstableOscillatesAtOnce()
        {
            var sheet = new Sheet();
            // One NE555 instance carries the monostable resistor R1 and the astable pair RA and
            // RB. The two models below fill different subsets of these names.
            var timer = new Placed(sheet, new NE555(), 1, 100, 100, "C", "C1", "R-MONOSTABLE", "R1", "R1-ASTABLE", "RA", "R2-ASTABLE", "RB");
            var info = new OpenBELNONORStepInfoImpl();
            // First run: R1 has a value, so the part is a monostable, left waiting for a trigger.
            Monostable555(timer, new Recorder());
            // Three half-second steps with TRIG never falling leave the part waiting in its
            // monostable state.
            for (int i = 0; i < 3; i++) timer.Part.step(0.5, info);

            // Second run: only R1 and R2 of the astable have values, so it oscillates from the start.
            var astable = new OpenBELNONORModel(new Board(), 2, null, null, new Dictionary<string, IRuntimeProperty>
            {
                { "C1", new OpenBELNONORRuntimeProperty("10u") },
                { "RA", new OpenBELNONORRuntimeProperty("10k") },
                { "RB", new OpenBELNONORRuntimeProperty("10k") },
            });
            astable.addLinks(new[] { 0, 1 }, new[] { 1, 3 }, new[] { "OUT", "OUT" });
            var scope = new Recorder();
            var errors = new OpenBELNONORWiringErrors();
            scope.wirePins(astable.getComponentPins(0, scope, 1), errors);
            // The same part instance is wired again into the new model, replacing its first
            // wiring.
            timer.Part.wirePins(astable.getComponentPins(1, timer.Part, timer.Part.PinCount), errors);
            // A single 1 ms step is enough to drive OUT high.
            timer.Part.step(0.001, info);
            Assert.True(scope.Pin.BooleanVoltage);
        }

        [Fact]
        public void APwmToAnalogConverterKeepsItsOutputAtZeroBeforeAFullPeriod()
        {
            // The converter is id 0, the input source id 1 and the scope id 2. Converter pin 1 is
            // IN and pin 2 is OUT.
            var model = new OpenBELNONORModel(new Board(), 3);
            var converter = new com.solvaria.sim.components.D2A.PWM2Analog();
            var input = new Source();
            var scope = new Recorder();
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "IN", "IN" });
            model.addLinks(new[] { 0, 2 }, new[] { 2, 1 }, new[] { "OUT", "OUT" });
            var errors = new OpenBELNONORWiringErrors();
            // The scope is wired first, as a sink before the parts that drive its net.
            scope.wirePins(model.getComponentPins(2, scope, 1), errors);
            converter.wirePins(model.getComponentPins(0, converter, converter.PinCount), errors);
            input.wirePins(model.getComponentPins(1, input, 1), errors);
            var schedule = model.getScheduler;

            // The input is high from the start: no edge yet, so no period is known.
            input.Pin.BooleanVoltage = true;
            schedule.initStep();
            schedule.Sweep(0.001);
            // The exact 0.0 is the level of a converter that has not yet measured a period.
            Assert.Equal(0.0, scope.Pin.Voltage);
        }

        [Fact]
        public void AQuadratureEncoderAtFullSpeedGivesMaxPulsesASecond()
        {
            // Speed 0.9 (with the encoder's 0.1 offset, 1) and Max 100: 100 pulses a second on Q1.
            var props = new OpenNorroTo();
            string[] settings = { "PinQ1", "1", "PinQ2", "2", "Max", "100", "Speed", "0.9", "Direction", "1" };
            // Settings are read two at a time: each property is created by name, given its value
            // and then added.
            for (int i = 0; i < settings.Length; i += 2)
            {
                IopenBELNONORProperty p = props.createProperty(settings[i]);
                p.Value = settings[i + 1];
                props.Add(p);
            }
            var part = new com.solvaria.openBELNONOR.cdk.BreadboardComponent("Encoder", null);
            var encoder = new com.solvaria.openBELNONOR.cdk.FunctionGenerators.QuadratureEncoder(part, props);
            var model = new OpenBELNONORModel(new Board(), 3);
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "Q1", "Q1" });
            model.addLinks(new[] { 0, 2 }, new[] { 2, 1 }, new[] { "Q2", "Q2" });
            // Only the two output pins are taken. Q1 joins id 1 and Q2 joins id 2, so both nets
            // can be read through GetNet.
            encoder.wirePins(model.getComponentPins(0, part, 2), new OpenBELNONORWiringErrors(), part, null, props);
            IOpenBELNONORVoltage q1 = model.GetNet(1, 1);
            // An initial sweep at time 0, before any step.
            encoder.sweepPins(0);

            // Stepped as the model steps the part, each step as long as the encoder asks.
            var rises = new List<double>();
            double t = 0, next = 0;
            bool was = false;
            // step returns the length of the next step. The loop adds the previous length to t
            // before stepping, so t is the time of the current step; the first step is made with
            // 0.
            while (rises.Count < 3)
            {
                t += next;
                next = encoder.step(next, null);
                // A rise is a high level read after a low one on the previous step.
                if (q1.BooleanVoltage && !was) rises.Add(t);
                was = q1.BooleanVoltage;
            }
            // Only the gap between the second and third rise is checked, 1 / 100 = 0.01 s to 6
            // places, so the first rise's timing does not count.
            Assert.Equal(0.01, rises[2] - rises[1], 6);
        }

        [Fact]
        public void AStepperTurnsOneStepPerCoilPhaseAndReportsItsPosition()
        {
            var sheet = new Sheet();
            var stepper = new Placed(sheet, new Stepper(), 0, 150, 100, "Stepper Type", "BiPolar");
            // The stepper is id 0 and the coil sources ids 1 to 4. Ids 5 and 6 are slots used only
            // to read the position nets.
            var model = new OpenBELNONORModel(new Board(), 7);
            var coil = new Source[4];
            for (int i = 0; i < 4; i++)
                model.addLinks(new[] { 0, i + 1 }, new[] { i + 1, 1 }, new[] { "C" + i, "C" + i });
            // Stepper pins 1 to 4 are the coils and pins 11 and 12 carry the position bits.
            model.addLinks(new[] { 0, 5 }, new[] { 11, 1 }, new[] { "P1", "P1" });   // position bit 1
            model.addLinks(new[] { 0, 6 }, new[] { 12, 1 }, new[] { "P0", "P0" });   // position bit 0
            var errors = new OpenBELNONORWiringErrors();
            stepper.Part.wirePins(model.getComponentPins(0, stepper.Part, stepper.Part.PinCount), errors);
            for (int i = 0; i < 4; i++)
            {
                coil[i] = new Source();
                coil[i].wirePins(model.getComponentPins(i + 1, coil[i], 1), errors);
            }
            IOpenBELNONORVoltage bit1 = model.GetNet(5, 1), bit0 = model.GetNet(6, 1);
            var schedule = model.getScheduler;
            double t = 0;
            Action<int> phase = p =>
            {
                // Bit i of p drives coil i. 0x5 energises coils 0 and 2, 0x9 coils 0 and 3, and
                // 0xa coils 1 and 3.
                for (int i = 0; i < 4; i++) coil[i].Pin.BooleanVoltage = ((p >> i) & 1) == 1;
                t += 0.001; schedule.initStep(); schedule.Sweep(t);
            };

            phase(0x5);
            phase(0x9);
            Assert.True(bit0.BooleanVoltage && !bit1.BooleanVoltage);    // 1
            phase(0xa);
            Assert.True(!bit0.BooleanVoltage && bit1.BooleanVoltage);    // 2
            // Going back from 0xa to 0x9 turns one step the other way, so the reported position
            // falls from 2 to 1.
            phase(0x9);
            Assert.True(bit0.BooleanVoltage && !bit1.BooleanVoltage);    // back to 1
        }

        [Fact]
        public void APanelMeterNeedleFollowsAnAnalogVoltage()
        {
            var sheet = new Sheet();
            var meter = new Placed(sheet, new PanelMeter(), 0, 200, 150);
            var board = new Board();
            var model = new OpenBELNONORModel(board, 2);
            var input = new Source();
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "IN", "IN" });
            var errors = new OpenBELNONORWiringErrors();
            // Only the meter's first pin, its input, is taken.
            meter.Part.wirePins(model.getComponentPins(0, meter.Part, 1), errors);
            input.wirePins(model.getComponentPins(1, input, 1), errors);

            // Half scale stands the needle straight up from the pivot.
            System.Drawing.Color up = System.Drawing.Color.Empty;
            bool set = false;
            board.OnFrame = () =>
            {
                // The first frame sets 0.5 V and returns. Only later frames, drawn after that
                // change, sample the pixel above the pivot.
                if (!set) { set = true; input.Pin.Voltage = 0.5; return; }
                using (var bmp = sheet.Picture()) up = bmp.GetPixel(200, 130);
            };
            model.startSim();
            try
            {
                // The needle's colour at that pixel shows the needle standing upright.
                Assert.True(WaitFor(() => up == System.Drawing.Color.FromArgb(239, 98, 68)), "needle: " + up);
            }
            finally
            {
                model.stopSim();
            }
        }

        // The analyser as a probe serves it: sweeps hand on to it, and it samples the probe.
        class Analyser : TriggerListener
        {
            public LogicAnalyserProbe Probe;
            public bool Shown;
            /// <summary>
            /// Each sweep time handed to the listener is passed on as a sample request to the
            /// probe.
            /// </summary>
            public void SweepProbes(double t) => Probe.Sample(t);
            /// <summary>
            /// The test waits on Shown to learn that the capture has ended.
            /// </summary>
            public void Display() => Shown = true;
        }

        [Fact]
        public void ALogicAnalyserProbeSamplesEachChangeOfItsNetUntilTheCaptureEnds()
        {
            var sheet = new Sheet();
            var probe = (LogicAnalyserProbe)new Placed(sheet, new LogicAnalyserProbe(), 0, 100, 100).Part;
            var analyser = new Analyser { Probe = probe };
            probe.Instrument = analyser;
            var board = new Board();
            var model = new OpenBELNONORModel(board, 2);
            var signal = new Source();
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "S", "S" });
            var errors = new OpenBELNONORWiringErrors();
            probe.wirePins(model.getComponentPins(0, probe, 1), errors);
            signal.wirePins(model.getComponentPins(1, signal, 1), errors);

            int frames = 0;
            board.OnFrame = () =>
            {
                frames++;
                // Sampling starts on the first frame, with 0.2 as the capture setting.
                if (frames == 1) probe.StartSampling(0.2);
                if (frames == 2) signal.Pin.BooleanVoltage = true;
                if (frames == 3) signal.Pin.BooleanVoltage = true;   // no change, no sample
                if (frames == 4) signal.Pin.BooleanVoltage = false;
            };
            model.startSim();
            try
            {
                Assert.True(WaitFor(() => analyser.Shown));
            }
            finally
            {
                model.stopSim();
            }
            // The expected samples are the starting low, the rise set on frame 2 and the fall on
            // frame 4. Frame 3 repeats the high and adds no entry.
            Assert.Equal(new[] { 0.0, 1.0, 0.0 }, probe.samples.ConvertAll(s => s.voltage));
        }

        [Fact]
        public void APullUpResistorOfOneAndAHalfOhmsWiresAndPullsItsNetHigh()
        {
            var sheet = new Sheet();
            // Function and Resistance set the part to a pull-up of 1.5 Ω.
            var pullup = new Placed(sheet, new com.solvaria.sim.components.Breadboard.Resistor1(), 0, 100, 100,
                "Function", "pullup", "Resistance", "1.5");
            // The resistor is id 0 and id 1 is a slot whose pin 1 shares the resistor's net.
            var model = new OpenBELNONORModel(new Board(), 2);
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "N", "N" });
            Wire(model, pullup);
            var schedule = model.getScheduler;
            schedule.initStep(); schedule.Sweep(0.001);
            Assert.True(model.GetNet(1, 1).BooleanVoltage);
        }

        [Fact]
        public void AnAdcAtFullScaleGivesTheHighestCode()
        {
            var sheet = new Sheet();
            // ADC pins 1 to 8 are D1 to D8 and pin 9 is the analog input.
            var adc = new Placed(sheet, new com.solvaria.sim.components.D2A.ADC(), 0, 100, 100);   // 8 bits
            var model = new OpenBELNONORModel(new Board(), 10);
            for (int n = 1; n <= 8; n++)
                model.addLinks(new[] { 0, n + 1 }, new[] { n, 1 }, new[] { "D" + n, "D" + n });
            model.addLinks(new[] { 0, 1 }, new[] { 9, 1 }, new[] { "A", "A" });
            var input = new Source();
            var errors = new OpenBELNONORWiringErrors();
            adc.Part.wirePins(model.getComponentPins(0, adc.Part, adc.Part.PinCount), errors);
            input.wirePins(model.getComponentPins(1, input, 1), errors);
            var schedule = model.getScheduler;

            // 1.0 V is full scale here, so all eight bits must read high; that is code 255.
            input.Pin.Voltage = 1.0;
            schedule.initStep(); schedule.Sweep(0.001);
            for (int n = 1; n <= 8; n++)
                Assert.True(model.GetNet(n + 1, 1).BooleanVoltage, "D" + n);
        }

        [Fact]
        public void A555TimerAtDutyZeroStaysLow()
        {
            var sheet = new Sheet();
            // A 1 ms period at duty 0 means the output has no high time at all.
            var timer = new Placed(sheet, new Timer555(), 1, 100, 100, "Period", "1", "Unit", "ms", "Duty", "0");
            var model = new OpenBELNONORModel(new Board(), 2);
            var scope = new Recorder();
            model.addLinks(new[] { 1, 0 }, new[] { 1, 1 }, new[] { "OUT", "OUT" });
            var errors = new OpenBELNONORWiringErrors();
            scope.wirePins(model.getComponentPins(0, scope, 1), errors);
            timer.Part.wirePins(model.getComponentPins(1, timer.Part, timer.Part.PinCount), errors);

            model.startSim();
            try
            {
                // Over 0.01 s of simulated time is more than ten 1 ms periods.
                Assert.True(WaitFor(() => model.ElapsedTime > 0.01));   // ten periods
            }
            finally
            {
                model.stopSim();
            }
            lock (scope.Levels)
                Assert.DoesNotContain(scope.Levels, l => l.Value);
        }

        [Fact]
        public void ADipSwitchSavedAtStopReopensWithTheSameSwitchesOn()
        {
            var dip = new Placed(new Sheet(), new Dip8(), 0, 100, 150);
            // The click comes before any wiring. Only the part's own state changes.
            dip.Part.mouseDown(1, 12, 30);   // a click on the first switch, measured as the sheet does from the drawing's left edge
            dip.Part.halt();                 // Stop keeps the switches in the DIP property
            // The saved setting is carried over as it stands, without being read.
            string saved = dip.Properties.getNamedProperty("DIP").Value;

            // The sheet reopened: the part is made again with the saved setting.
            var again = new Placed(new Sheet(), new Dip8(), 0, 100, 150, "DIP", saved);
            // The switch block is id 0. Slots 1 and 2 share its pin 1 (S1) and pin 8 (S8).
            var model = new OpenBELNONORModel(new Board(), 3);
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "S1", "S1" });
            model.addLinks(new[] { 0, 2 }, new[] { 8, 1 }, new[] { "S8", "S8" });
            Wire(model, again);
            var schedule = model.getScheduler;
            schedule.initStep(); schedule.Sweep(0.001);
            Assert.True(model.GetNet(1, 1).BooleanVoltage);
            Assert.False(model.GetNet(2, 1).BooleanVoltage);
        }

        [Fact]
        public void AMomentaryButtonWithOneLegUnwiredStops()
        {
            var button = new Placed(new Sheet(), new org.openBELNONOR.sim.components.userio.Momentary(), 0, 100, 100);
            var model = new OpenBELNONORModel(new Board(), 2);
            // Only pin 1 is linked; the button's other leg stays open.
            model.addLinks(new[] { 0, 1 }, new[] { 1, 1 }, new[] { "A", "A" });
            Wire(model, button);
            // There is no assertion: the test fails only if halt throws on the half-wired button.
            button.Part.halt();   // Stop halts every part on the sheet
        }
}
}
