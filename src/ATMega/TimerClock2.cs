/*
 * Emulates the 8-bit timer/counter 2 and maps its registers into the register file. It counts
 * either from the IO clock through a prescaler or, when AS2 is set, from changes on pin PB6. Each
 * step goes through TimerTick. TimerTick takes the generator matching the WGM bits, lets it
 * advance TCNT2 and set the output levels, and copies changed levels to PB3/PD3 when those pins
 * are outputs. It then raises compare and overflow interrupts and reports changed registers to
 * data memory. Program writes to OCR2A/OCR2B land in double buffers that the generators copy into
 * the live registers.
 */
using System;
using garvalin;
using ATMega;

namespace ATMega
{
    public class TimerClock2 : ClockedAVRDevice
    {

        /// <summary>
        /// The values are the 3-bit WGM field built by GetWFGMode; field values 4 and 6 have no
        /// member here.
        /// </summary>
        public enum WGMode
        {
            NORMAL = 0,
            PWM_PHASE_CORRECT = 1,
            CTC = 2,
            FAST_PWM = 3,
            PWM_PHASE_CORRECT_REGISTER = 5,
            FAST_PWM_REGISTER = 7
        }

        //prescaler tick counter
        private int tickCounter;


        /// <summary>
        /// Holds COM2A1..COM2B0 in bits 7..4 and WGM21/WGM20 in bits 1..0, which are exactly the
        /// bits set in the 0xF3 masks given in the constructor.
        /// </summary>
        private byte TCCR2A;

        //4 high bits of an 8-bit register
        private const int COM2A1 = 7;
        private const int COM2A0 = 6;
        private const int COM2B1 = 5;
        private const int COM2B0 = 4;

        /* 2 lower bits of an 8-bit register.
         * Together with WGM22 of TCCR2B they form a combined mode field of 3 bits total.
        */
        private const int WGM21 = 1;
        private const int WGM20 = 0;

        /// <summary>
        /// Holds FOC2A, FOC2B, WGM22 and CS22..CS20; the low three bits choose the prescaler in
        /// Tick.
        /// </summary>
        private byte TCCR2B;

        internal const int FOC2A = 7;
        internal const int FOC2B = 6;
        internal const int WGM22 = 3;
        //clock selector bit 2,1,and 0
        internal const int CS22 = 2;
        internal const int CS21 = 1;
        internal const int CS20 = 0;

        /// <summary>
        /// The current count, advanced by the generator inside TimerTick or set directly by a
        /// program write.
        /// </summary>
        private byte TCNT2;

        //Double buffer holding the new value of OCR2A in the next update cycle.
        private byte OCR2A_DB;
        private byte OCR2B_DB;
        /// <summary>
        /// These are the live compare values that the generators and the flag checks in TimerTick
        /// compare TCNT2 against; program reads and writes go to the _DB buffers instead.
        /// </summary>
        private byte OCR2A;
        private byte OCR2B;
        /// <summary>
        /// Enable bits for the three timer 2 interrupts; an interrupt is made pending only when its
        /// bit here and its flag in TIFR2 are both set.
        /// </summary>
        private byte TIMSK2;
        private const int OCIE2B = 2;
        private const int OCIE2A = 1;
        private const int TOIE2 = 0;

        /// <summary>
        /// Flags are set by TimerTick and the generator; they are cleared by the delegates handed
        /// to the interrupt controller or by a program write.
        /// </summary>
        private byte TIFR2;
        internal const int OCF2B = 2;
        internal const int OCF2A = 1;
        internal const int TOV2 = 0;

        //This is an 8-bit register for async control and status
        private byte ASSR;
        private const int EXCLK = 6;
        /// <summary>
        /// While AS2 is set, Tick ignores the IO clock and TimerTick runs from TOSC1Change instead.
        /// </summary>
        private const int AS2 = 5;
        private const int TCN2UB = 4;
        private const int OCR2AUB = 3;
        private const int OCR2BUB = 2;
        private const int TCR2AUB = 1;
        private const int TCR2BUB = 0;

        // General Timer Control
        private byte GTCCR;
        private const int TSM = 7;
        private const int PSRASY = 1;
        private const int PSRSYNC = 0;


        // Power Reduction Register
        private byte PRR;
        /// <summary>
        /// While PRTIM2 is set in PRR, TimerTick returns at once and the timer does not count.
        /// </summary>
        private const int PRTIM2 = 6;

        /// <summary>
        /// These are resolved once in the constructor: ports supplies pin directions, controller
        /// takes pending interrupts, and memory is told about changed registers.
        /// </summary>
        private IOPorts ports;
        private InterruptController controller;
        private DataMemory memory;

        /// <summary>
        /// Supplies the current OC2A (PB3) and OC2B (PD3) levels before each step and receives the
        /// levels that changed.
        /// </summary>
        private ATMegaPins pins;

        //Byte holds the 3 Bits of WGM in the 2 low bits of TCCR2A and WGM22 of TCCR2B
        private WGMode GetWFGMode()
        {
            // Example: WGM20 and WGM21 set in TCCR2A with WGM22 set in TCCR2B gives 0b111 = 7,
            // FAST_PWM_REGISTER; WGM21 alone gives 2, CTC.
            int mode = 0;
            if (BitField.Get(TCCR2A, WGM20))
                BitField.Set(ref mode, 0);
            if (BitField.Get(TCCR2A, WGM21))
                BitField.Set(ref mode, 1);
            if (BitField.Get(TCCR2B, WGM22))
                BitField.Set(ref mode, 2);
            return (WGMode)mode;
        }
        /// <summary>
        /// Registers handlers for every timer 2 register address, then subscribes Tick to the IO
        /// clock and TOSC1Change to pin PB6. Both clock paths are therefore live, and the AS2 bit
        /// decides which one actually counts.
        /// </summary>
        public TimerClock2(DeviceManager deviceManager, RegisterFile f, ClockSource clockSource, ATMegaPins pins)
            : base()
        {
            this.deviceManager = deviceManager;
            this.pins = pins;

            ports = (IOPorts)deviceManager[DeviceManager.Devices.IO_PORTS];
            controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
            memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];

            /* ************************************************************************* */
            /* 17.9.1. TCCR2A Timer/Counter2 Control Register A - Page 140							 */
            f.getRegister(0xb0).makeReadWriteRegister(new RegisterReadHandler(TCCR2A_RD), 0xF3, new RegisterWriteHandler(TCCR2A_WR), 0xF3);

            /* ************************************************************************* */
            /* ************************************************************************* */
            /* 17.9.2. TCCR2B Timer/Conter Control Register B - Page 145								 */
            {
                // FOC2A and FOC2B always read back as 0; writes to them go through the handlers
                // that store them only in NORMAL or CTC mode.
                f.getRegister(0xb1).registerBitReadHandler(FOC2A, delegate(int bit) { return false; });
                f.getRegister(0xb1).registerBitWriteHandler(FOC2A, TCCR2BFOC2A_WR);
                f.getRegister(0xb1).registerBitReadHandler(FOC2B, delegate(int bit) { return false; });
                f.getRegister(0xb1).registerBitWriteHandler(FOC2B, TCCR2BFOC2B_WR);
                // Bits 0..3 are CS20, CS21, CS22 and WGM22, which are read and written straight
                // through; bits 4 and 5 get no handler here.
                for (int i = 0; i <= 3; i++)
                {
                    f.getRegister(0xb1).registerBitReadHandler(i, TCCR2B_RD);
                    f.getRegister(0xb1).registerBitWriteHandler(i, TCCR2B_WR);
                }
            }
            /* ************************************************************************* */
            /* ************************************************************************* */
            /* 17.9.5. TCNT2 Timer/Counter2 - page 148													 */
            f.getRegister(0xb2).makeReadWriteRegister(new RegisterReadHandler(TCNT2_RD),
                new RegisterWriteHandler(TCNT2_WR));
            /* ************************************************************************* */

            // 17.9.6./7. OCR2A/B Output Compare Register A and B - Page 148-148
            f.getRegister(0xb3).makeReadWriteRegister(OCR2A_RD, OCR2A_WR);
            f.getRegister(0xb4).makeReadWriteRegister(OCR2B_RD, OCR2B_WR);


            /* ************************************************************* */
            /* 17.9.10. TIMSK2 - Timer/Counter2 Interrupt Mask Register - Page 151	*/
            f.getRegister(0x70).makeReadWriteRegister(TIMSK2_RD, 0x07, TIMSK2_WR, 0x07);
            /* ************************************************************* */

            /* ************************************************************* */
            /* 17.9.11. TIFR2 - Timer/Counter2 Interrupt Flag Register - Page 151	*/
            f.getRegister(0x37).makeInterruptFlagRegister(TIFR2_RD, 0x07, TIFR2_WR, 0x07);
            /* ************************************************************* */

            /* ************************************************************* */
            /* 17.9.8. ASSR - Asynchronous Status Register - page 149			*/
            f.getRegister(0xb6).registerBitReadHandler(EXCLK, ASSR_RD);
            f.getRegister(0xb6).registerBitWriteHandler(EXCLK, ASSR_WR);
            f.getRegister(0xb6).registerBitReadHandler(AS2, ASSR_RD);
            f.getRegister(0xb6).registerBitWriteHandler(AS2, ASSR_WR);
            // Only EXCLK and AS2 get write handlers; the update-busy bits TCN2UB..TCR2BUB only
            // have read handlers.
            f.getRegister(0xb6).registerBitReadHandler(TCN2UB, ASSR_RD);
            f.getRegister(0xb6).registerBitReadHandler(OCR2AUB, ASSR_RD);
            f.getRegister(0xb6).registerBitReadHandler(OCR2BUB, ASSR_RD);
            f.getRegister(0xb6).registerBitReadHandler(TCR2AUB, ASSR_RD);
            f.getRegister(0xb6).registerBitReadHandler(TCR2BUB, ASSR_RD);
            /* ************************************************************* */

            /* ************************************************************* */
            /* 17.9.10. GTCCR - General Timer Control Register - Page 144 */
            f.getRegister(0x43).registerBitReadHandler(PSRSYNC, PSRSYNC_RD);
            f.getRegister(0x43).registerBitWriteHandler(PSRSYNC, PSRSYNC_WR);
            f.getRegister(0x43).registerBitReadHandler(PSRASY, GTCCR_RD);
            f.getRegister(0x43).registerBitWriteHandler(PSRASY, GTCCR_WR);
            f.getRegister(0x43).registerBitReadHandler(TSM, TSM_RD);
            // Writes to TSM are discarded, so TSM keeps whatever value GTCCR already holds.
            f.getRegister(0x43).registerBitWriteHandler(TSM, delegate(bool content) { });
            /* ************************************************************* */

            /* ************************************************************* */
            /* 12.11.3. PRR Power Reduction Register PRTIM2 - Page 60 */
            f.getRegister(0x64).registerBitReadHandler(PRTIM2, PRR_RD);
            f.getRegister(0x64).registerBitWriteHandler(PRTIM2, PRR_WR);
            /* ************************************************************* */

            //Timer 2 pulses from the IO clock
            ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent += new AbstractClock.Tick(Tick);
            //Asynchronous clocking from pin TOSC1
            pins.AddHandler(ATMegaPins.Pins.PB6, TOSC1Change);
        }
        /// <summary>
        /// Zeroes the live registers listed here; fields not listed keep their values.
        /// </summary>
        public override void Reset()
        {
            TCCR2A = 0;
            TCCR2B = 0;
            TCNT2 = 0;
            OCR2A = 0;
            OCR2B = 0;
            TIMSK2 = 0;
            TIFR2 = 0;
            ASSR = 0;
            GTCCR = 0;
        }
        private void TimerTick()
        {
            if (BitField.Get(PRR, PRTIM2))
                return;

            // These snapshots are compared at the end of the step, so data memory hears only about
            // registers that this step changed.
            byte oldTCCR2A = TCCR2A;
            byte oldTCCR2B = TCCR2B;

            byte oldTCNT2 = TCNT2;
            byte oldOCR2A = OCR2A;
            byte oldOCR2B = OCR2B;

            byte oldTIMSK2 = TIMSK2;
            byte oldTIFR2 = TIFR2;

            // The generator starts from the pins' current levels, so TOGGLE flips whatever PB3
            // shows at that moment.
            garvalin.PowerLevel OC2A = pins[ATMegaPins.Pins.PB3];
            garvalin.PowerLevel OC2B = pins[ATMegaPins.Pins.PD3];

            WGMode mode = GetWFGMode();
            bool OCA2Changed;
            bool OCB2Changed;
            // The WGM bits are read again on every step, so a mode change takes effect on the next
            // counted tick and the counter value carries over unchanged.
            WafeFormBuilder2.Instance()[mode].Tick(TCCR2A, ref TCCR2B, ref TCNT2, OCR2A_DB, OCR2B_DB, ref OCR2A,
                ref OCR2B, ref TIFR2, ref OC2A, out OCA2Changed, ref OC2B, out OCB2Changed);
            // A level is written to a pin only when the generator reports a change and the port
            // bit is set as an output; otherwise the pin keeps its level.
            if((OCA2Changed) && (ports.GetDirection(IOPorts.Port.B, 3) == IOPorts.Direction.OUTPUT))
                pins[ATMegaPins.Pins.PB3] = OC2A;
            if ((OCB2Changed) && (ports.GetDirection(IOPorts.Port.D, 3) == IOPorts.Direction.OUTPUT))
                pins[ATMegaPins.Pins.PD3] = OC2B;

            //OCF2A and OCF2B raise Interrupt
            if (TCNT2 == OCR2A)
                BitField.Set(ref TIFR2, OCF2A);
            if (TCNT2 == OCR2B)
                BitField.Set(ref TIFR2, OCF2B);

            // Each enabled and flagged interrupt is made pending and handed a delegate that clears
            // only its own flag, so the flag stays set until that delegate runs or the program
            // writes TIFR2.
            if (BitField.Get(TIMSK2, OCIE2B) && BitField.Get(TIFR2, OCF2B))
            {
                controller.SetPending(InterruptController.InterruptVectors.TIMER2_COMPB);
                controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER2_COMPB, delegate
                {
                    BitField.Clear(ref TIFR2, OCF2B);
                });
            }
            // Each of these checks reads only its own mask and flag bit, so their order does not
            // change which interrupts become pending.
            if (BitField.Get(TIMSK2, OCIE2A) && BitField.Get(TIFR2, OCF2A))
            {
                controller.SetPending(InterruptController.InterruptVectors.TIMER2_COMPA);
                controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER2_COMPA, delegate
                {
                    BitField.Clear(ref TIFR2, OCF2A);
                });
            }
            if (BitField.Get(TIMSK2, TOIE2) && BitField.Get(TIFR2, TOV2))
            {
                controller.SetPending(InterruptController.InterruptVectors.TIMER2_OVF);
                controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER2_OVF, delegate
                {
                    BitField.Clear(ref TIFR2, TOV2);
                });
            }

            // The addresses passed here are the same register-file addresses mapped in the
            // constructor.
            if (oldTCCR2A != TCCR2A)
                memory.IndicateRegisterChange(0xb0);

            if (oldTCCR2B != TCCR2B)
                memory.IndicateRegisterChange(0xb1);

            if (oldTCNT2 != TCNT2)
                memory.IndicateRegisterChange(0xb2);

            if (oldOCR2A != OCR2A)
                memory.IndicateRegisterChange(0xb3);

            if (oldOCR2B != OCR2B)
                memory.IndicateRegisterChange(0xb4);

            if (oldTIMSK2 != TIMSK2)
                memory.IndicateRegisterChange(0x70);

            if (oldTIFR2 != TIFR2)
                memory.IndicateRegisterChange(0x37);
        }

        /// <summary>
        /// Counts one step per call from the PB6 handler, but only while AS2 selects the
        /// asynchronous clock; the before and after levels are not used.
        /// </summary>
        private void TOSC1Change(garvalin.PowerLevel before, garvalin.PowerLevel after)
        {
            if (!BitField.Get(ASSR, AS2))
                return;
            TimerTick();
        }
        /// <summary>
        /// Runs on each IO clock tick. Clock select 0 stops the timer, 1 steps on every tick, and
        /// 2..7 divide by 8, 32, 64, 128, 256 and 1024 using tickCounter.
        /// </summary>
        public override void Tick()
        {
            if (BitField.Get(ASSR, AS2))
                return;
            //this is a 3-bit field
            int cs = TCCR2B & 0x07;
            // cs holds CS22..CS20, the low three bits of TCCR2B, so it is always in 0..7 and every
            // value has a case.
            switch (cs)
            {
                case 0:
                    {
                        //clock off
                        return;
                    }
                case 1:
                    {
                        //no prescaling
                        TimerTick();
                        break;
                    }
                case 2:
                    {
                        if (tickCounter == UInt16.MaxValue)
                            tickCounter = 8;
                        // Trace for divider 8: a tick that finds tickCounter at 0 steps the timer
                        // and reloads 8. The decrement below makes it 7, and seven more ticks
                        // bring it back to 0, so the timer steps once every 8 ticks.
                        if (tickCounter == 0)
                        {
                            TimerTick();
                            tickCounter = 8;
                        }
                        break;
                    }
                case 3:
                    {
                        if (tickCounter == UInt16.MaxValue)
                            tickCounter = 32;
                        if (tickCounter == 0)
                        {
                            TimerTick();
                            tickCounter = 32;
                        }
                        break;
                    }
                case 4:
                    {
                        if (tickCounter == UInt16.MaxValue)
                            tickCounter = 64;
                        if (tickCounter == 0)
                        {
                            TimerTick();
                            tickCounter = 64;
                        }
                        break;
                    }
                case 5:
                    {
                        if (tickCounter == UInt16.MaxValue)
                            tickCounter = 128;
                        if (tickCounter == 0)
                        {
                            TimerTick();
                            tickCounter = 128;
                        }
                        break;
                    }
                case 6:
                    {
                        if (tickCounter == UInt16.MaxValue)
                            tickCounter = 256;
                        if (tickCounter == 0)
                        {
                            TimerTick();
                            tickCounter = 256;
                        }
                        break;
                    }
                case 7:
                    {
                        if (tickCounter == UInt16.MaxValue)
                            tickCounter = 1024;
                        if (tickCounter == 0)
                        {
                            TimerTick();
                            tickCounter = 1024;
                        }
                        break;
                    }
            }
            // The clamp holds the counter at 0 while running with no prescaling, so a later switch
            // to a divider steps on its first tick.
            tickCounter--;
            if (tickCounter < 0)
                tickCounter = 0;
        }


        private byte TCCR2A_RD()
        {
            return TCCR2A;
        }
        private void TCCR2A_WR(byte content)
        {
            TCCR2A = content;
        }

        /// <summary>
        /// The force-compare bit is stored only in NORMAL and CTC modes; in any PWM mode the write
        /// is dropped.
        /// </summary>
        private void TCCR2BFOC2A_WR(int bit, bool value)
        {
            if ((GetWFGMode() == WGMode.CTC) || (GetWFGMode() == WGMode.NORMAL))
                BitField.Set(ref TCCR2B, bit, value);
        }
        private void TCCR2BFOC2B_WR(int bit, bool value)
        {
            if ((GetWFGMode() == WGMode.CTC) || (GetWFGMode() == WGMode.NORMAL))
                BitField.Set(ref TCCR2B, bit, value);
        }

        private bool TCCR2B_RD(int bit)
        {
            return BitField.Get(TCCR2B, bit);
        }
        private void TCCR2B_WR(int bit, bool value)
        {
            BitField.Set(ref TCCR2B, bit, value);
        }
        private byte TCNT2_RD()
        {
            return TCNT2;
        }
        private void TCNT2_WR(byte content)
        {
            TCNT2 = content;
        }

        /// <summary>
        /// Reads return the buffered value last written, not the live OCR2A the generator is
        /// currently comparing against.
        /// </summary>
        private byte OCR2A_RD()
        {
            return OCR2A_DB;
        }
        /// <summary>
        /// Writes land in the buffer, and the generator moves the value into OCR2A at its own
        /// update point: when TCNT2 is zero in fast PWM, or at TOP in phase-correct PWM.
        /// </summary>
        private void OCR2A_WR(byte content)
        {
            OCR2A_DB = content;
        }
        private byte OCR2B_RD()
        {
            return OCR2B_DB;
        }
        private void OCR2B_WR(byte content)
        {
            OCR2B_DB = content;
        }

        private byte TIMSK2_RD()
        {
            return TIMSK2;
        }
        private void TIMSK2_WR(byte content)
        {
            TIMSK2 = content;
        }

        private byte TIFR2_RD()
        {
            return TIFR2;
        }
        private void TIFR2_WR(byte content)
        {
            TIFR2 = content;
        }


        private bool ASSR_RD(int bit)
        {
            return BitField.Get(ASSR, bit);
        }
        private void ASSR_WR(int bit, bool value)
        {
            BitField.Set(ref ASSR, bit, value);
        }

        private bool PSRSYNC_RD()
        {
            return BitField.Get(GTCCR, PSRSYNC);
        }
        private void PSRSYNC_WR(bool content)
        {
            BitField.Set(ref GTCCR, PSRSYNC, content);
        }

        /// <summary>
        /// The bit argument is ignored and the handler always uses PSRASY, the only bit it is
        /// registered for.
        /// </summary>
        private bool GTCCR_RD(int bit)
        {
            return BitField.Get(GTCCR, PSRASY);
        }
        private void GTCCR_WR(int bit, bool value)
        {
            BitField.Set(ref GTCCR, PSRASY, value);
        }

        private bool TSM_RD()
        {
            return BitField.Get(GTCCR, TSM);
        }

        private bool PRR_RD()
        {
            return BitField.Get(PRR, PRTIM2);
        }
        private void PRR_WR(bool content)
        {
            BitField.Set(ref PRR, PRTIM2, content);
        }
    }
}
