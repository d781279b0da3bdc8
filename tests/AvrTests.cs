using System.Collections.Generic;
using ATMega;
using garvalin;
using Xunit;

namespace BELNONOR.Tests
{
    public class AvrTests
    {
        // An ATmega328P wired as DeviceSim wires it; the program goes into ProgramMemory word by
        // word as Copy2ROM does, then the cache is cleared and the devices reset as after a load.
        class Avr
        {
            public readonly ATMegaPins Pins = new ATMegaPins();
            public readonly ClockSource Clock = new ClockSource();
            public readonly DeviceManager Devices;
            public CPU Cpu => (CPU)Devices[DeviceManager.Devices.CPU];
            public DataMemory Mem => (DataMemory)Devices[DeviceManager.Devices.DATA_MEMORY];
            public byte SREG => Mem[0x5F];

            public Avr(params ushort[] program)
            {
                ((T0Clock)Clock.getClock(ClockSource.Clocks.clkT0)).SetPins(Pins);
                Devices = new DeviceManager(Clock, Pins);
                ProgramMemory rom = (ProgramMemory)Devices[DeviceManager.Devices.PROGRAMMEMORY];
                for (int i = 0; i < program.Length; i++)
                    rom[i] = program[i];
                Cpu.clearCache();
                Devices.Reset();
            }

            public void Tick(int n) { for (int i = 0; i < n; i++) Clock.Tick(); }

            // Runs until the program counter reaches 'end' (the word after the last instruction).
            public void RunTo(int end)
            {
                for (int i = 0; i < 10000 && Cpu.getPC() != end; i++) Clock.Tick();
                Assert.Equal(end, Cpu.getPC());
            }
        }

        // Encoders for the AVR instruction words used below.
        static ushort LDI(int d, int k) => (ushort)(0xE000 | ((k & 0xF0) << 4) | ((d - 16) << 4) | (k & 0x0F));
        static ushort RR(int op, int d, int r) => (ushort)(op | ((r & 0x10) << 5) | (d << 4) | (r & 0x0F));
        static ushort ADD(int d, int r) => RR(0x0C00, d, r);
        static ushort SUB(int d, int r) => RR(0x1800, d, r);
        static ushort SBC(int d, int r) => RR(0x0800, d, r);
        static ushort OUT(int a, int r) => (ushort)(0xB800 | ((a & 0x30) << 5) | (r << 4) | (a & 0x0F));
        static ushort RJMP(int k) => (ushort)(0xC000 | (k & 0x0FFF));
        const int C = 0, Z = 1, N = 2, V = 3, H = 5, I = 7;
        static bool Flag(Avr avr, int bit) => (avr.SREG & (1 << bit)) != 0;

        [Fact]
        public void BlinkProgramLightsAndTogglesPB5()
        {
            var avr = new Avr(
                LDI(16, 0x20),
                OUT(0x04, 16),      // DDRB = 1 << 5
                OUT(0x05, 16),      // PORTB = 1 << 5: the LED lights
                OUT(0x03, 16),      // loop: PINB = 1 << 5 toggles PORTB5
                RJMP(-2));
            var seen = new List<double>();
            avr.Pins.PinChanged += (s, e) => { if (e.PinIndex == (int)ATMegaPins.Pins.PB5) seen.Add(e.Voltage); };
            var directions = new List<string>();
            ((IOPorts)avr.Devices[DeviceManager.Devices.IO_PORTS]).DirectionChanged +=
                (s, e) => directions.Add(e.port + "" + e.index + " " + e.direction);

            avr.Tick(3);
            Assert.Equal(PowerLevel.HIGH, avr.Pins[ATMegaPins.Pins.PB5]);
            avr.Tick(30);

            Assert.True(seen.Count >= 8);
            for (int i = 0; i < seen.Count; i++)
                Assert.Equal(i % 2 == 0 ? 5.0 : 0.0, seen[i]);
            Assert.Equal(new[] { "B5 OUTPUT" }, directions);
        }

        [Fact]
        public void ArithmeticSetsCarryZeroAndHalfCarry()
        {
            // 0x80 + 0x80 wraps to 0 with carry, zero and overflow.
            var avr = new Avr(LDI(16, 0x80), LDI(17, 0x80), ADD(16, 17));
            avr.RunTo(3);
            Assert.Equal(0, avr.Mem[16]);
            Assert.True(Flag(avr, C) && Flag(avr, Z) && Flag(avr, V) && !Flag(avr, H));

            // 0x0F + 0x01 carries out of bit 3 only.
            avr = new Avr(LDI(16, 0x0F), LDI(17, 0x01), ADD(16, 17));
            avr.RunTo(3);
            Assert.Equal(0x10, avr.Mem[16]);
            Assert.True(Flag(avr, H) && !Flag(avr, C) && !Flag(avr, Z));

            // 0x10 - 0x20 borrows: C and N; 0x10 - 0x01 borrows from bit 4: H.
            avr = new Avr(LDI(16, 0x10), LDI(17, 0x20), SUB(16, 17));
            avr.RunTo(3);
            Assert.Equal(0xF0, avr.Mem[16]);
            Assert.True(Flag(avr, C) && Flag(avr, N) && !Flag(avr, H) && !Flag(avr, Z));
            avr = new Avr(LDI(16, 0x10), LDI(17, 0x01), SUB(16, 17));
            avr.RunTo(3);
            Assert.True(Flag(avr, H) && !Flag(avr, C));

            // 16-bit 0x0100 - 0x0001 = 0x00FF: SBC takes the borrow in and, though its own byte is
            // 0, leaves Z clear because the low byte was not 0.
            avr = new Avr(LDI(16, 0x00), LDI(17, 0x01), LDI(18, 0x01), LDI(19, 0x00), SUB(16, 18), SBC(17, 19));
            avr.RunTo(6);
            Assert.Equal(0xFF, avr.Mem[16]);
            Assert.Equal(0x00, avr.Mem[17]);
            Assert.True(!Flag(avr, Z) && !Flag(avr, C));

            // 0x0100 - 0x0100: both bytes 0, Z stays set through SBC.
            avr = new Avr(LDI(16, 0x00), LDI(17, 0x01), LDI(18, 0x00), LDI(19, 0x01), SUB(16, 18), SBC(17, 19));
            avr.RunTo(6);
            Assert.True(Flag(avr, Z) && !Flag(avr, C));
        }

        [Fact]
        public void BranchesLoopAndSkipsStepOverOneOrTwoWords()
        {
            var avr = new Avr(
                LDI(16, 3), LDI(17, 0),
                0x9513,                         // loop: INC R17
                0x950A,                         // DEC R16
                (ushort)(0xF401 | ((-3 & 0x7F) << 3)));   // BRNE loop
            avr.RunTo(5);
            Assert.Equal(3, avr.Mem[17]);
            Assert.Equal(0, avr.Mem[16]);

            avr = new Avr(
                LDI(16, 0x01),
                0xFF00,                         // SBRS R16,0: skips the two-word JMP
                0x940C, 0xE0F1,                 // JMP; its second word reads as LDI R31,1
                LDI(18, 0x55),
                0xFD00,                         // SBRC R16,0: bit set, no skip
                LDI(19, 0x66),
                OUT(0x04, 16),                  // DDRB = 1
                0x9B20,                         // SBIS DDRB,0: skips one word
                LDI(20, 0x77),
                0x9921,                         // SBIC DDRB,1: skips one word
                LDI(21, 0x88));
            avr.RunTo(12);
            Assert.Equal(0, avr.Mem[31]);
            Assert.Equal(0x55, avr.Mem[18]);
            Assert.Equal(0x66, avr.Mem[19]);
            Assert.Equal(0, avr.Mem[20]);
            Assert.Equal(0, avr.Mem[21]);
        }

        [Fact]
        public void BranchesReachSixtyFourWordsBack()
        {
            var program = new ushort[65];
            program[0] = RJMP(63);
            program[64] = (ushort)(0xF401 | ((-64 & 0x7F) << 3));  // BRNE 1: Z clear after reset
            var avr = new Avr(program);
            avr.RunTo(2);

            program = new ushort[66];
            program[0] = 0x9418;                // SEZ
            program[1] = RJMP(63);
            program[65] = (ushort)(0xF001 | ((-64 & 0x7F) << 3));  // BREQ 2
            avr = new Avr(program);
            avr.RunTo(3);
        }

        [Fact]
        public void DisassemblingBetweenTicksLeavesTheRunningInstructionAlone()
        {
            var avr = new Avr(RJMP(1), 0, RJMP(-1));
            avr.Tick(1);                        // first of the two RJMP cycles
            avr.Cpu.disAssemble(0);
            avr.Tick(1);
            Assert.Equal(2, avr.Cpu.getPC());
        }

        [Fact]
        public void AWordThatCannotBeDecodedStopsTheCpuThere()
        {
            BoardCrystal.Instance().halt(false);
            try
            {
                // 0x0001 is no AVR instruction: the first halts the board, the second is not decoded.
                var avr = new Avr(0x0001, 0x0001, LDI(16, 0x55));
                avr.Tick(10);
                Assert.Equal(1, avr.Cpu.getPC());
                Assert.Equal(0, avr.Mem[16]);
            }
            finally
            {
                BoardCrystal.Instance().halt(false);
            }
        }

        [Fact]
        public void StackCarriesPushPopAndCallReturn()
        {
            var avr = new Avr(
                LDI(16, 0x12),
                0x930F,                         // PUSH R16
                0x940E, 0x0006,                 // CALL 6
                0x911F,                         // POP R17
                RJMP(-1),                       // 5: end
                LDI(18, 0x77),                  // 6: subroutine
                0x9508);                        // RET
            avr.RunTo(7);
            Assert.Equal(0x04, avr.Mem[0x3FE]); // return address low byte at SP+2
            Assert.Equal(0x00, avr.Mem[0x3FD]);
            Assert.Equal(0x12, avr.Mem[0x3FF]);
            avr.RunTo(5);
            Assert.Equal(0x12, avr.Mem[17]);
            Assert.Equal(0x77, avr.Mem[18]);
            Assert.Equal(0x03FF, avr.Mem[0x5E] << 8 | avr.Mem[0x5D]);
        }

        [Fact]
        public void LoadAndStoreMoveThePointerBeforeOrAfter()
        {
            var avr = new Avr(
                LDI(26, 0x00), LDI(27, 0x02),   // X = 0x0200
                LDI(16, 0xA1), 0x930D,          // ST X+, R16
                LDI(16, 0xB2), 0x930D,          // ST X+, R16
                0x911E,                         // LD R17, -X
                0x912E,                         // LD R18, -X
                LDI(30, 0x00), LDI(31, 0x03),   // Z = 0x0300
                0x9302,                         // ST -Z, R16
                0x9131);                        // LD R19, Z+
            avr.RunTo(12);
            Assert.Equal(0xA1, avr.Mem[0x200]);
            Assert.Equal(0xB2, avr.Mem[0x201]);
            Assert.Equal(0xB2, avr.Mem[17]);
            Assert.Equal(0xA1, avr.Mem[18]);
            Assert.Equal(0x0200, avr.Mem[27] << 8 | avr.Mem[26]);
            Assert.Equal(0xB2, avr.Mem[0x2FF]);
            Assert.Equal(0xB2, avr.Mem[19]);
            Assert.Equal(0x0300, avr.Mem[31] << 8 | avr.Mem[30]);
        }

        [Fact]
        public void TimerOverflowInterruptWakesTheCpuRunsTheVectorAndReturns()
        {
            var program = new ushort[34];
            program[0] = LDI(16, 0x01);
            program[1] = OUT(0x25, 16);         // TCCR0B: clock without prescaler
            program[2] = 0x9300; program[3] = 0x006E;   // STS TIMSK0, R16: TOIE0
            program[4] = OUT(0x33, 16);         // SMCR: sleep enabled, idle mode
            program[5] = 0x9478;                // SEI
            program[6] = 0x9588;                // SLEEP
            program[7] = RJMP(-2);
            program[32] = 0x9543;               // TIMER0_OVF: INC R20
            program[33] = 0x9518;               // RETI
            var avr = new Avr(program);

            avr.Tick(200);
            Assert.Equal(0, avr.Mem[20]);
            for (int i = 0; i < 4; i++, avr.Tick(1))
                Assert.Equal(7, avr.Cpu.getPC());   // asleep after SLEEP: the loop does not run
            avr.Tick(300);
            Assert.Equal(1, avr.Mem[20]);
            Assert.Equal(7, avr.Cpu.getPC());   // asleep again after RETI and RJMP
            Assert.True(Flag(avr, I));
            Assert.Equal(0, avr.Mem[0x35] & 1);  // TOV0 cleared when the vector was taken
            avr.Tick(256);
            Assert.Equal(2, avr.Mem[20]);
        }

        [Fact]
        public void Timer2CompareBInterruptRunsItsOwnVector()
        {
            var program = new ushort[32];
            program[0] = LDI(16, 0x04);
            program[1] = 0x9300; program[2] = 0x0070;   // STS TIMSK2, R16: OCIE2B
            program[3] = LDI(17, 0x10);
            program[4] = 0x9310; program[5] = 0x00B4;   // STS OCR2B, R17
            program[6] = LDI(17, 0x01);
            program[7] = 0x9310; program[8] = 0x00B1;   // STS TCCR2B, R17: clock without prescaler
            program[9] = 0x9478;                // SEI
            program[10] = RJMP(-1);
            program[16] = 0x9543;               // TIMER2_COMPB: INC R20
            program[17] = 0x9518;               // RETI
            program[30] = 0x9553;               // TIMER0_COMPB: INC R21
            program[31] = 0x9518;               // RETI
            var avr = new Avr(program);
            avr.Tick(200);
            Assert.Equal(1, avr.Mem[20]);
            Assert.Equal(0, avr.Mem[21]);
        }

        [Fact]
        public void AnalogInputsReachTheAdcAndComparatorByPackagePin()
        {
            var avr = new Avr(RJMP(-1));
            avr.Pins.SetVoltage((int)ATMegaPins.Pins.PC2, 2.5);     // ADC2, pin 25
            avr.Mem[0x7C] = 0x42;                   // ADMUX: AVcc reference, channel 2
            avr.Mem[0x7A] = 0xC7;                   // ADCSRA: ADEN, ADSC, clock / 128
            avr.Tick(30 * 128);
            Assert.Equal(0, avr.Mem[0x7A] & 0x40);  // conversion done
            Assert.Equal(512, avr.Mem[0x78] | avr.Mem[0x79] << 8);

            // AIN0 (PD6, pin 12) above AIN1 (PD7, pin 13) sets ACO, below clears it.
            avr.Pins.SetVoltage(12, 3.0);
            avr.Pins.SetVoltage(13, 1.0);
            avr.Tick(2);
            Assert.Equal(0x20, avr.Mem[0x50] & 0x20);
            avr.Pins.SetVoltage(13, 4.0);
            avr.Tick(2);
            Assert.Equal(0, avr.Mem[0x50] & 0x20);
        }

        [Fact]
        public void AdcConvertsAfterThePrescalerIsLoweredAndOnAChannelWithoutAPin()
        {
            var avr = new Avr(RJMP(-1));
            avr.Mem[0x7C] = 0x46;                   // ADMUX: AVcc reference, channel 6: no pin here
            avr.Mem[0x7A] = 0xC7;                   // ADCSRA: ADEN, ADSC, clock / 128
            avr.Tick(100);
            avr.Mem[0x7A] = 0xC1;                   // clock / 2 while the count is at 100
            avr.Tick(30 * 2);
            Assert.Equal(0, avr.Mem[0x7A] & 0x40);  // conversion done
            Assert.Equal(0, avr.Mem[0x78] | avr.Mem[0x79] << 8);
        }

        [Fact]
        public void EepromWriteStoresTheByteAndClosesTheMasterWriteEnable()
        {
            var avr = new Avr(
                LDI(16, 0x5A),
                OUT(0x20, 16),                  // EEDR
                0x9AFA,                         // SBI EECR, EEMPE
                0x9AF9,                         // SBI EECR, EEPE
                RJMP(-1));
            avr.RunTo(4);
            avr.Tick(20);
            Assert.Equal(0x5A, ((EEPROM)avr.Devices[DeviceManager.Devices.EEPROM])[0]);
            Assert.Equal(0, avr.Mem[0x3F] & 0x06);  // EEMPE and EEPE cleared
        }

        [Fact]
        public void WritingAOneClearsTheInterruptFlag()
        {
            var avr = new Avr(RJMP(-1));
            avr.Pins.SetVoltage(14, 5.0);           // PB0 (PCINT0, pin 14) changes
            Assert.Equal(0x01, avr.Mem[0x3B]);      // PCIFR: PCIF0
            avr.Mem[0x3B] = 0x01;
            Assert.Equal(0, avr.Mem[0x3B]);

            avr.Mem[0xC1] = 0x08;                   // UCSR0B: TXEN0
            avr.Mem[0xC6] = 0x41;                   // UDR0: sent at once, TXC0 set
            Assert.Equal(0x40, avr.Mem[0xC0] & 0x40);
            avr.Mem[0xC0] = 0x40;
            Assert.Equal(0, avr.Mem[0xC0] & 0x40);

            avr.Mem[0x60] = 0x50;                   // WDTCSR: WDCE, WDIE
            avr.Mem[0x60] = 0x50;                   // WDP 0 loaded while WDCE is open: 2048 cycles
            avr.Tick(2050 * 125);
            Assert.Equal(0x80, avr.Mem[0x60] & 0x80);   // WDIF
            avr.Mem[0x60] = 0x80;
            Assert.Equal(0, avr.Mem[0x60] & 0x80);
        }

        [Fact]
        public void Usart0SendsTheByteWrittenToUDR0()
        {
            var avr = new Avr(
                LDI(16, 0x08),
                0x9300, 0x00C1,                 // STS UCSR0B, R16: TXEN0
                LDI(17, 0x41),
                0x9120, 0x00C0,                 // wait: LDS R18, UCSR0A
                0xFF25,                         // SBRS R18, UDRE0
                RJMP(-4),
                0x9310, 0x00C6);                // STS UDR0, R17
            var usart = (USART0)avr.Devices[DeviceManager.Devices.USART0];
            var sent = new List<string>();
            bool txEnabled = false;
            // DeviceSim listens to both events.
            usart.EnabledChanged += (s, e) => txEnabled = e.TX;
            usart.DataSend += (s, e) => { sent.Add(e.data); e.sent = true; };

            avr.RunTo(10);

            Assert.True(txEnabled);
            Assert.Equal(new[] { "A" }, sent);
            Assert.Equal(0x40, avr.Mem[0xC0] & 0x40);   // TXC0
        }
    }
}
