/*
 * Models a 16-bit timer/counter on an AVR-style simulator, with compare outputs, input capture and
 * interrupt flags. The constructor maps register-file slots to private read/write handlers,
 * subscribes Tick to the clkIO clock and T0Change to PD5 edges. Tick samples input capture on
 * every clock, then applies the clock-select prescaler and calls TimerTick. TimerTick runs one
 * step of the waveform logic selected by the WGM bits, drives PB1/PB2, sets compare flags, marks
 * interrupts pending and reports changed registers to data memory. Byte-wide access to the 16-bit
 * registers goes through one TEMP byte, so the order of high and low accesses matters while the
 * simulator runs.
 */
using System;
using garvalin;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace ATMega
{
    /// <summary>
    /// Timer/Counter1 model. It is driven by every clkIO tick, and by PD5 edges when an external
    /// clock is selected. The 8-bit register handlers route 16-bit access through the shared TEMP
    /// byte.
    /// </summary>
    internal class TimerClock1: ClockedAVRDevice
    {
        private byte TCCR1A;                        //Timer/Counter1 Control Register A
            private const int COM1A1 = 7;           //Bits
            private const int COM1A0 = 6;
            private const int COM1B1 = 5;
            private const int COM1B0 = 4;
            // const int COM1C... -> ATMega16 not supported
            private const int WGM11 = 1;            //WGM13 and WGM12 in TCCR1B
            private const int WGM10 = 0;
        
        private byte TCCR1B;                        //Timer/Counter1 Control Register B
            private const int ICNC1 = 7;            //Bits
            private const int ICES1 = 6;
            public  const int WGM13 = 4;
            private const int WGM12 = 3;
            private const int CS12 = 2;
            private const int CS11 = 1;
            private const int CS10 = 0;
        
        private byte TCCR1C;                        //Timer/Counter1 Control Register C
            internal const int FOC1A = 7;           //Bits
            internal const int FOC1B = 6;


        /// <summary>
        /// The live 16-bit count used by TimerTick and input capture; TCNT1H/TCNT1L below are only
        /// byte copies set by the access handlers.
        /// </summary>
        private ushort TCNT;                        //TCNT1 -> not in Register File
        /// <summary>
        /// Software writes to OCR1A land here. The OCR1A value compared against TCNT is only
        /// changed here through the waveform Tick ref parameter and Reset.
        /// </summary>
        private ushort OCR1A_DB;                    //Double Buffer OCR1A
        private ushort OCR1B_DB;                    //Double Buffer OCR1B
        private ushort OCR1A;                       //Output Compare Register A
        private ushort OCR1B;                       //Output Compare Register B
        private ushort ICR1;                        //Input Capture Register 1

        /// <summary>
        /// One latch shared by TCNT1, OCR1A, OCR1B and ICR1. Touching a different pair between a
        /// high and low access overwrites it.
        /// </summary>
        private byte TEMP;                          //16-Bit Timer 1 Register Access
        private byte TCNT1H;
        private byte TCNT1L;
        private byte OCR1AH;
        private byte OCR1AL;
        private byte OCR1BH;
        private byte OCR1BL;
        private byte ICR1H;
        private byte ICR1L;
        /// <summary>
        /// Set by TCNT1 writes while the simulator runs and cleared at the end of every TimerTick,
        /// so it is true only between such a write and the next timer step.
        /// </summary>
        internal bool TCNTBlocked { get; private set; }

        private byte TIMSK1;                        //Timer1 Interrupt Mask Register 1
            private const int ICIE1 = 5;            //Bits
            //const int OCIE1C ... -> ATMega16 not supported
            private const int OCIE1B = 2;
            private const int OCIE1A = 1;
            private const int TOIE1 = 0;

        private byte TIFR1;                         //Timer1 Interrupt Flag Register 1
        internal const int ICF1 = 5;                //Bits
        internal const int OCF1B = 2;
        internal const int OCF1A = 1;
        internal const int TOV1 = 0;

        /// <summary>
        /// Private copy holding only the PRTIM1 bit, maintained through bit handlers on register
        /// 100. When set, both Tick and TimerTick return at once.
        /// </summary>
        private byte PRR;                           //Location in PRR
            private const int PRTIM1 = 3;              



        /// <summary>
        /// Countdown of clkIO ticks for the prescaled clock selects. 65535 is the restart marker
        /// written by WriteTCCR1B.
        /// </summary>
        private int tickCounter = 0;


        private const int ACIC = 2;     //Bit for setting Analog Comparator as Input Capture Source (ACSR)

        private IOPorts ports;
        private InterruptController controller;
        private DataMemory memory;
        private AnalogComparator comparator;

        private ATMegaPins pins;
        /// <summary>
        /// Null until the first sample is taken. The first call of HandleInputCapture only records
        /// a value, so an edge cannot be detected on that call.
        /// </summary>
        private Nullable<PowerLevel> prevICP1;
        private Nullable<bool> prevACO;


        //Noise Canceler Support
        private PowerLevel currentPinExpectation;
        /// <summary>
        /// Starts at 4 so that the first filtered sample begins a new run.
        /// </summary>
        private int sameCounter = 4;        //No Signal Change 4 times in a row - 4 samples




        /// <summary>
        /// Values are the four WGM bits in the order WGM13..WGM10, as assembled by GetWFGMode.
        /// </summary>
        public enum WGMode
        {
            NORMAL = 0b0000,
            PWM_PHASE_CORRECT_8Bit = 0b0001,
            PWM_PHASE_CORRECT_9Bit = 0b0010,
            PWM_PHASE_CORRECT_10Bit = 0b0011,
            CTC = 0b0100,
            FAST_PWM_8Bit = 0b0101,
            FAST_PWM_9Bit = 0b0110,
            FAST_PWM_10Bit = 0b0111,
            PWM_PHASE_FREQUENCY_CORRECT_ICR = 0b1000,
            PWM_PHASE_FREQUENCY_CORRECT_OCR = 0b1001,
            PWM_PHASE_CORRECT_ICR = 0b1010,
            PWM_PHASE_CORRECT_OCR = 0b1011,
            CTC_ICR = 0b1100,
            FAST_PWM_ICR = 0b1110,
            FAST_PWM_OCR = 0b1111
        }

        /// <summary>
        /// The casts need the interrupt controller, IO ports, data memory and analog comparator to
        /// be held by the device manager already. The constructor then subscribes Tick to clkIO and
        /// T0Change to PD5.
        /// </summary>
        public TimerClock1(DeviceManager deviceManager, RegisterFile f, ClockSource clockSource, ATMegaPins pins)
            : base()
        {
            this.deviceManager = deviceManager;



            this.pins = pins;
            this.ports = (IOPorts)this.deviceManager[DeviceManager.Devices.IO_PORTS];
            this.controller = (InterruptController)this.deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
            this.memory = (DataMemory)this.deviceManager[DeviceManager.Devices.DATA_MEMORY];
            this.comparator = (AnalogComparator)this.deviceManager[DeviceManager.Devices.ANALOG_COMPARATOR];

            //Register Setup
            f.getRegister(128).makeReadWriteRegister(new RegisterReadHandler(ReadTCCR1A), (byte)243, new RegisterWriteHandler(WriteTCCR1A), (byte)243);
            // The masks match the bits defined above: 223 covers all TCCR1B bits except bit 5, and
            // 243 on TCCR1A covers COM1A1..COM1B0 and WGM11/WGM10.
            f.getRegister(129).makeReadWriteRegister(new RegisterReadHandler(ReadTCCR1B), (byte)223, new RegisterWriteHandler(WriteTCCR1B), (byte)223);
            // FOC1A and FOC1B always read as 0. Writes go through WriteFOC1A/WriteFOC1B.
            f.getRegister(130).registerBitReadHandler(FOC1A, new RegisterBitReadHandler((bit) => false));
            f.getRegister(130).registerBitWriteHandler(FOC1A, new RegisterBitWriteHandler(WriteFOC1A));
            f.getRegister(130).registerBitReadHandler(FOC1B, new RegisterBitReadHandler((bit) => false));
            f.getRegister(130).registerBitWriteHandler(FOC1B, new RegisterBitWriteHandler(WriteFOC1B));
            // Each 16-bit register uses two slots, high byte at the odd index and low byte at the
            // even one.
            f.getRegister(133).makeReadWriteRegister(new RegisterReadHandler(ReadTCNT1H), new RegisterWriteHandler(WriteTCNT1H));
            f.getRegister(132).makeReadWriteRegister(new RegisterReadHandler(ReadTCNT1L), new RegisterWriteHandler(WriteTCNT1L));
            f.getRegister(137).makeReadWriteRegister(new RegisterReadHandler(ReadOCR1AH), new RegisterWriteHandler(WriteOCR1AH));
            f.getRegister(136).makeReadWriteRegister(new RegisterReadHandler(ReadOCR1AL), new RegisterWriteHandler(WriteOCR1AL));
            f.getRegister(139).makeReadWriteRegister(new RegisterReadHandler(ReadOCR1BH), new RegisterWriteHandler(WriteOCR1BH));
            f.getRegister(138).makeReadWriteRegister(new RegisterReadHandler(ReadOCR1BL), new RegisterWriteHandler(WriteOCR1BL));
            f.getRegister(135).makeReadWriteRegister(new RegisterReadHandler(ReadICR1H), new RegisterWriteHandler(WriteICR1H));
            f.getRegister(134).makeReadWriteRegister(new RegisterReadHandler(ReadICR1L), new RegisterWriteHandler(WriteICR1L));
            // Mask 39 covers bits 5, 2, 1 and 0: ICIE1/OCIE1B/OCIE1A/TOIE1 in TIMSK1 and
            // ICF1/OCF1B/OCF1A/TOV1 in TIFR1.
            f.getRegister(111).makeReadWriteRegister(new RegisterReadHandler(ReadTIMSK1), (byte)39, new RegisterWriteHandler(WriteTIMSK1), (byte)39);
            f.getRegister(54).makeInterruptFlagRegister(new RegisterReadHandler(ReadTIFR1), (byte)39, new RegisterWriteHandler(WriteTIFR1), (byte)39);

            //PRR Setup
            f.getRegister(100).registerBitReadHandler(PRTIM1, new RegisterBitReadHandler1(ReadPRTIM1));
            // Only the PRTIM1 bit of register 100 is taken over; the other bits are left to other
            // handlers.
            f.getRegister(100).registerBitWriteHandler(PRTIM1, new RegisterBitWriteHandler1(WritePRTIM1));



            //Register Clock Ticker
            ((IOClock)clockSource.getClock(ClockSource.Clocks.clkIO)).tickEvent += new AbstractClock.Tick(Tick);

            //Register Pin Change Handler
            pins.AddHandler(ATMegaPins.Pins.PD5, new ATMegaPins.Change(T0Change));


            TCNTBlocked = false;

        }

        /// <summary>
        /// Assembles the 4-bit mode from two control registers. WGM11=1, WGM10=0, WGM12=1 and
        /// WGM13=1 give 0b1110, which is FAST_PWM_ICR.
        /// </summary>
        internal static WGMode GetWFGMode(byte TCCR1A, byte TCCR1B)
        {
            int temp = 0;
            if (BitField.Get(TCCR1A, WGM10) == true) BitField.Set(ref temp, 0);
            if (BitField.Get(TCCR1A, WGM11) == true) BitField.Set(ref temp, 1);
            if (BitField.Get(TCCR1B, WGM12) == true) BitField.Set(ref temp, 2);
            if (BitField.Get(TCCR1B, WGM13) == true) BitField.Set(ref temp, 3);
            return (WGMode)temp;
        }


        //TIMER/COUNTER1 TICK

        private void TimerTick()
        {
            //Power Reduction Check
            if (BitField.Get(PRR, PRTIM1) == true)
                return;



            //The Register Changed?
            byte TCCR1AOld = TCCR1A;
            // Snapshot taken before the waveform step, which can change TCCR1C and TIFR1 through
            // ref parameters. The end of the method compares against it.
            byte TCCR1BOld = TCCR1B;
            byte TCCR1COld = TCCR1C;
            byte TCNT1HOld = TCNT1H;
            byte TCNT1LOld = TCNT1L;
            byte OCR1AHOld = OCR1AH;
            byte OCR1ALOld = OCR1AL;
            byte OCR1BHOld = OCR1BH;
            byte OCR1BLOld = OCR1BL;
            byte ICR1HOld = ICR1H;
            byte ICR1LOld = ICR1L;
            byte TIMSK1Old = TIMSK1;
            byte TIFR1Old = TIFR1;

            //Get current Pin Status
            PowerLevel pb1 = pins[ATMegaPins.Pins.PB1];
            // Current pin levels are passed by ref. The waveform step returns new levels plus a
            // flag for each pin saying whether its compare output should be driven.
            PowerLevel pb2 = pins[ATMegaPins.Pins.PB2];


            //WFG-Logic Execution
            WaveFormBuilder1.Instance()[GetWFGMode(TCCR1A, TCCR1B)].Tick(TCCR1A, TCCR1B, ref TCCR1C, ref TCNT, ICR1, OCR1A_DB, OCR1B_DB,
                ref OCR1A, ref OCR1B, ref TIFR1, ref pb1, out bool pb1SetCompare, ref pb2, out bool pb2SetCompare);


            //Set Oc1A/Oc1B according to WGM-Mode

            if (pb1SetCompare == true && ports.GetDirection(IOPorts.Port.B, 1) == IOPorts.Direction.OUTPUT)                
                pins[ATMegaPins.Pins.PB1] = pb1;

            // The new level reaches a pin only when the waveform step asks for it and that port B
            // bit is configured as an output.
            if (pb2SetCompare == true && ports.GetDirection(IOPorts.Port.B, 2) == IOPorts.Direction.OUTPUT)
                pins[ATMegaPins.Pins.PB2] = pb2;
                

            //Check Compare-Matches
            if (TCNT == OCR1A) BitField.Set(ref TIFR1, OCF1A);
            // Compare flags are set whenever the count equals the active OCR1A/OCR1B, not the
            // double-buffered values, after the waveform step has updated TCNT.
            if (TCNT == OCR1B) BitField.Set(ref TIFR1, OCF1B);



            //Raise pending interrupts

            if (BitField.Get(TIFR1, ICF1) == true && BitField.Get(TIMSK1, ICIE1) == true)
            {
                // A flag raises its interrupt only if its mask bit is set. The registered clearer
                // lets the controller clear that flag when the vector is handled.
                controller.SetPending(InterruptController.InterruptVectors.TIMER1_CAPT);
                controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER1_CAPT, new InterruptController.Clearer(ClearICF1));
            }

            if (BitField.Get(TIFR1, OCF1A) == true && BitField.Get(TIMSK1, OCIE1A) == true)
            {
                controller.SetPending(InterruptController.InterruptVectors.TIMER1_COMPA);
                controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER1_COMPA, new InterruptController.Clearer(ClearOCF1A));
            }

            if (BitField.Get(TIFR1, OCF1B) == true && BitField.Get(TIMSK1, OCIE1B) == true)
            {
                controller.SetPending(InterruptController.InterruptVectors.TIMER1_COMPB);
                controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER1_COMPB, new InterruptController.Clearer(ClearOCF1B));
            }

            if (BitField.Get(TIFR1, TOV1) == true && BitField.Get(TIMSK1, TOIE1) == true)
            {
                controller.SetPending(InterruptController.InterruptVectors.TIMER1_OVF);
                controller.setIntVecClearer(InterruptController.InterruptVectors.TIMER1_OVF, new InterruptController.Clearer(ClearTOV1));
            }



            //Release TCNT-Clock
            TCNTBlocked = false;


            //Inform DM-Actor about Changes
            if (TCCR1AOld != TCCR1A) memory.IndicateRegisterChange(0x80);
            // Reported addresses equal the register-file indices used in the constructor, e.g.
            // 0x80 is 128 (TCCR1A) and 0x36 is 54 (TIFR1).
            if (TCCR1BOld != TCCR1B) memory.IndicateRegisterChange(0x81);
            if (TCCR1COld != TCCR1C) memory.IndicateRegisterChange(0x82);
            if (TCNT1HOld != TCNT1H) memory.IndicateRegisterChange(0x85);
            if (TCNT1LOld != TCNT1L) memory.IndicateRegisterChange(0x84);
            if (OCR1AHOld != OCR1AH) memory.IndicateRegisterChange(0x89);
            if (OCR1ALOld != OCR1AL) memory.IndicateRegisterChange(0x88);
            if (OCR1BHOld != OCR1BH) memory.IndicateRegisterChange(0x8B);
            if (OCR1BLOld != OCR1BL) memory.IndicateRegisterChange(0x8A);
            if (ICR1HOld != ICR1H) memory.IndicateRegisterChange(0x87);
            if (ICR1LOld != ICR1L) memory.IndicateRegisterChange(0x86);
            if (TIMSK1Old != TIMSK1) memory.IndicateRegisterChange(0x6F);
            if (TIFR1Old != TIFR1) memory.IndicateRegisterChange(0x36);
        }



        //Input Capture

        private void HandleInputCapture ()
        {
            // Always overwritten from ICES1 before it is used.
            bool ICPRising = true;       //Edge Selection

            PowerLevel currICP;
            PowerLevel prevICP;

            // When ACIC is set in the comparator's ACSR, its ACO output replaces PB0 as the
            // capture source.
            if (BitField.Get(comparator.ACSR, ACIC) == true)
            {
                //Analog-Comparator - Output as Input Capture Source

                if (prevACO.HasValue == false)
                {
                    // First sample for this source is only recorded; detection starts on the next
                    // call.
                    prevACO = BitField.Get(comparator.ACSR, AnalogComparator.ACO);
                    return;
                }

                currICP = BitField.Get(comparator.ACSR, AnalogComparator.ACO) == false ? PowerLevel.LOW : PowerLevel.HIGH;
                prevICP = prevACO.Value == false ? PowerLevel.LOW : PowerLevel.HIGH;
            }
            else
            {
                //Normal Pin-Usage -> PINB0

                if (prevICP1.HasValue == false)
                {
                    prevICP1 = pins[ATMegaPins.Pins.PB0];
                    return;
                }

                currICP = pins[ATMegaPins.Pins.PB0];
                prevICP = prevICP1.Value;
            }



            //Noise Canceler Support
            if (BitField.Get(TCCR1B, ICNC1) == true)
            {
                // The filter needs four samples in a row to match the first one. Any sample that
                // differs starts a new run from that sample, and the returns below leave prevICP1/prevACO
                // unchanged until the fourth sample. A sequence such as H,H,H,H reaches 4. Once 4
                // is reached, the next sample starts a new run.
                if (sameCounter == 4)
                {
                    //First Edge
                    currentPinExpectation = currICP;
                    sameCounter = 1;
                }
                else
                {
                    //This nedge is not the first or the last one
                    if (currICP == currentPinExpectation) sameCounter++;
                    else { currentPinExpectation = currICP; sameCounter = 1; }
                }

                // Example: previous level L, then samples H,H,H,H. The fourth sample reaches 4,
                // and the comparison below uses the level from before the run (L) against H, so it
                // detects a rising edge.
                if (sameCounter != 4) return;
            }



            bool capture = false;
            // ICES1=1 detects a rising edge, 0 a falling one.
            ICPRising = BitField.Get(TCCR1B, ICES1);

            //ICES=0 ICP will be falling
            //ICES=1 ICP will be rising
            if (ICPRising == false && prevICP == PowerLevel.HIGH && currICP == PowerLevel.LOW)
            {
                capture = true;
            }
            else if (ICPRising == true && prevICP == PowerLevel.LOW && currICP == PowerLevel.HIGH)
            {
                capture = true;
            }

            if (capture == true)
            {
                // On capture the current count is copied into ICR1 and ICF1 is set. TimerTick
                // raises the interrupt later if ICIE1 is set.
                ICR1 = TCNT;
                BitField.Set(ref TIFR1, ICF1);
            }


            // Both histories are refreshed on every completed call, whichever source is selected,
            // so switching ACIC compares against a recent sample.
            prevACO = BitField.Get(comparator.ACSR, AnalogComparator.ACO);
            prevICP1 = pins[ATMegaPins.Pins.PB0];
        }



        //External Clock Source of TIMER/COUNTER1 - Pin Change Handler

        private void T0Change(PowerLevel before, PowerLevel after)
        {
            // Clock select 6 counts on falling PD5 edges and 7 on rising edges. With these
            // settings, Tick below neither prescales nor steps the counter.
            if ((TCCR1B & 7) == 6 && before == PowerLevel.HIGH && after == PowerLevel.LOW)
            {
                // This is the only path by which clock selects 6 and 7 advance the timer. Input
                // capture is not sampled here.
                TimerTick();
            }

            if ((TCCR1B & 7) == 7 && before == PowerLevel.LOW && after == PowerLevel.HIGH)
            {
                TimerTick();
            }
        }



        // ************** Internal Clock Tick - Event  *************

        public override void Tick()
        {
            //Power Reduction Check
            if (BitField.Get(PRR, PRTIM1) == true)
                return;



            //Handle Input Capture
            HandleInputCapture();



            //Not every internal tick raises the timer-tick
            switch (TCCR1B & 7)
            {
                // Returns before the decrement, so tickCounter is frozen while the clock is
                // stopped.
                case 0:         //No Clock Source
                    return;
                case 1:         //clkIO/1
                    TimerTick();
                    break;
                case 2:         //clkIO/8
                    // Trace after writing clock select 2: the marker 65535 becomes 8 and is
                    // decremented to 7. It reaches 0 after the 8th tick, so the 9th clkIO tick
                    // calls TimerTick, and after that every 8th tick does.
                    if (tickCounter == 65535/*-1 as unsigned*/) tickCounter = 8;
                    if (tickCounter == 0)
                    {
                        TimerTick();
                        tickCounter = 8;
                    }
                    else
                    {     //No Timer-Ticks
                    }

                    break;
                case 3:         //clkIO/64
                    if (tickCounter == 65535/*-1 as unsigned*/) tickCounter = 64;
                    if (tickCounter == 0)
                    {
                        TimerTick();
                        tickCounter = 64;
                    }
                    else
                    {     //No Timer-Ticks
                    }

                    break;
                case 4:         //clkIO/256
                    if (tickCounter == 65535/*-1 as unsigned*/) tickCounter = 256;
                    if (tickCounter == 0)
                    {
                        TimerTick();
                        tickCounter = 256;
                    }
                    else
                    {     //No Timer-Ticks
                    }

                    break;
                case 5:         //clkIO/1024
                    if (tickCounter == 65535/*-1 as unsigned*/) tickCounter = 1024;
                    if (tickCounter == 0)
                    {
                        TimerTick();
                        tickCounter = 1024;
                    }
                    else
                    {     //No Timer-Ticks
                    }
                    break;
            }
            // Also runs for selects 1, 6 and 7, where the counter is not used. A later WriteTCCR1B
            // with a nonzero select restarts it through the marker.
            tickCounter -= 1;
        }



        // *************** Reset Device ****************

        public override void Reset()
        {
            // Clears the timer registers and TEMP. PRR, tickCounter, the capture histories, the
            // noise filter and TCNTBlocked keep their values.
            TCCR1A = 0;
            TCCR1B = 0;
            TCCR1C = 0;
            TCNT1H = 0;
            TCNT1L = 0;
            OCR1AH = 0;
            OCR1AL = 0;
            OCR1BH = 0;
            OCR1BL = 0;
            ICR1H = 0;
            ICR1L = 0;
            TIMSK1 = 0;
            TIFR1 = 0;

            TCNT = 0;
            OCR1A = 0;
            OCR1B = 0;
            OCR1A_DB = 0;
            OCR1B_DB = 0;
            ICR1 = 0;

            TEMP = 0;
        }



        //TIMER/COUNTER1 - REGISTER BRIDGING



        //TCCR1A - Timer/Counter1 Control Register A - 0x80

        private byte ReadTCCR1A()
        {
            return TCCR1A;
        }
        private void WriteTCCR1A(byte content)
        {
            TCCR1A = content;
        }



        //TCCR1B - Timer/Counter1 Control Register B - 0x81

        private byte ReadTCCR1B()
        {
            return TCCR1B;
        }
        private void WriteTCCR1B(byte content)
        {
            // Any nonzero clock select restarts the prescaler countdown. Writing select 0 leaves
            // tickCounter as it was.
            if (BitField.Get(content, CS10) || BitField.Get(content, CS11) || BitField.Get(content, CS12))
                tickCounter = 65535;
            TCCR1B = content;
        }



        //TCCR1C - Timer/Counter1 Control Register C - 0x82

        private void WriteFOC1A(int bit, bool value)
        {
            // The force bit is stored only in NORMAL or CTC mode; in other modes the write has no
            // effect.
            if (GetWFGMode(TCCR1A, TCCR1B) == WGMode.CTC || GetWFGMode(TCCR1A, TCCR1B) == WGMode.NORMAL)
                BitField.Set(ref TCCR1C, bit, value);
        }

        private void WriteFOC1B(int bit, bool value)
        {
            // Same as FOC1A, but CTC_ICR mode is also accepted.
            if (GetWFGMode(TCCR1A, TCCR1B) == WGMode.CTC ||
                GetWFGMode(TCCR1A, TCCR1B) == WGMode.NORMAL ||
                GetWFGMode(TCCR1A, TCCR1B) == WGMode.CTC_ICR
               )
                BitField.Set(ref TCCR1C, bit, value);
        }



        //TCNT1 - Timer/Counter1 0x84 - 85

        private byte ReadTCNT1H ()
        {
            // While halted, the byte comes straight from the live count. While running it returns
            // TEMP, which ReadTCNT1L filled, so read the low byte first.
            if (BoardCrystal.Instance().isHalted())
            {
                //Simulator is paused or not running
                return (byte)(TCNT >> 8);
            }

            //Simulator is running
            TCNT1H = TEMP;
            return TCNT1H;
        }
        private void WriteTCNT1H(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                // Halted writes change one byte of the count directly, without TEMP.
                TCNT = (ushort)((content << 8) + (TCNT & 0xFF));
                return;
            }

            //Simulator is running
            TCNT1H = content;
            // While running, the high byte is only latched; the count does not change until the
            // low byte is written.
            TEMP = TCNT1H;
            TCNTBlocked = true;
        }

        private byte ReadTCNT1L()
        {
            if (BoardCrystal.Instance().isHalted())
            {
                return (byte)(TCNT & 0xFF);
            }

            //Simulator is running
            TEMP = (byte)(TCNT >> 8);
            // Reading the low byte latches the high byte into TEMP, so a following high read
            // returns a value that matches this low byte.
            TCNT1L = (byte)(TCNT & 0xFF);
            return TCNT1L;
        }
        private void WriteTCNT1L(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                TCNT = (ushort)((TCNT & 0xFF00) + content);
                return;
            }

            //Simulator is running
            TCNT1L = content;
            // Example: write high 0x12, then low 0x34, and the count becomes 0x1234. Without a
            // prior high write, whatever TEMP holds becomes the high byte.
            TCNT = (ushort)((TEMP << 8) + TCNT1L);
            TCNTBlocked = true;
        }



        //OCR1A - Timer/Counter1 Output Compare Reg. A 0x88 - 89

        private byte ReadOCR1AH()
        {
            if (BoardCrystal.Instance().isHalted())
            {
                // Reads return the double-buffered value, i.e. what software last wrote, not the
                // active compare value.
                return (byte)(OCR1A_DB >> 8);
            }

            //Simulator is running
            OCR1AH = TEMP;
            return OCR1AH;
        }
        private void WriteOCR1AH(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                // Halted writes update the double buffer directly, one byte at a time.
                OCR1A_DB = (ushort)((content << 8) + (OCR1A_DB & 0xFF));
                return;
            }

            //Simulator is running
            OCR1AH = content;
            // While running, only TEMP is loaded; OCR1A_DB changes on the low-byte write.
            TEMP = OCR1AH;
        }

        private byte ReadOCR1AL()
        {
            if (BoardCrystal.Instance().isHalted())
            {
                return (byte)(OCR1A_DB & 0xFF);
            }

            //Simulator is running
            TEMP = (byte)(OCR1A_DB >> 8);
            // Latches the high byte of the double buffer into TEMP for the following high read.
            OCR1AL = (byte)(OCR1A_DB & 0xFF);
            return OCR1AL;
        }
        private void WriteOCR1AL(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                OCR1A_DB = (ushort)((OCR1A_DB & 0xFF00) + content);
                return;
            }

            //Simulator is running
            OCR1AL = content;
            // Combines the latched high byte with this low byte into the double buffer. The active
            // OCR1A is left to the waveform step.
            OCR1A_DB = (ushort)((TEMP << 8) + OCR1AL);
        }



        //OCR1B - Timer/Counter1 Output Compare Reg. B 0x8A - 8B

        private byte ReadOCR1BH()
        {
            if (BoardCrystal.Instance().isHalted())
            {
                return (byte)(OCR1B_DB >> 8);
            }

            //Simulator is running
            OCR1BH = TEMP;
            return OCR1BH;
        }
        private void WriteOCR1BH(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                OCR1B_DB = (ushort)((content << 8) + (OCR1B_DB & 0xFF));
                return;
            }

            //Simulator is running
            OCR1BH = content;
            TEMP = OCR1BH;
        }

        private byte ReadOCR1BL()
        {
            if (BoardCrystal.Instance().isHalted())
            {
                return (byte)(OCR1B_DB & 0xFF);
            }

            //Simulator is running
            TEMP = (byte)(OCR1B_DB >> 8);
            OCR1BL = (byte)(OCR1B_DB & 0xFF);
            return OCR1BL;
        }
        private void WriteOCR1BL(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                OCR1B_DB = (ushort)((OCR1B_DB & 0xFF00) + content);
                return;
            }

            //Simulator is running
            OCR1BL = content;
            // Same as OCR1A: TEMP supplies the high byte, and the result goes only to the double
            // buffer.
            OCR1B_DB = (ushort)((TEMP << 8) + OCR1BL);
        }



        //ICR1 - Timer/Counter1 Input Capture Register 0x86 - 87

        private byte ReadICR1H()
        {
            if (BoardCrystal.Instance().isHalted())
            {
                // ICR1 is written by input capture as well as by software, through the same TEMP
                // protocol when running.
                return (byte)(ICR1 >> 8);
            }

            //Simulator is running
            ICR1H = TEMP;
            return ICR1H;
        }
        private void WriteICR1H(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                ICR1 = (ushort)((content << 8) + (ICR1 & 0xFF));
                return;
            }

            //Simulator is running
            ICR1H = content;
            TEMP = ICR1H;
        }

        private byte ReadICR1L()
        {
            if (BoardCrystal.Instance().isHalted())
            {
                return (byte)(ICR1 & 0xFF);
            }

            //Simulator is running
            TEMP = (byte)(ICR1 >> 8);
            ICR1L = (byte)(ICR1 & 0xFF);
            return ICR1L;
        }
        private void WriteICR1L(byte content)
        {
            if (BoardCrystal.Instance().isHalted())
            {
                ICR1 = (ushort)((ICR1 & 0xFF00) + content);
                return;
            }

            //Simulator is running
            ICR1L = content;
            // Software writes set ICR1 as a whole once the low byte arrives, e.g. TEMP 0x01 and
            // low 0xF4 give 0x01F4.
            ICR1 = (ushort)((TEMP << 8) + ICR1L);
        }



        //TIMSK1 - Timer/Counter1 Interrupt Mask Register 1

        private byte ReadTIMSK1()
        {
            return TIMSK1;
        }
        private void WriteTIMSK1(byte content)
        {
            TIMSK1 = content;
        }



        //TIFR1 - Timer/Counter1 Interrupt Falg Register 1

        private byte ReadTIFR1()
        {
            return TIFR1;
        }
        private void WriteTIFR1(byte content)
        {
            // The byte is stored as given; any flag-clearing behaviour belongs to the register set
            // up by makeInterruptFlagRegister.
            TIFR1 = content;
        }



        //PRR - Power Reduction Register

        private bool ReadPRTIM1()
        {
            // Reports only the locally held PRTIM1 bit.
            return BitField.Get(PRR, PRTIM1);
        }
        private void WritePRTIM1(bool content)
        {
            BitField.Set(ref PRR, PRTIM1, content);
        }



        // ************** Clearer - Methods  *************

        private void ClearICF1()
        {
            // Clearers registered with the interrupt controller in TimerTick. Each one clears only
            // its own flag in TIFR1.
            BitField.Clear(ref TIFR1, ICF1);
        }

        private void ClearOCF1A()
        {
            BitField.Clear(ref TIFR1, OCF1A);
        }

        private void ClearOCF1B()
        {
            BitField.Clear(ref TIFR1, OCF1B);
        }

        private void ClearTOV1()
        {
            BitField.Clear(ref TIFR1, TOV1);
        }

    }
}
