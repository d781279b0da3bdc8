using System;
using System.Linq;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using com.solvaria.openBELNONOR.common;
using com.solvaria.openBELNONOR.xml;
using com.solvaria.sim;
using Xunit;

namespace BELNONOR.Tests
{
    public class ChipTests
    {
        // The breadboard around one chip (component 1): component 0 is this bench, whose pin k is
        // linked to the chip's pin k. The chip is wired as the runtime wires it (getComponentPins,
        // wirePins); the bench drives the input nets, and each Settle is one sweep of the run loop.
        class Bench : OpenBELNONORComponent
        {
            readonly OpenBELNONORModel model = new OpenBELNONORModel(null, 2);
            readonly IopenBELNONORPortInterface pins;
            double time = 1;
            public readonly OpenBELNONORWiringErrors Errors = new OpenBELNONORWiringErrors();

            public Bench(OpenBELNONORComponent chip, int[] inputs, int[] outputs, params int[] chipLinks)
            {
                foreach (int p in inputs.Concat(outputs))
                    model.addLink(1, p, 0, p);
                // Pairs of the chip's own pins joined on the board.
                for (int i = 0; i < chipLinks.Length; i += 2)
                    model.addLink(1, chipLinks[i], 1, chipLinks[i + 1]);
                ComponentId = 0;
                chip.ComponentId = 1;
                pins = model.getComponentPins(0, this, chip.PinCount);
                chip.wirePins(model.getComponentPins(1, chip, chip.PinCount), Errors);
                foreach (int p in inputs)
                    pins.getPin(p).RegisterAsVoltageSource(this, 0);
                Settle();
            }

            public void Settle()
            {
                time += 1;
                model.getScheduler.initStep();
                model.getScheduler.Sweep(time);
            }

            public void Set(int pin, bool high)
            {
                pins.getPin(pin).BooleanVoltage = high;
            }

            public bool Get(int pin)
            {
                return pins.getPin(pin).BooleanVoltage;
            }

            public void Pulse(int pin)
            {
                Set(pin, true);
                Settle();
                Set(pin, false);
                Settle();
            }

            // The bench's own node on a net, as a bus master (Wire) writes packets onto it.
            public IOpenBELNONORVoltage Pin(int pin)
            {
                return pins.getPin(pin);
            }
        }

        [Fact]
        public void Cmos4011GivesTheNandTruthTableOnEachGate()
        {
            // Gate inputs (1,2) (5,6) (8,9) (12,13), outputs 3, 4, 10, 11; each gate gets one row.
            var bench = new Bench(new CMOS4000.CMOS4011(null), new[] { 1, 2, 5, 6, 8, 9, 12, 13 }, new[] { 3, 4, 10, 11 });
            bench.Set(5, true);
            bench.Set(9, true);
            bench.Set(12, true);
            bench.Set(13, true);
            bench.Settle();

            Assert.True(bench.Get(3));    // 0 0
            Assert.True(bench.Get(4));    // 1 0
            Assert.True(bench.Get(10));   // 0 1
            Assert.False(bench.Get(11));  // 1 1
        }

        [Fact]
        public void Cmos4013LatchesDOnTheRisingClockEdgeOnly()
        {
            // Q1=1, /Q1=2, CP1=3, CD1=4, D1=5, SD1=6.
            var bench = new Bench(new CMOS4000.CMOS4013(null), new[] { 3, 4, 5, 6 }, new[] { 1, 2 });
            bench.Set(5, true);
            bench.Settle();
            Assert.False(bench.Get(1));

            bench.Set(3, true);
            bench.Settle();
            Assert.True(bench.Get(1));
            Assert.False(bench.Get(2));

            // D falls with the clock high, then the clock falls: no rising edge, Q holds.
            bench.Set(5, false);
            bench.Settle();
            bench.Set(3, false);
            bench.Settle();
            Assert.True(bench.Get(1));

            bench.Pulse(3);
            Assert.False(bench.Get(1));
            Assert.True(bench.Get(2));

            // Set wins over the clock.
            bench.Set(6, true);
            bench.Settle();
            Assert.True(bench.Get(1));
        }

        [Fact]
        public void Ttl7490WiredAsADecadeCounterCountsInBcdAndWraps()
        {
            // INA=14 clocks the divide-by-2 stage QA=12, which is joined to INB=1 on the board;
            // resets R01=2, R02=3, R91=6, R92=7 are held low. QB=9, QC=8, QD=11.
            var bench = new Bench(new TTL74XX.TTL7490(), new[] { 14, 2, 3, 6, 7 }, new[] { 12, 9, 8, 11 }, 12, 1);
            Func<int> count = () => (bench.Get(11) ? 8 : 0) | (bench.Get(8) ? 4 : 0) | (bench.Get(9) ? 2 : 0) | (bench.Get(12) ? 1 : 0);

            for (int n = 1; n <= 10; n++)
            {
                bench.Pulse(14);
                Assert.Equal(n % 10, count());
            }

            bench.Pulse(14);
            bench.Pulse(14);
            Assert.Equal(2, count());
            bench.Set(2, true);
            bench.Set(3, true);
            bench.Settle();
            Assert.Equal(0, count());

            // Both resets: set-to-9 wins over reset to zero.
            bench.Set(6, true);
            bench.Set(7, true);
            bench.Settle();
            Assert.Equal(9, count());
        }

        [Fact]
        public void Ttl7490CountsAnEdgeOnceWhenItsFirstStepSweepsItToo()
        {
            // Wired as above. The run loop steps the chip before it sweeps the nets; the chip's
            // first sweep comes from that step, here just as INA falls for the second count.
            var chip = new TTL74XX.TTL7490();
            var bench = new Bench(chip, new[] { 14, 2, 3, 6, 7 }, new[] { 12, 9, 8, 11 }, 12, 1);
            bench.Pulse(14);
            bench.Set(14, true);
            bench.Settle();
            bench.Set(14, false);
            // The bench swept at 2, 3, 4 and 5 and sweeps next at 6, the run's time after this step.
            Assert.Throws<com.solvaria.exceptions.OpenBELNONORIllegalStepException>(() => chip.step(6, new OpenBELNONORStepInfoImpl()));
            bench.Settle();

            Assert.False(bench.Get(12));
            Assert.True(bench.Get(9));
        }

        [Fact]
        public void Cmos4070IsAnExclusiveOrOnEachGate()
        {
            var bench = new Bench(new CMOS4000.CMOS4070(null), new[] { 1, 2, 5, 6, 8, 9, 12, 13 }, new[] { 3, 4, 10, 11 });
            bench.Set(5, true);
            bench.Set(9, true);
            bench.Set(12, true);
            bench.Set(13, true);
            bench.Settle();

            Assert.False(bench.Get(3));   // 0 0
            Assert.True(bench.Get(4));    // 1 0
            Assert.True(bench.Get(10));   // 0 1
            Assert.False(bench.Get(11));  // 1 1
        }

        [Fact]
        public void APartlyWiredGateIsACriticalErrorAndTheWholeGatesStillWork()
        {
            // 4000: NOR gate 1 is pins 3,4,5 -> 6; only 3 and 4 are wired. NOR gate 2 is 11,12,13 -> 10.
            var bench = new Bench(new CMOS4000.CMOS4000(null), new[] { 3, 4, 11, 12, 13 }, new[] { 10 });

            Assert.Contains("NOR Gate 1 is only partially wired", bench.Errors.CriticalErrors);
            Assert.DoesNotContain("Gate 2", bench.Errors.CriticalErrors);
            Assert.True(bench.Get(10));
            bench.Set(12, true);
            bench.Settle();
            Assert.False(bench.Get(10));
        }

        [Fact]
        public void Cmos4029CountsInDecadeOrBinaryWithActiveLowCarryOut()
        {
            // PE=1, CI=5, B/D=9, U/D=10, CLK=15; Q1=6, Q2=11, Q3=14, Q4=2, CO=7. Presets tied low.
            var bench = new Bench(new CMOS4000.CMOS4029(null), new[] { 1, 3, 4, 5, 9, 10, 12, 13, 15 }, new[] { 6, 11, 14, 2, 7 });
            Func<int> count = () => (bench.Get(2) ? 8 : 0) | (bench.Get(14) ? 4 : 0) | (bench.Get(11) ? 2 : 0) | (bench.Get(6) ? 1 : 0);
            bench.Set(10, true);   // up
            bench.Settle();

            for (int n = 1; n <= 9; n++)
                bench.Pulse(15);
            Assert.Equal(9, count());
            Assert.False(bench.Get(7));
            bench.Pulse(15);
            Assert.Equal(0, count());
            Assert.True(bench.Get(7));

            // Binary mode runs on past 9; carry in high stops the count.
            bench.Set(9, true);
            for (int n = 1; n <= 12; n++)
                bench.Pulse(15);
            Assert.Equal(12, count());
            bench.Set(5, true);
            bench.Pulse(15);
            Assert.Equal(12, count());
        }

        [Fact]
        public void Cmos4018LoadsTheFifthStageOntoO4()
        {
            // D=1, P0=2, P1=3, P2=7, P3=9, PL=10, P4=12, CP=14, MR=15; O0=5, O1=4, O2=6, O3=11, O4=13.
            var bench = new Bench(new CMOS4000.CMOS4018(null), new[] { 1, 2, 3, 7, 9, 10, 12, 14, 15 }, new[] { 5, 4, 6, 11, 13 });
            bench.Set(12, true);
            bench.Set(10, true);
            bench.Settle();

            Assert.True(bench.Get(13));
            Assert.False(bench.Get(5));
        }

        [Fact]
        public void Cmos40195LoadsAndShiftsWhileResetIsHighAndClearsWhenItIsLow()
        {
            // MR=1, J=2, K=3, P0..P3=4..7, PE=9, CP=10; O0=15, O1=14, O2=13, O3=12.
            var bench = new Bench(new CMOS4000.CMOS40195(null), new[] { 1, 2, 3, 4, 5, 6, 7, 9, 10 }, new[] { 15, 14, 13, 12 });
            Func<int> value = () => (bench.Get(12) ? 8 : 0) | (bench.Get(13) ? 4 : 0) | (bench.Get(14) ? 2 : 0) | (bench.Get(15) ? 1 : 0);
            bench.Set(1, true);
            bench.Set(4, true);
            bench.Set(6, true);
            bench.Set(9, true);
            bench.Pulse(10);
            Assert.Equal(5, value());

            // J=K=1 shifts a 1 in.
            bench.Set(9, false);
            bench.Set(2, true);
            bench.Set(3, true);
            bench.Pulse(10);
            Assert.Equal(11, value());

            bench.Set(1, false);
            bench.Settle();
            Assert.Equal(0, value());
        }

        [Fact]
        public void AnUnwiredClearOrOutputLeavesTheOtherFlipFlopsAndGatesWorking()
        {
            // 4027: half 1 lacks CD1=12 and O1N=14; half 2 is SD2=7, J2=6, CP2=3, K2=5, CD2=4 -> O2=1, O2N=2.
            var flipFlops = new Bench(new CMOS4000.CMOS4027(null), new[] { 9, 10, 11, 13, 7, 6, 3, 5, 4 }, new[] { 15, 1, 2 });
            flipFlops.Set(6, true);
            flipFlops.Pulse(3);
            Assert.True(flipFlops.Get(1));

            // 4071: gate 1 (1,2 -> 3) has no output wired; gate 2 is 5,6 -> 4.
            var gates = new Bench(new CMOS4000.CMOS4071(null), new[] { 1, 2, 5, 6 }, new[] { 4 });
            gates.Set(5, true);
            gates.Settle();
            Assert.True(gates.Get(4));
        }

        [Fact]
        public void Cmos4511WithAnUnwiredSegmentStillDecodesOntoTheOthers()
        {
            // LT=3, BI=4, LE=5, A=7, B=1, C=2, D=6; segments a..f = 13, 12, 11, 10, 9, 15; g=14 is not wired.
            var bench = new Bench(new CMOS4000.CMOS4511(null), new[] { 3, 4, 5, 7, 1, 2, 6 }, new[] { 13, 12, 11, 10, 9, 15 });
            bench.Set(3, true);
            bench.Set(4, true);
            bench.Set(7, true);
            bench.Set(2, true);
            bench.Settle();

            // 5 lights a, c, d, f (and g).
            Assert.Equal(new[] { true, false, true, true, false, true }, new[] { 13, 12, 11, 10, 9, 15 }.Select(bench.Get));
        }

        [Fact]
        public void Cmos4539HalfAWorksWithOnlyItsOwnEnableWired()
        {
            // Half A: EA=1, S0=14, S1=2, I0A..I3A = 6, 5, 4, 3 -> OA=7; EB=15 and half B are not wired.
            var bench = new Bench(new CMOS4000.CMOS4539(null), new[] { 1, 14, 2, 6, 5, 4, 3 }, new[] { 7 });
            bench.Set(5, true);
            bench.Set(14, true);
            bench.Settle();
            Assert.True(bench.Get(7));

            bench.Set(1, true);
            bench.Settle();
            Assert.False(bench.Get(7));
        }

        [Fact]
        public void Cmos4094OutputEnableFloatsAndRestoresTheLatchedOutputs()
        {
            // STR=1, D=2, CP=3, OE=15; Q1=4, Q2=5.
            var bench = new Bench(new CMOS4000.CMOS4094(null), new[] { 1, 2, 3, 15 }, new[] { 4, 5 });
            bench.Set(15, true);
            bench.Set(1, true);
            bench.Set(2, true);
            bench.Pulse(3);
            Assert.True(bench.Get(4));

            // Strobe drops with 1 latched; OE low floats the outputs while a 0 is shifted in.
            bench.Set(1, false);
            bench.Set(2, false);
            bench.Settle();
            bench.Set(15, false);
            bench.Settle();
            Assert.False(bench.Get(4));
            bench.Pulse(3);

            bench.Set(15, true);
            bench.Settle();
            Assert.True(bench.Get(4));
            Assert.False(bench.Get(5));
        }

        [Fact]
        public void Ttl74595SerialOutFollowsTheLastStageOnEveryShiftAndReset()
        {
            // MR=10, SH_CP=11, ST_CP=12, OE=13, DS=14; Q7R=9.
            var bench = new Bench(new TTL74XX.TTL74595(), new[] { 10, 11, 12, 13, 14 }, new[] { 9 });
            bench.Set(10, true);
            bench.Set(14, true);
            bench.Pulse(11);
            bench.Set(14, false);
            for (int n = 2; n <= 7; n++)
                bench.Pulse(11);
            Assert.False(bench.Get(9));
            bench.Pulse(11);
            Assert.True(bench.Get(9));

            bench.Set(10, false);
            bench.Settle();
            Assert.False(bench.Get(9));
        }

        [Fact]
        public void EveryChipFindsItsPinDefinitionWithItsOwnPinCount()
        {
            IPlatformToolkit toolkit = new Toolkit();
            var chips = typeof(PinDef).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && (t.IsSubclassOf(typeof(CMOS4000.CMOS4K)) || t.IsSubclassOf(typeof(TTL74XX.TTL74XX))))
                .ToList();
            Assert.True(chips.Count > 80);

            foreach (Type t in chips)
            {
                OpenBELNONORComponent chip;
                string library, name;
                if (t.IsSubclassOf(typeof(CMOS4000.CMOS4K)))
                {
                    var cmos = (CMOS4000.CMOS4K)Activator.CreateInstance(t, new object[] { null });
                    chip = cmos;
                    library = "CMOS4000";
                    name = cmos.ClassName;
                }
                else
                {
                    chip = (OpenBELNONORComponent)Activator.CreateInstance(t);
                    library = "74XX";
                    name = t.Name.Substring(3);
                }

                ComponentDef def = PinDef.Component(toolkit, library, name);
                Assert.True(def.PinCount == chip.PinCount, t.Name);
                Assert.True(def.PinOut.Split(',').Length == chip.PinCount, t.Name);
            }
        }

        // A DS1307 (SDA=5, SCL=6) on the bench, which is the I2C master as Wire is: a write sends
        // the register pointer and the data, a read asks for a count from the pointer.
        static Bench Ds1307()
        {
            return new Bench(new com.solvaria.sim.components.rtc.DS1307(), new int[0], new[] { 5, 6 });
        }

        static void I2cWrite(Bench bench, params byte[] data)
        {
            bench.Pin(5).write("I2C_MASTER_WRITE", 0x68, data, 0, data.Length);
            bench.Settle();
        }

        static byte[] I2cRead(Bench bench, byte pointer, int count)
        {
            I2cWrite(bench, pointer);
            bench.Pin(5).write("I2C_MASTER_READ", 0x68, new byte[] { 0, (byte)count }, 0, 2);
            bench.Settle();
            Assert.Equal("I2C_SLAVE_WRITE", bench.Pin(5).getProtocol());
            return bench.Pin(5).getData();
        }

        [Fact]
        public void Ds1307HaltedByTheClockHaltBitReadsBackTheTimeItWasSetTo()
        {
            var bench = Ds1307();
            // 10:45:45 with CH (bit 7 of the seconds), 24-hour mode, day 3, 15 June 2024.
            byte[] time = { 0xC5, 0x45, 0x10, 0x03, 0x15, 0x06, 0x24 };
            I2cWrite(bench, new byte[] { 0x00 }.Concat(time).ToArray());

            Assert.Equal(time, I2cRead(bench, 0, 7));
        }

        [Fact]
        public void Ds1307KeepsTwelveOClockInTwelveHourMode()
        {
            var bench = Ds1307();
            // 12:30 PM: hour 12 with the 12-hour bit (0x40) and the PM bit (0x20).
            I2cWrite(bench, 0x00, 0x00, 0x30, 0x72, 0x03, 0x15, 0x06, 0x24);
            Assert.Equal(0x72, I2cRead(bench, 2, 1)[0]);

            // 12:30 AM is half past midnight, not noon.
            I2cWrite(bench, 0x00, 0x00, 0x30, 0x52, 0x03, 0x15, 0x06, 0x24);
            Assert.Equal(0x52, I2cRead(bench, 2, 1)[0]);
        }

        [Fact]
        public void Ds1307RamWrittenBeforeTheTimeLeavesTheClockRunning()
        {
            var bench = Ds1307();
            I2cWrite(bench, 0x08, 0x55);

            byte[] read = I2cRead(bench, 0, 9);
            int year = DateTime.Now.Year % 100;
            Assert.Equal((year / 10) << 4 | year % 10, read[6]);
            Assert.Equal(0x55, read[8]);
        }

        // A port command of the uVM board (a sketch's PortIO call) waits on its own thread for the
        // board's step, which the run loop makes a millisecond at a time.
        static void OnBoard(com.solvaria.sim.components.uVM.uVM board, System.Action command)
        {
            var sketch = new System.Threading.Thread(() => command()) { IsBackground = true };
            sketch.Start();
            for (int ms = 0; ms < 2000 && sketch.IsAlive; ms++)
            {
                board.step(0.001, new OpenBELNONORStepInfoImpl());
                System.Threading.Thread.Sleep(1);
            }
            Assert.False(sketch.IsAlive);
        }

        [Fact]
        public void AnUnoBoardsPortSetsSeveralPinsAtOnceAndReadsItsWholePort()
        {
            // The Uno's port spans all 80 Arduino pins; D12 and D13 are header pins 13 and 14.
            var board = new com.solvaria.sim.components.uVM.containers.ArduinoStandard(
                System.IO.Path.GetTempPath(), new JvmTests.Console(), new Solution(null), null);
            board.DevicePackage.Load();
            board.propertyChanged();
            var bench = new Bench(board, new int[0], new[] { 13, 14 });
            var port = ((com.solvaria.sim.components.uVM.PortIOImplementation)board.createPortIO()).Ports[0];
            port.setTime(board.createTime());

            OnBoard(board, () => port.setPort(true, new[] { 12, 13 }));
            Assert.True(bench.Get(13));
            Assert.True(bench.Get(14));

            int value = 0;
            OnBoard(board, () => value = port.getPort());
            Assert.Equal(0x3000, value & 0x3000);
        }
    }
}
