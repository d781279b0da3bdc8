using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;
using com.solvaria.sim.components.userio;
using Xunit;
using static BELNONOR.Tests.TestBench;

namespace BELNONOR.Tests
{
    /// <summary>
    /// The PIC part. The PIC classes are internal: like ReferenceClass, the tests create
    /// them by class name and then talk to them through the public interfaces the program uses
    /// (IopenBELNONORInterface for the breadboard, IDebugee for the debugger).
    /// </summary>
    public class PicTests
    {
        static readonly Assembly App = typeof(OpenBELNONORModel).Assembly;

        static Type Pic(string name)
        {
            return App.GetType("belnonor.componentImpl.PICMICROS." + name, true);
        }

        /// <summary>
        /// A net map where each pin of component 1 is its own net: a 24-bit count, then per pin a
        /// 24-bit component, 24-bit pin and name.
        /// </summary>
        static byte[] OwnNets(int pinCount)
        {
            var s = new MemoryStream();
            for (int pin = 1; pin <= pinCount; pin++)
            {
                byte[] name = System.Text.Encoding.UTF8.GetBytes("N" + pin);
                s.Write(new byte[] { 0, 0, 1, 0, 0, 1, 0, 0, (byte)pin, (byte)name.Length }, 0, 10);
                s.Write(name, 0, name.Length);
            }
            return s.ToArray();
        }

        // ---- The PIC core: compiled once the core is in the build (it needs UART from the
        // component base, and AppEngine.HEXReaderService). ----

        static IopenBELNONORInterface NewVoltageOwner()
        {
            return (IopenBELNONORInterface)Activator.CreateInstance(Pic("PIC16F84A"));
        }

        [Fact]
        public void PortBitsDriveOutputsFromTheLatchAndLeaveInputsAsSinks()
        {
            var model = new OpenBELNONORModel(null, 2);
            model.Resolve(OwnNets(2));
            IopenBELNONORPortInterface pins = model.getComponentPins(1, null, 2);
            var port = new IOpenBELNONORVoltage[] { pins.getPin(1), pins.getPin(2) };
            IopenBELNONORInterface parent = NewVoltageOwner();
            MethodInfo writeTris = Pic("picMod").GetMethod("writeTRISPortBits");
            MethodInfo writePort = Pic("picMod").GetMethod("writePortBits");

            // bit 0 output, bit 1 input; latch 0x03
            writeTris.Invoke(null, new object[] { port, 0x02, 0x03, parent });
            Assert.True(port[0].isARegisteredVoltageSource(parent));
            Assert.Equal(1.0, port[0].Voltage);
            Assert.True(port[1].isARegisteredVoltageSink(parent));
            Assert.False(port[1].isARegisteredVoltageSource(parent));

            writePort.Invoke(null, new object[] { port, 0x02, 0x00 });
            Assert.Equal(0.0, port[0].Voltage);
            Assert.NotEqual(0.0, port[1].Voltage);
        }

        class Debugger : IDebugger
        {
            public int Halts;
            public void attach(IDebugee debugee, string debuggerName) { }
            public void notifyHalt(string debuggerName, string debuggeeMessage) { Halts++; }
        }

        /// <summary>
        /// A device on its own nets, wired by the model, with a source project attached so no HEX
        /// file is fetched; the program words go in through IDebugee.setROM.
        /// </summary>
        class Rig
        {
            public IopenBELNONORInterface Device;
            public IDebugee Cpu;
            public IopenBELNONORPortInterface Pins;
            public Debugger Debugger = new Debugger();
            public OpenBELNONORModel Model;

            public Rig(string device, int pinCount, string source = "blink", string debugPort = null, string eeprom = null)
            {
                var model = Model = new OpenBELNONORModel(null, 2, null, Debugger, null);
                model.Resolve(OwnNets(pinCount));
                IopenNorroTo props = new OpenNorroTo();
                Device = (IopenBELNONORInterface)Activator.CreateInstance(Pic(device), props, null, new Solution(null));
                props.getNamedProperty("Project").Value = source;
                if (debugPort != null)
                    props.getNamedProperty("MPLABX Port").Value = debugPort;
                if (eeprom != null)
                    props.getNamedProperty("EEPROM").Value = eeprom;
                Device.GetType().GetMethod("setProperties").Invoke(Device, new object[] { props });
                Device.GetType().GetProperty("ComponentId").SetValue(Device, 1);
                Pins = model.getComponentPins(1, Device, pinCount);
                Device.wirePins(Pins, new OpenBELNONORWiringErrors());
                Cpu = (IDebugee)Device.GetType().GetMethod("getDebuggableCPU").Invoke(Device, null);
            }

            public void Load(params int[] words)
            {
                Cpu.setROM(words, 0, words.Length);
            }

            /// <summary>
            /// One scheduler step of the given number of 1 µs instruction cycles.
            /// </summary>
            public void Run(int cycles)
            {
                var info = new OpenBELNONORStepInfoImpl();
                info.ForecastTimeStep = cycles * 1e-6;
                Device.step(info.ForecastTimeStep, info);
                Device.sweepPins(info.ForecastTimeStep);
            }

            public void Step(int instructions = 1)
            {
                for (int i = 0; i < instructions; i++)
                {
                    Cpu.step();
                    Run(2);
                }
            }

            public int Status { get { return Cpu.getRAM(3); } }
        }

        // PIC16 mid-range opcodes
        static int MOVLW(int k) { return 0x3000 | k; }
        static int ADDLW(int k) { return 0x3E00 | k; }
        static int SUBLW(int k) { return 0x3C00 | k; }
        static int MOVWF(int f) { return 0x0080 | f; }
        static int MOVF_W(int f) { return 0x0800 | f; }
        static int INCF_F(int f) { return 0x0A80 | f; }
        static int DECFSZ_F(int f) { return 0x0B80 | f; }
        static int XORWF_F(int f) { return 0x0680 | f; }
        static int CLRF(int f) { return 0x0180 | f; }
        static int BSF(int f, int b) { return 0x1400 | (b << 7) | f; }
        static int BCF(int f, int b) { return 0x1000 | (b << 7) | f; }
        static int BTFSS(int f, int b) { return 0x1C00 | (b << 7) | f; }
        static int BTFSC(int f, int b) { return 0x1800 | (b << 7) | f; }
        static int CALL(int k) { return 0x2000 | k; }
        static int GOTO(int k) { return 0x2800 | k; }
        static int RETLW(int k) { return 0x3400 | k; }
        static int SUBWF_F(int f) { return 0x0280 | f; }
        const int RETURN = 0x0008, RETFIE = 0x0009, SLEEP = 0x0063, NOP = 0;
        const int PCL = 2, STATUS = 3, PORTB = 6, PCLATH = 0x0A, TRISB = 0x86, INTCON = 0x0B, OPTION_REG = 0x81;
        const int C = 1, DC = 2, Z = 4;

        [Fact]
        public void ArithmeticSetsCarryDigitCarryAndZero()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(MOVLW(0xFF), ADDLW(0x01), MOVWF(0x0C), MOVLW(0x05), SUBLW(0x03), MOVWF(0x0D), GOTO(6));

            pic.Step(3);
            Assert.Equal(C | DC | Z, pic.Status & 7);
            Assert.Equal(0, pic.Cpu.getRAM(0x0C));

            pic.Step(3);
            // 3 - 5 borrows: C clear, result 0xFE
            Assert.Equal(0, pic.Status & (C | Z));
            Assert.Equal(0xFE, pic.Cpu.getRAM(0x0D));
        }

        [Fact]
        public void SubtractionsTakeDigitCarryFromTheLowNibbles()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(MOVLW(0x03), SUBLW(0x15), MOVLW(0x13), MOVWF(0x0C), MOVLW(0x05), SUBWF_F(0x0C), GOTO(6));

            // 0x15 - 0x03: 5 - 3 needs no borrow, DC set
            pic.Step(2);
            Assert.Equal(C | DC, pic.Status & (C | DC));

            // 0x13 - 0x05: 3 - 5 borrows from the high nibble, DC clear
            pic.Step(4);
            Assert.Equal(0x0E, pic.Cpu.getRAM(0x0C));
            Assert.Equal(C, pic.Status & (C | DC));
        }

        [Fact]
        public void AWriteToPclJumpsIntoThePageThatPclathNames()
        {
            var pic = new Rig("PIC16F84A", 18);
            var rom = new int[0x106];
            new[] { MOVLW(1), MOVWF(PCLATH), MOVLW(0x05), MOVWF(PCL) }.CopyTo(rom, 0);
            rom[0x105] = GOTO(0x105);
            pic.Load(rom);

            pic.Step(4);
            Assert.Equal(0x105, pic.Cpu.PC);
        }

        [Fact]
        public void SleepWithNoWakeEventStillEndsTheStep()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(SLEEP, GOTO(0));
            pic.Cpu.go();

            var run = new Thread(() => pic.Run(50)) { IsBackground = true };
            run.Start();
            Assert.True(run.Join(5000), "the step never returned");
            Assert.Equal(1, pic.Cpu.PC);
        }

        [Fact]
        public void APcSetBeforeTheFirstGoIsWhereTheRunStarts()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(INCF_F(0x0C), GOTO(1), INCF_F(0x0D), GOTO(3));
            pic.Cpu.PC = 2;
            pic.Cpu.go();

            pic.Run(20);
            Assert.Equal(0, pic.Cpu.getRAM(0x0C));
            Assert.Equal(1, pic.Cpu.getRAM(0x0D));
            Assert.Equal(3, pic.Cpu.PC);
        }

        [Fact]
        public void RP0SelectsBankOneAndGeneralRamIsMirrored()
        {
            var pic = new Rig("PIC16F84A", 18);
            // 0x06 is PORTB in bank 0 and TRISB in bank 1; 0x0C-0x4F shows in both banks.
            pic.Load(BSF(STATUS, 5), MOVLW(0x0F), MOVWF(0x06), MOVLW(0x5A), MOVWF(0x0C), BCF(STATUS, 5), GOTO(6));

            pic.Step(6);
            Assert.Equal(0x0F, pic.Cpu.getRAM(TRISB));
            Assert.Equal(0x5A, pic.Cpu.getRAM(0x0C));
            Assert.Equal(0x5A, pic.Cpu.getRAM(0x8C));
            Assert.Equal(0, pic.Status & 0x20);
        }

        [Fact]
        public void The16F877ACommonRamIsTheSameInEveryBank()
        {
            var pic = new Rig("PIC16F877A", 40);
            // 0x7D written in bank 1 (0xFD) is read back in bank 0.
            pic.Load(BSF(STATUS, 5), MOVLW(0x5A), MOVWF(0x7D), BCF(STATUS, 5), GOTO(4));

            pic.Step(4);
            Assert.Equal(0x5A, pic.Cpu.getRAM(0x7D));
        }

        [Fact]
        public void SkipsJumpOverTheNextInstructionOnlyWhenTheTestHolds()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(MOVLW(2), MOVWF(0x0C),
                DECFSZ_F(0x0C), GOTO(2),        // loops once, then skips the GOTO
                BTFSC(0x0C, 0), INCF_F(0x0D),   // 0x0C is 0: skip the first INCF
                BTFSS(0x0C, 0), INCF_F(0x0E),   // bit clear: no skip
                GOTO(8));

            pic.Step(2 + 3);
            Assert.Equal(0, pic.Cpu.getRAM(0x0C));
            Assert.Equal(4, pic.Cpu.PC);
            pic.Step(3);
            Assert.Equal(0, pic.Cpu.getRAM(0x0D));
            Assert.Equal(1, pic.Cpu.getRAM(0x0E));
            Assert.Equal(8, pic.Cpu.PC);
        }

        [Fact]
        public void CallPushesTheReturnAddressAndReturnsComeBack()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(CALL(4), MOVWF(0x0C), CALL(5), GOTO(3),
                RETLW(0x42),                 // 4
                MOVLW(0x17), RETURN);        // 5

            pic.Step(1);
            Assert.Equal(4, pic.Cpu.PC);
            pic.Step(2);
            Assert.Equal(0x42, pic.Cpu.getRAM(0x0C));
            pic.Step(1);
            Assert.Equal(5, pic.Cpu.PC);
            pic.Step(2);
            Assert.Equal(3, pic.Cpu.PC);
        }

        [Fact]
        public void Timer0OverflowInterruptsToTheVectorAndRetfieReenables()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(GOTO(8), NOP, NOP, NOP,
                INCF_F(0x0C), BCF(INTCON, 2), RETFIE, NOP,           // 4: the handler
                BSF(STATUS, 5), MOVLW(0x08), MOVWF(OPTION_REG & 0x7F), BCF(STATUS, 5), // internal clock, no prescaler
                MOVLW(0xFA), MOVWF(1),                                 // TMR0 = 0xFA
                MOVLW(0xA0), MOVWF(INTCON),                            // GIE | T0IE
                GOTO(16));
            pic.Cpu.go();

            // Timer0 is brought up to date after each scheduler step, the interrupt taken in the next.
            for (int i = 0; i < 10; i++)
                pic.Run(20);
            Assert.True(pic.Cpu.getRAM(0x0C) >= 1);
            Assert.Equal(0x80, pic.Cpu.getRAM(INTCON) & 0x80);
        }

        [Fact]
        public void Timer0StartsWithAFullPeriodAndKeepsAWrittenCountThroughThePrescaler()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(MOVF_W(1), MOVWF(0x0C),                                                // read TMR0 at reset
                BSF(STATUS, 5), MOVLW(0x07), MOVWF(OPTION_REG & 0x7F), BCF(STATUS, 5),   // prescaler 1:256
                MOVLW(0x80), MOVWF(1), NOP, NOP, MOVF_W(1), MOVWF(0x0D), GOTO(12));

            pic.Step(2);
            Assert.Equal(0, pic.Cpu.getRAM(INTCON) & 4);
            pic.Step(10);
            Assert.Equal(0x80, pic.Cpu.getRAM(0x0D));
        }

        [Fact]
        public void Timer1KeepsItsHighByteAndCountsOnlyWhileOnThroughThePrescaler()
        {
            const int TMR1L = 0x0E, TMR1H = 0x0F, T1CON = 0x10;
            var pic = new Rig("PIC16F877A", 40);
            pic.Load(MOVLW(0x12), MOVWF(TMR1H), MOVLW(0x34), MOVWF(TMR1L), MOVF_W(TMR1H), MOVWF(0x20),
                CLRF(TMR1H), CLRF(TMR1L),
                MOVLW(100), MOVWF(0x21), DECFSZ_F(0x21), GOTO(10),      // 8: 300 cycles with Timer1 off
                MOVLW(0x31), MOVWF(T1CON),                              // 12: on, internal clock, 1:8
                MOVLW(100), MOVWF(0x21), DECFSZ_F(0x21), GOTO(16),      // 14: 300 cycles
                MOVF_W(TMR1L), MOVWF(0x22), GOTO(20));

            pic.Step(6);
            Assert.Equal(0x12, pic.Cpu.getRAM(0x20));
            pic.Cpu.go();
            for (int i = 0; i < 50; i++)
                pic.Run(20);
            Assert.Equal(20, pic.Cpu.PC);
            // 300 cycles at 1:8 make 37 or 38 counts.
            Assert.InRange(pic.Cpu.getRAM(0x22), 37, 38);
        }

        [Fact]
        public void ABreakpointHaltsTheRunAndStepAdvancesOneInstruction()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(CLRF(0x0C), INCF_F(0x0C), INCF_F(0x0C), INCF_F(0x0C), GOTO(4));
            pic.Cpu.Breakpoint = 3;
            int halts = pic.Debugger.Halts;
            pic.Cpu.go();

            pic.Run(50);
            Assert.Equal(3, pic.Cpu.PC);
            Assert.Equal(2, pic.Cpu.getRAM(0x0C));
            Assert.True(pic.Debugger.Halts > halts);

            pic.Run(50);
            Assert.Equal(3, pic.Cpu.PC);

            pic.Cpu.clearBreakpoint(3);
            pic.Step();
            Assert.Equal(4, pic.Cpu.PC);
            Assert.Equal(3, pic.Cpu.getRAM(0x0C));
        }

        [Fact]
        public void TheMplabXBridgeAnswersThePcOnLoopback()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var pic = new Rig("PIC16F84A", 18, "MPLABX PLUGIN", port.ToString());
            try
            {
                pic.Load(NOP, NOP, GOTO(2));
                pic.Cpu.PC = 0;

                var client = new TcpClient();
                for (int tries = 0; !client.Connected; tries++)
                {
                    try { client.Connect(System.Net.IPAddress.Loopback, port); }
                    catch (SocketException) { if (tries > 40) throw; System.Threading.Thread.Sleep(50); }
                }
                using (client)
                {
                    NetworkStream s = client.GetStream();
                    s.ReadTimeout = 5000;
                    s.WriteByte((byte)'I');
                    var pc = new byte[3];
                    int n = 0;
                    while (n < 3) n += s.Read(pc, n, 3 - n);
                    Assert.Equal(new byte[] { 0, 0, 0 }, pc);

                    s.WriteByte((byte)'Q');
                    Assert.Equal((int)'Y', s.ReadByte());
                }
            }
            finally
            {
                pic.Device.Dipose();
            }
        }

        [Fact]
        public void TheMplabXBridgeServesTheNextSessionAfterTheDebuggerLeaves()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var pic = new Rig("PIC16F84A", 18, "MPLABX PLUGIN", port.ToString());
            Func<TcpClient> connect = () =>
            {
                var c = new TcpClient();
                for (int tries = 0; !c.Connected; tries++)
                {
                    try { c.Connect(System.Net.IPAddress.Loopback, port); }
                    catch (SocketException) { if (tries > 40) throw; Thread.Sleep(50); }
                }
                return c;
            };
            Func<byte[]> askPc = () =>
            {
                using (TcpClient client = connect())
                {
                    NetworkStream s = client.GetStream();
                    s.ReadTimeout = 5000;
                    // idle past the bridge's 250 ms receive timeout
                    Thread.Sleep(600);
                    s.WriteByte((byte)'I');
                    var pc = new byte[3];
                    int n = 0, r;
                    while (n < 3 && (r = s.Read(pc, n, 3 - n)) > 0) n += r;
                    Assert.Equal(3, n);
                    return pc;
                }
            };
            try
            {
                pic.Load(NOP, NOP, GOTO(2));
                // The first debugger closes its connection without a word.
                connect().Close();

                // A connection queued on the old socket while the bridge restarts is reset: retried.
                byte[] answer = null;
                for (int tries = 0; answer == null; tries++)
                {
                    try { answer = askPc(); }
                    catch (IOException e) when (tries < 5 && (e.InnerException as SocketException)?.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        Thread.Sleep(100);
                    }
                }
                Assert.Equal(new byte[] { 0, 0, 0 }, answer);
            }
            finally
            {
                pic.Device.Dipose();
            }
        }

        /// <summary>
        /// With no solution folder, an EEPROM property naming a file by its full path fills the
        /// EEPROM from that file, one value per line.
        /// </summary>
        [Fact]
        public void AnEepromFileNamedByItsFullPathFillsTheEepromWithoutASolutionFolder()
        {
            string file = Path.Combine(Path.GetTempPath(), "belnonor-eeprom-" + Guid.NewGuid().ToString("N") + ".mch");
            File.WriteAllText(file, "12\r\n34\r\n");
            var pic = new Rig("PIC16F84A", 18, eeprom: file);

            var data = new int[2];
            pic.Cpu.readEEPROM(data, 0, 2);
            Assert.Equal(new[] { 0x12, 0x34 }, data);
        }

        /// <summary>
        /// A blink loop: RB0 made an output, then toggled with a count-down delay between.
        /// </summary>
        static int[] Blink(int tris, int port, int bit)
        {
            return new[] {
                BSF(STATUS, 5), BCF(tris & 0x7F, bit), BCF(STATUS, 5),   // 0: output
                MOVLW(1 << bit), XORWF_F(port),                          // 3: toggle
                MOVLW(10), MOVWF(0x20), DECFSZ_F(0x20), GOTO(7),         // 5: delay
                GOTO(3) };
        }

        static void AssertPinToggles(Rig pic, int pinNumber)
        {
            IOpenBELNONORVoltage pin = pic.Pins.getPin(pinNumber);
            pic.Cpu.go();
            pic.Run(10);
            bool first = pin.isHigh();
            int changes = 0;
            for (int i = 0; i < 40; i++)
            {
                pic.Run(10);
                if (pin.isHigh() != first) { changes++; first = pin.isHigh(); }
            }
            Assert.True(changes >= 2, "pin changed " + changes + " times");
        }

        [Fact]
        public void A16F84ARunsABlinkProgramAndItsPinToggles()
        {
            var pic = new Rig("PIC16F84A", 18);
            pic.Load(Blink(TRISB, PORTB, 0));
            AssertPinToggles(pic, 6);   // RB0
        }

        /// <summary>
        /// MCLR held high, as by a pull-up: the scheduler's sweep must still reach the CPU's
        /// peripherals, here Timer0 counting the rising edges driven onto RA4/T0CKI. Each round
        /// is the model's run loop by hand: the pin changes, the PIC steps, the scheduler sweeps.
        /// </summary>
        [Fact]
        public void WithMclrWiredHighTimer0StillCountsEdgesOnT0cki()
        {
            var pic = new Rig("PIC16F84A", 18);
            IopenBELNONORInterface driver = NewVoltageOwner();
            IOpenBELNONORVoltage mclr = pic.Pins.getPin(4), t0cki = pic.Pins.getPin(3);
            mclr.RegisterAsVoltageSource(driver, 1.0);
            t0cki.RegisterAsVoltageSource(driver, 0.0);
            Pic("DeviceSim").GetField("_MCLR", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pic.Device, mclr);
            pic.Load(BSF(STATUS, 5), MOVLW(0xFF), MOVWF(0x05),                  // TRISA: inputs
                MOVLW(0x28), MOVWF(OPTION_REG & 0x7F), BCF(STATUS, 5),             // T0CKI rising, no prescaler
                GOTO(6));
            pic.Cpu.go();
            pic.Run(20);

            OpenBELNONORSchedular scheduler = pic.Model.getScheduler;
            double time = 0;
            for (int i = 0; i < 10; i++)
            {
                scheduler.Sweep(time += 1e-5);
                t0cki.BooleanVoltage = i % 2 == 0;
                var info = new OpenBELNONORStepInfoImpl();
                info.ForecastTimeStep = 1e-5;
                pic.Device.step(info.ForecastTimeStep, info);
            }
            scheduler.Sweep(time += 1e-5);
            Assert.NotEqual(0, pic.Cpu.getRAM(1));
        }

        /// <summary>
        /// A 16F877A's Timer1 built as the device builds it, its CCP1 pin (RC2) in capture mode:
        /// the first rising edge latches the count and sets the CCP1 flag in PIR1.
        /// </summary>
        [Fact]
        public void ACaptureEdgeOnCcp1SetsTheCcp1Flag()
        {
            var pic = new Rig("PIC16F877A", 40);
            object ic = Activator.CreateInstance(Pic("interruptControl.PIC16ExtendedInterruptController"));
            Func<string, object> bit = name => ic.GetType().GetProperty(name).GetValue(ic);
            IOpenBELNONORVoltage ccp1 = pic.Pins.getPin(17), ccp2 = pic.Pins.getPin(16);
            object timer1 = Activator.CreateInstance(Pic("peripherals.PIC16F.Timer1Module"), pic.Device,
                bit("Timer1Interrupt"), bit("CCP1Interrupt"), bit("CCP2Interrupt"), pic.Device, null, ccp1, ccp2);
            timer1.GetType().GetProperty("CCP1CON").SetValue(timer1, 5);   // capture on every rising edge
            ccp1.RegisterAsVoltageSource(NewVoltageOwner(), 1.0);

            timer1.GetType().GetMethod("stepPeripheral").Invoke(timer1, new object[] { 1e-6, new OpenBELNONORStepInfoImpl() });
            object ccp1Bit = bit("CCP1Interrupt");
            Assert.True((bool)ccp1Bit.GetType().GetProperty("InterruptFlag").GetValue(ccp1Bit));
        }

        /// <summary>
        /// A CCP module in special-event compare mode on a running Timer1 whose count is already
        /// past the compare value: as on the chip, the match comes only after Timer1 wraps round.
        /// </summary>
        [Fact]
        public void ASpecialEventCompareBelowTheRunningCountWaitsForTheWrap()
        {
            var pic = new Rig("PIC16F628A", 18);
            pic.Load(GOTO(0));
            pic.Cpu.go();
            object ic = Activator.CreateInstance(Pic("interruptControl.PIC16ExtendedInterruptController"));
            Func<string, object> bit = name => ic.GetType().GetProperty(name).GetValue(ic);
            var timer1 = (belnonor.componentImpl.PICMICROS.ISFR)Activator.CreateInstance(Pic("peripherals.PIC18F.Timer1ModuleGated"), pic.Device, null, bit("Timer1Interrupt"));
            var ccp = (belnonor.componentImpl.PICMICROS.ISFR)Activator.CreateInstance(Pic("peripherals.PIC18F.CCPModule"), pic.Device, bit("CCP1Interrupt"), pic.Pins.getPin(9), null, null, 1);
            ccp.GetType().GetMethod("AssignPWMCaptureTimers").Invoke(ccp, new object[] { timer1, timer1 });
            int[] t = timer1.getRegisterAddresses(), c = ccp.getRegisterAddresses();   // T1CON, TMR1H, TMR1L / CCP1CON, CCPR1H, CCPR1L
            object ccp1Bit = bit("CCP1Interrupt");
            Func<bool> flagged = () => (bool)ccp1Bit.GetType().GetProperty("InterruptFlag").GetValue(ccp1Bit);

            timer1.write(t[0], 0x01);                       // Timer1 on, 1:1
            pic.Run(2000);
            ccp.write(c[1], 0x00);
            ccp.write(c[2], 0x10);                          // compare with 0x0010
            ccp.write(c[0], 0x0B);                          // special event trigger
            pic.Run(10);
            Assert.False(flagged());

            pic.Run(70000);
            Assert.True(flagged());
        }

        [Fact]
        public void A12F629And16F877ARunTheBlinkProgramToo()
        {
            var pic12 = new Rig("PIC12F629", 8);
            pic12.Load(Blink(0x85, 5, 0));   // TRISIO, GPIO, GP0
            AssertPinToggles(pic12, 7);

            var pic877 = new Rig("PIC16F877A", 40);
            pic877.Load(Blink(TRISB, PORTB, 0));
            AssertPinToggles(pic877, 33);   // RB0
        }

        /// <summary>
        /// A PIC16F84A placed on a windowless breadboard sheet with an LED, as the AVR component
        /// tests place their parts: the HEX file named in its "Filename" property, in the
        /// solution's folder, goes through MPLABFileReader.ReadRemoteHEX and
        /// AppEngine.HEXReaderService to the services stand-in (stubs/server) when the part is
        /// wired; the model's run loop then steps it. The class runs on its own, after the others:
        /// the drawing engine fills its shared colour table on first use without a lock.
        /// </summary>
        [Collection("PicBreadboard")]
        public class OnABreadboard
        {
            [CollectionDefinition("PicBreadboard", DisableParallelization = true)]
            public class Alone { }

            [Fact]
            public void HexFileLoadedThroughTheServiceBlinksTheLedOnRB0()
            {
                var solution = new Solution("belnonor-pic-");
                solution.WriteFile("blink.hex", Hex(Blink(TRISB, PORTB, 0)));
                var sheet = new Sheet(solution.Toolkit);

                var picPart = new Placed(0, "belnonor.componentImpl.PICMICROS.PIC16F84A", sheet, solution.Toolkit);
                IopenNorroTo picProperties = new OpenNorroTo();
                var pic = (IopenBELNONORInterface)Activator.CreateInstance(Pic("PIC16F84A"), picProperties, picPart.Svg, solution);
                picPart.Part = pic;
                pic.BELNONORComponent = picPart;
                picProperties.getNamedProperty("Filename").Value = "blink.hex";
                pic.propertyChanged();

                var ledPart = new Placed(1, "com.solvaria.sim.components.userio.Led1", sheet, solution.Toolkit);
                var led = new Led1();
                ledPart.Part = led;
                led.Properties = new OpenNorroTo();
                led.SVG = ledPart.Svg;
                led.PlatformToolkit = solution.Toolkit;
                led.initialise();
                led.BELNONORComponent = ledPart;
                led.propertyChanged();

                // RB0 is DIP18 pin 6; the LED's anode (its pin 1) is on the same net.
                var debugger = new Debugger();
                var model = new OpenBELNONORModel(new Board(), 2, null, debugger, new Dictionary<string, IRuntimeProperty>());
                var net = new MemoryStream();
                net.Write(new byte[] { 0, 0, 2, 0, 0, 0, 0, 0, 6, 1, (byte)'N', 0, 0, 1, 0, 0, 1, 1, (byte)'N' }, 0, 19);
                model.Resolve(net.ToArray());
                var errors = new OpenBELNONORWiringErrors();
                pic.wirePins(model.getComponentPins(0, pic, pic.PinCount), errors);
                IopenBELNONORPortInterface ledPins = model.getComponentPins(1, led, led.PinCount);
                led.wirePins(ledPins, errors);
                IOpenBELNONORVoltage anode = ledPins.getPin(1);
                var cpu = (IDebugee)pic.GetType().GetMethod("getDebuggableCPU").Invoke(pic, null);
                int highs = 0, lows = 0;

                // Loaded, the core waits at the first instruction for the debugger's go.
                model.startSim();
                try
                {
                    cpu.go();
                    var clock = System.Diagnostics.Stopwatch.StartNew();
                    while (!(highs > 3 && lows > 3) && clock.ElapsedMilliseconds < 5000)
                    {
                        if (anode.isARegisteredVoltageSource(pic))
                        {
                            if (anode.Voltage == 1.0) highs++; else if (anode.Voltage == 0.0) lows++;
                        }
                        Thread.Sleep(1);
                    }
                }
                finally
                {
                    model.stopSim();
                }

                Assert.Equal("", errors.CriticalErrors);
                Assert.True(highs > 3 && lows > 3, "LED pin high " + highs + " times, low " + lows + " times");
            }
        }

        /// <summary>
        /// A PIC16F84A placed from the toolbox by an ordinary user: the placing thread's file
        /// system user is "nobody" (setfsuid), as for a program not run by root. Its outline is
        /// drawn from a file the part writes where that user may write.
        /// </summary>
        [Collection("Application")]
        public class ForAnOrdinaryUser
        {
            [DllImport("libc")]
            static extern int setfsuid(int uid);

            [Fact]
            public void APic16F84APlacedFromTheToolboxIsDrawn()
            {
                BELNONORApplication app = Shell.Start();
                BreadboardSheetWindowsDesktop sheet = Shell.OpenGates(app);
                int user = setfsuid(65534);
                try { sheet.AddComponentBreadboard(new System.Windows.Forms.Button { Tag = "belnonor.componentImpl.PICMICROS.PIC16F84A,PIC16F84A" }, EventArgs.Empty); }
                finally { setfsuid(user); }
                sheet.UI.ManualPlace();
                Assert.True(Shell.Parts(sheet).Last().SVG.IsGraphicSet);
                app.SaveAll();
                app.CloseSolution();
            }
        }
    }
}
