/*
 * Simulates an AVR microcontroller's external and pin-change interrupt unit, its general purpose
 * I/O registers and its 32 working registers. Each is a device that binds read and write handlers
 * to addresses of a shared RegisterFile. In the interrupt unit, pin transitions arrive through
 * callbacks registered with ATMegaPins and set flag bits. The unit asks the InterruptController to
 * pend a vector when the matching enable bits are on, and the controller calls back to clear flags
 * and, for INT0 and INT1, to end the interrupt. Register bits are kept as bool fields and arrays,
 * with private byte properties packing them for the handlers, and a sleep-clock tick polls the
 * level-triggered INT mode.
 */
using System;
using System.Xml.Serialization;
using System.Media;


namespace ATMega
{
    //-----------------------------------------------------------------------
    // External Interrupts
    //-----------------------------------------------------------------------
    
    public class ExternalInterrupt : ClockedAVRDevice
    {

        // *** EICRA - External Interrupt Sense Control Register ***
        private const int ISC11 = 3;
        private const int ISC10 = 2;
        private const int ISC01 = 1;
        private const int ISC00 = 0;

        /// <summary>
        /// Each sense-control bit is stored on its own; EICRA packs ISC11..ISC00 into bit positions
        /// 3..0, so INT0's mode sits in bits 1..0 and INT1's in bits 3..2.
        /// </summary>
        private bool EICRA_ISC11;
        private bool EICRA_ISC10;
        private bool EICRA_ISC01;
        private bool EICRA_ISC00;

        /// <summary>
        /// Packs the four bools into a byte; with ISC11 and ISC00 set the getter gives 0x08 | 0x01
        /// = 0x09, and the setter ignores bits 7..4 of what it is given.
        /// </summary>
        private byte EICRA
        {
            get
            {
                byte result = 0;
                if (EICRA_ISC11) result |= (byte) (1 << ISC11);
                if (EICRA_ISC10) result |= (byte) (1 << ISC10);
                if (EICRA_ISC01) result |= (byte) (1 << ISC01);
                if (EICRA_ISC00) result |= (byte) (1 << ISC00);
                return result;
            }
            set
            {
                // Each bit is tested by masking and comparing with the mask, so higher bits in
                // value have no effect on any field.
                EICRA_ISC11 = ((value & (1 << ISC11)) == (1 << ISC11));
                EICRA_ISC10 = ((value & (1 << ISC10)) == (1 << ISC10));
                EICRA_ISC01 = ((value & (1 << ISC01)) == (1 << ISC01));
                EICRA_ISC00 = ((value & (1 << ISC00)) == (1 << ISC00));
            }
        }


        // *** EIMSK - External Interrupt Mask Register ***
        private const int INT1 = 1;
        private const int INT0 = 0;

        /// <summary>
        /// Indexed by the INT0/INT1 bit numbers, so index 0 is INT0 and index 1 is INT1;
        /// IsINTEnabled reads this array directly.
        /// </summary>
        private bool[] EIMSK_INT = new bool[2];

        private byte EIMSK
        {
            get
            {
                byte result = 0;
                if (EIMSK_INT[INT1]) result |= (byte)(1 << INT1);
                if (EIMSK_INT[INT0]) result |= (byte)(1 << INT0);
                return result;
            }
            set
            {
                EIMSK_INT[INT1] = ((value & (1 << INT1)) == (1 << INT1));
                EIMSK_INT[INT0] = ((value & (1 << INT0)) == (1 << INT0));
            }
        }


        // *** EIFR - External Interrupt Flag Register ***
        private const int INTF1 = 1;
        private const int INTF0 = 0;
        
        /// <summary>
        /// Set by RaiseINT0/RaiseINT1 or by Tick in mode 0, and cleared through
        /// ClearINT0Flag/ClearINT1Flag or by the byte WriteEIFR receives.
        /// </summary>
        private bool[] EIFR_INTF = new bool[2];

        private byte EIFR
        {
            get
            {
                byte result = 0;
                if (EIFR_INTF[INTF1]) result |= (byte)(1 << INTF1);
                if (EIFR_INTF[INTF0]) result |= (byte)(1 << INTF0);
                return result;
            }
            set
            {
                EIFR_INTF[INTF1] = ((value & (1 << INTF1)) == (1 << INTF1));
                EIFR_INTF[INTF0] = ((value & (1 << INTF0)) == (1 << INTF0));
            }
        }


        // *** PCICR - Pin Change Interrupt Control Register ***
        private const int PCIE2 = 2;
        private const int PCIE1 = 1;
        private const int PCIE0 = 0;

        /// <summary>
        /// One enable per pin-change group: index 0 covers PCINT0..7, index 1 PCINT8..14 and index
        /// 2 PCINT16..23.
        /// </summary>
        private bool[] PCICR_PCIE = new bool[3];

        private byte PCICR
        {
            get
            {
                byte result = 0;
                if (PCICR_PCIE[PCIE2]) result |= (byte)(1 << PCIE2);
                if (PCICR_PCIE[PCIE1]) result |= (byte)(1 << PCIE1);
                if (PCICR_PCIE[PCIE0]) result |= (byte)(1 << PCIE0);
                return result;
            }
            set
            {
                PCICR_PCIE[PCIE2] = ((value & (1 << PCIE2)) == (1 << PCIE2));
                PCICR_PCIE[PCIE1] = ((value & (1 << PCIE1)) == (1 << PCIE1));
                PCICR_PCIE[PCIE0] = ((value & (1 << PCIE0)) == (1 << PCIE0));
            }
        }


        // *** PCIFR - Pin Change Interrupt Flag Register ***
        private const int PCIF2 = 2;
        private const int PCIF1 = 1;
        private const int PCIF0 = 0;

        /// <summary>
        /// Same index layout as PCICR_PCIE; a transition on any pin of a group sets that group's
        /// flag whether or not its mask bit or group enable is on.
        /// </summary>
        private bool[] PCIFR_PCIF = new bool[3];

        private byte PCIFR
        {
            get
            {
                byte result = 0;
                if (PCIFR_PCIF[PCIF2]) result |= (byte)(1 << PCIF2);
                if (PCIFR_PCIF[PCIF1]) result |= (byte)(1 << PCIF1);
                if (PCIFR_PCIF[PCIF0]) result |= (byte)(1 << PCIF0);
                return result;
            }
            set
            {
                PCIFR_PCIF[PCIF2] = ((value & (1 << PCIF2)) == (1 << PCIF2));
                PCIFR_PCIF[PCIF1] = ((value & (1 << PCIF1)) == (1 << PCIF1));
                PCIFR_PCIF[PCIF0] = ((value & (1 << PCIF0)) == (1 << PCIF0));
            }
        }


        // *** PCMSK2 - Pin Change Mask Register 2 ***
        private const int PCINT16 = 0;
        private const int PCINT17 = 1;
        private const int PCINT18 = 2;
        private const int PCINT19 = 3;
        private const int PCINT20 = 4;
        private const int PCINT21 = 5;
        private const int PCINT22 = 6;
        private const int PCINT23 = 7;

        /// <summary>
        /// One enable per pin-change number, so the index is the PCINT number; PCMSK2 covers 16..23
        /// with offset 16, PCMSK1 covers 8..14 with offset 8 and PCMSK0 covers 0..7. Entry 15 has
        /// no register bit and stays false.
        /// </summary>
        private bool[] PCMSK_PCINT = new bool[24];

        private byte PCMSK2
        {
            get
            {
                byte result = 0;
                // Bit n of PCMSK2 maps to entry 16 + n; PCINT19 is bit 3 and entry 19.
                if (PCMSK_PCINT[16 + PCINT16]) result |= (byte)(1 << PCINT16);
                if (PCMSK_PCINT[16 + PCINT17]) result |= (byte)(1 << PCINT17);
                if (PCMSK_PCINT[16 + PCINT18]) result |= (byte)(1 << PCINT18);
                if (PCMSK_PCINT[16 + PCINT19]) result |= (byte)(1 << PCINT19);
                if (PCMSK_PCINT[16 + PCINT20]) result |= (byte)(1 << PCINT20);
                if (PCMSK_PCINT[16 + PCINT21]) result |= (byte)(1 << PCINT21);
                if (PCMSK_PCINT[16 + PCINT22]) result |= (byte)(1 << PCINT22);
                if (PCMSK_PCINT[16 + PCINT23]) result |= (byte)(1 << PCINT23);
                return result;            
            }
            set
            {
                PCMSK_PCINT[16 + PCINT16] = ((value & (1 << PCINT16)) == (1 << PCINT16));
                PCMSK_PCINT[16 + PCINT17] = ((value & (1 << PCINT17)) == (1 << PCINT17));
                PCMSK_PCINT[16 + PCINT18] = ((value & (1 << PCINT18)) == (1 << PCINT18));
                PCMSK_PCINT[16 + PCINT19] = ((value & (1 << PCINT19)) == (1 << PCINT19));
                PCMSK_PCINT[16 + PCINT20] = ((value & (1 << PCINT20)) == (1 << PCINT20));
                PCMSK_PCINT[16 + PCINT21] = ((value & (1 << PCINT21)) == (1 << PCINT21));
                PCMSK_PCINT[16 + PCINT22] = ((value & (1 << PCINT22)) == (1 << PCINT22));
                PCMSK_PCINT[16 + PCINT23] = ((value & (1 << PCINT23)) == (1 << PCINT23));
            }
        }


        // *** PCMSK1 - Pin Change Mask Register 1 ***
        private const int PCINT8 = 0;
        private const int PCINT9 = 1;
        private const int PCINT10 = 2;
        private const int PCINT11 = 3;
        private const int PCINT12 = 4;
        private const int PCINT13 = 5;
        private const int PCINT14 = 6;

        /// <summary>
        /// Only seven bits are kept here, so bit 7 of a written value is dropped by the setter and
        /// always reads back as 0.
        /// </summary>
        private byte PCMSK1
        {
            get
            {
                byte result = 0;
                // Bit n maps to entry 8 + n; writing 0x05 sets entries 8 and 10.
                if (PCMSK_PCINT[8 + PCINT8]) result |= (byte)(1 << PCINT8);
                if (PCMSK_PCINT[8 + PCINT9]) result |= (byte)(1 << PCINT9);
                if (PCMSK_PCINT[8 + PCINT10]) result |= (byte)(1 << PCINT10);
                if (PCMSK_PCINT[8 + PCINT11]) result |= (byte)(1 << PCINT11);
                if (PCMSK_PCINT[8 + PCINT12]) result |= (byte)(1 << PCINT12);
                if (PCMSK_PCINT[8 + PCINT13]) result |= (byte)(1 << PCINT13);
                if (PCMSK_PCINT[8 + PCINT14]) result |= (byte)(1 << PCINT14);
                return result;
            }
            set
            {
                PCMSK_PCINT[8 + PCINT8] = ((value & (1 << PCINT8)) == (1 << PCINT8));
                PCMSK_PCINT[8 + PCINT9] = ((value & (1 << PCINT9)) == (1 << PCINT9));
                PCMSK_PCINT[8 + PCINT10] = ((value & (1 << PCINT10)) == (1 << PCINT10));
                PCMSK_PCINT[8 + PCINT11] = ((value & (1 << PCINT11)) == (1 << PCINT11));
                PCMSK_PCINT[8 + PCINT12] = ((value & (1 << PCINT12)) == (1 << PCINT12));
                PCMSK_PCINT[8 + PCINT13] = ((value & (1 << PCINT13)) == (1 << PCINT13));
                PCMSK_PCINT[8 + PCINT14] = ((value & (1 << PCINT14)) == (1 << PCINT14));
            }
        }


        // *** PCMSK0 - Pin Change Mask Register 0 ***
        private const int PCINT0 = 0;
        private const int PCINT1 = 1;
        private const int PCINT2 = 2;
        private const int PCINT3 = 3;
        private const int PCINT4 = 4;
        private const int PCINT5 = 5;
        private const int PCINT6 = 6;
        private const int PCINT7 = 7;

        private byte PCMSK0
        {
            get
            {
                byte result = 0;
                if (PCMSK_PCINT[PCINT0]) result |= (byte)(1 << PCINT0);
                if (PCMSK_PCINT[PCINT1]) result |= (byte)(1 << PCINT1);
                if (PCMSK_PCINT[PCINT2]) result |= (byte)(1 << PCINT2);
                if (PCMSK_PCINT[PCINT3]) result |= (byte)(1 << PCINT3);
                if (PCMSK_PCINT[PCINT4]) result |= (byte)(1 << PCINT4);
                if (PCMSK_PCINT[PCINT5]) result |= (byte)(1 << PCINT5);
                if (PCMSK_PCINT[PCINT6]) result |= (byte)(1 << PCINT6);
                if (PCMSK_PCINT[PCINT7]) result |= (byte)(1 << PCINT7);
                return result;
            }
            set
            {
                PCMSK_PCINT[PCINT0] = ((value & (1 << PCINT0)) == (1 << PCINT0));
                PCMSK_PCINT[PCINT1] = ((value & (1 << PCINT1)) == (1 << PCINT1));
                PCMSK_PCINT[PCINT2] = ((value & (1 << PCINT2)) == (1 << PCINT2));
                PCMSK_PCINT[PCINT3] = ((value & (1 << PCINT3)) == (1 << PCINT3));
                PCMSK_PCINT[PCINT4] = ((value & (1 << PCINT4)) == (1 << PCINT4));
                PCMSK_PCINT[PCINT5] = ((value & (1 << PCINT5)) == (1 << PCINT5));
                PCMSK_PCINT[PCINT6] = ((value & (1 << PCINT6)) == (1 << PCINT6));
                PCMSK_PCINT[PCINT7] = ((value & (1 << PCINT7)) == (1 << PCINT7));
            }
        }


        /// <summary>
        /// Maps a PCINT number to a pin number and is filled in by the constructor; entry 15 keeps
        /// the zero the array starts with.
        /// </summary>
        private int[] PCINT_PIN;


        // Pin change event
        public event EventHandler<IntEnabledChangedEventArgs> IntEnabledChanged;

        /// <summary>
        /// Raised from the PCMSK write handlers once for each bit a write changes, with the global
        /// PCINT number as the index and before the new mask is stored.
        /// </summary>
        public event EventHandler<PCIntEnabledChangedEventArgs> PCIntEnabledChanged;


        // private things...
        private InterruptController controller;
        private DataMemory memory;
        private ATMegaPins pins;

        /// <summary>
        /// Set when Tick pends INT0 and cleared only by EndINT0; while it is set, Tick neither
        /// pends INT0 again nor samples PD2's low level.
        /// </summary>
        private bool InINT0;
        private bool InINT1;


        public ExternalInterrupt(
          DeviceManager deviceManager,
          RegisterFile f,
          ClockSource clockSource,
          ATMegaPins pins)
        {
            this.deviceManager = deviceManager;
            this.pins = pins;
            // Find controller and memory for later.
            controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
            // Both lookups are cast directly, so a device of another type in these slots throws
            // InvalidCastException here rather than later.
            memory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];


            // *** EICRA - External Interrupt Sense Control ***
            f.getRegister(0x69).makeReadWriteRegister(
                new RegisterReadHandler(ReadEICRA),
                0x0F, // only 4 bits are used...
                new RegisterWriteHandler(WriteEICRA),
                0x0F);

            // *** EIMSK - External Interrupt Mask Register ***
            f.getRegister(0x3D).makeReadWriteRegister(
                new RegisterReadHandler(ReadEIMSK),
                0x03, // only 2 bits are used...
                new RegisterWriteHandler(WriteEIMSK), 0x03);


            // *** EIFR - External Interrupt Flag Register ***
            f.getRegister(0x3C).makeInterruptFlagRegister(
                new RegisterReadHandler(ReadEIFR),
                0x03, //only 2 bits used...
                new RegisterWriteHandler(WriteEIFR), 0x03);


            // *** PCICR - Pin Change Interrupt Control Register ***
            f.getRegister(0x68).makeReadWriteRegister(
                new RegisterReadHandler(ReadPCICR),
                0x07,
                new RegisterWriteHandler(WritePCICR),
                0x07);

            // *** PCIFR - Pin Change Interrupt Flag Register  ***
            f.getRegister(0x3B).makeInterruptFlagRegister(new RegisterReadHandler(ReadPCIFR), 0x07, new RegisterWriteHandler(WritePCIFR), 0x07);

            // *** PCMSK2 - Pin Change Mask Register 2 ***
            f.getRegister(0x6D).makeReadWriteRegister(new RegisterReadHandler(ReadPCMSK2), new RegisterWriteHandler(WritePCMSK2));

            // *** PCMSK1 - Pin Change Mask Register 1 ***
            f.getRegister(0x6C).makeReadWriteRegister(new RegisterReadHandler(ReadPCMSK1), 0x7F, new RegisterWriteHandler(WritePCMSK1), 0x7F);

            // *** PCMSK0 - Pin Change Mask Register 0 ***
            f.getRegister(0x6B).makeReadWriteRegister(new RegisterReadHandler(ReadPCMSK0), new RegisterWriteHandler(WritePCMSK0));

            // *** More PCINT-PIN association
            PCINT_PIN = new int[24]; // initializes to zero
            // Entries 0..14 and 16..23 get a pin number; index 15 is skipped because PCMSK1 has no
            // bit for it.
            PCINT_PIN[0] = 13;
            PCINT_PIN[1] = 14;
            PCINT_PIN[2] = 15;
            PCINT_PIN[3] = 16;
            PCINT_PIN[4] = 17;
            PCINT_PIN[5] = 18;
            PCINT_PIN[6] = 8;
            PCINT_PIN[7] = 9;
            PCINT_PIN[8] = 22;
            PCINT_PIN[9] = 23;
            PCINT_PIN[10] = 24;
            PCINT_PIN[11] = 25;
            PCINT_PIN[12] = 26;
            PCINT_PIN[13] = 27;
            PCINT_PIN[14] = 0;

            // Numbering resumes at 16 to keep the same indexing as PCMSK_PCINT.
            PCINT_PIN[16] = 1;
            PCINT_PIN[17] = 2;
            PCINT_PIN[18] = 3;
            PCINT_PIN[19] = 4;
            PCINT_PIN[20] = 5;
            PCINT_PIN[21] = 10;
            PCINT_PIN[22] = 11;
            PCINT_PIN[23] = 12;


            // *** Set Up Interrupt Handlers ***
            pins.AddHandler(ATMegaPins.Pins.PD2, new ATMegaPins.Change(INT0_Change));
            pins.AddHandler(ATMegaPins.Pins.PD3, new ATMegaPins.Change(INT1_Change));


            // Each pin-change pin gets a wrapper that passes its bit number within its group to
            // PCINT0_7_Change, PCINT8_14_Change or PCINT16_23_Change.
            pins.AddHandler(ATMegaPins.Pins.PB0, new ATMegaPins.Change(PCINT0_Change));
            pins.AddHandler(ATMegaPins.Pins.PB1, new ATMegaPins.Change(PCINT1_Change));
            pins.AddHandler(ATMegaPins.Pins.PB2, new ATMegaPins.Change(PCINT2_Change));
            pins.AddHandler(ATMegaPins.Pins.PB3, new ATMegaPins.Change(PCINT3_Change));
            pins.AddHandler(ATMegaPins.Pins.PB4, new ATMegaPins.Change(PCINT4_Change));
            pins.AddHandler(ATMegaPins.Pins.PB5, new ATMegaPins.Change(PCINT5_Change));
            pins.AddHandler(ATMegaPins.Pins.PB6, new ATMegaPins.Change(PCINT6_Change));
            pins.AddHandler(ATMegaPins.Pins.PB7, new ATMegaPins.Change(PCINT7_Change));
            pins.AddHandler(ATMegaPins.Pins.PC0, new ATMegaPins.Change(PCINT8_Change));
            pins.AddHandler(ATMegaPins.Pins.PC1, new ATMegaPins.Change(PCINT9_Change));
            pins.AddHandler(ATMegaPins.Pins.PC2, new ATMegaPins.Change(PCINT10_Change));
            pins.AddHandler(ATMegaPins.Pins.PC3, new ATMegaPins.Change(PCINT11_Change));
            pins.AddHandler(ATMegaPins.Pins.PC4, new ATMegaPins.Change(PCINT12_Change));
            pins.AddHandler(ATMegaPins.Pins.PC5, new ATMegaPins.Change(PCINT13_Change));
            pins.AddHandler(ATMegaPins.Pins.PC6, new ATMegaPins.Change(PCINT14_Change));
            pins.AddHandler(ATMegaPins.Pins.PD0, new ATMegaPins.Change(PCINT16_Change));
            pins.AddHandler(ATMegaPins.Pins.PD1, new ATMegaPins.Change(PCINT17_Change));
            // PD2 and PD3 get a second handler here, besides their INT0/INT1 handler above, so
            // their transitions also feed pin-change group 2.
            pins.AddHandler(ATMegaPins.Pins.PD2, new ATMegaPins.Change(PCINT18_Change));
            pins.AddHandler(ATMegaPins.Pins.PD3, new ATMegaPins.Change(PCINT19_Change));
            pins.AddHandler(ATMegaPins.Pins.PD4, new ATMegaPins.Change(PCINT20_Change));
            pins.AddHandler(ATMegaPins.Pins.PD5, new ATMegaPins.Change(PCINT21_Change));
            pins.AddHandler(ATMegaPins.Pins.PD6, new ATMegaPins.Change(PCINT22_Change));
            pins.AddHandler(ATMegaPins.Pins.PD7, new ATMegaPins.Change(PCINT23_Change));


            // *** Set Up Interrupt Vectors ***
            controller.setIntVecClearer(InterruptController.InterruptVectors.INT0, new InterruptController.Clearer(ClearINT0Flag));
            controller.setIntVecEnder(InterruptController.InterruptVectors.INT0, new InterruptController.Ender(EndINT0));

            controller.setIntVecClearer(InterruptController.InterruptVectors.INT1, new InterruptController.Clearer(ClearINT1Flag));

            // Pin-change vectors get only a clearer; nothing in this class holds them back from
            // being pended again.
            controller.setIntVecClearer(InterruptController.InterruptVectors.PCINT0, new InterruptController.Clearer(ClearPCINT0Flag));


            controller.setIntVecEnder(InterruptController.InterruptVectors.INT1, new InterruptController.Ender(EndINT1));

            controller.setIntVecClearer(InterruptController.InterruptVectors.PCINT1, new InterruptController.Clearer(ClearPCINT1Flag));

            controller.setIntVecClearer(InterruptController.InterruptVectors.PCINT2, new InterruptController.Clearer(ClearPCINT2Flag));

            // *** Set Up Tick Handlers ***
            ((SleepTimerClock)clockSource.getClock(ClockSource.Clocks.clkSLEEP)).tickEvent += Tick;
        }


        /// <summary>
        /// The values are compared with the two-bit mode minus one in INT_Change, so each case
        /// handles the next mode up: mode 1 fires on any change, mode 2 on HIGH to LOW and mode 3
        /// on LOW to HIGH.
        /// </summary>
        private enum SenseControl
        {
            LEVEL_LOW = 0,
            ANY_CHANGE = 1,
            FALLING = 2,
            RISING = 3
        }
        /// <summary>
        /// Decides from one pin transition whether the selected mode fires. Mode 0 becomes -1,
        /// which matches no case, so low-level sensing is left to Tick. With EICRA = 0x02, INT0
        /// gets mode 2, which lands on case 1, so only a HIGH to LOW transition calls RaiseINT0.
        /// </summary>
        private void INT_Change(
          garvalin.PowerLevel from,
          garvalin.PowerLevel to,
          int control,
          RaiseInterrupt interrupt)
        {
            switch (control - 1)
            {
                case (int)(SenseControl.LEVEL_LOW):
                    {
                        if (from != to)
                        {
                            interrupt();
                        }
                        break;
                    }
                case (int)(SenseControl.ANY_CHANGE):
                    {
                        // The non-short-circuit & evaluates both comparisons, but on two bools it
                        // gives the same result as &&.
                        if ((from == garvalin.PowerLevel.HIGH) & (to == garvalin.PowerLevel.LOW))
                        {
                            interrupt();
                        }
                        break;
                    }
                case (int)(SenseControl.FALLING):
                    {
                        if (from == garvalin.PowerLevel.LOW && (to == garvalin.PowerLevel.HIGH))
                        {
                            interrupt();
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Lets INT_Change raise INT0 or INT1 without knowing which one it is handling.
        /// </summary>
        private delegate void RaiseInterrupt();
        public void INT0_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            // INT0's mode is EICRA bits 1..0, and INT1_Change shifts bits 3..2 down; with EICRA =
            // 0x09, INT0 gets mode 1 and INT1 gets mode 2.
            INT_Change(from, to, EICRA & 0x3, new RaiseInterrupt(RaiseINT0));
        }
        public void INT1_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            INT_Change(from, to, (EICRA >> 2) & 0x3, new RaiseInterrupt(RaiseINT1));
        }

        /// <summary>
        /// Any real transition on a group 0 pin sets PCIF0 and reports address 0x3B, where PCIFR is
        /// registered, to memory. The vector is pended only if PCICR enables the group and that
        /// pin's mask bit is set. A call with from equal to to does nothing.
        /// </summary>
        private void PCINT0_7_Change(garvalin.PowerLevel from, garvalin.PowerLevel to, int index)
        {
            if (from != to)
            {

                PCIFR_PCIF[PCIF0] = true; memory.IndicateRegisterChange(0x3B);
                if (PCICR_PCIE[PCIE0] && PCMSK_PCINT[index])
                    controller.SetPending(InterruptController.InterruptVectors.PCINT0);
            }
        }
        /// <summary>
        /// index is 0..6 within the group, and adding 8 gives the PCMSK_PCINT entry; PC3 passes 3
        /// and tests entry 11.
        /// </summary>
        private void PCINT8_14_Change(garvalin.PowerLevel from, garvalin.PowerLevel to, int index)
        {
            if (from != to)
            {
                PCIFR_PCIF[PCIF1] = true; memory.IndicateRegisterChange(0x3B);
                if (PCICR_PCIE[PCIE1] && PCMSK_PCINT[8 + index])
                    controller.SetPending(InterruptController.InterruptVectors.PCINT1);
            }
        }
        /// <summary>
        /// Same as the group 0 handler but with offset 16; PD2 passes 2 and tests entry 18.
        /// </summary>
        private void PCINT16_23_Change(garvalin.PowerLevel from, garvalin.PowerLevel to, int index)
        {
            if (from != to)
            {
                PCIFR_PCIF[PCIF2] = true; memory.IndicateRegisterChange(0x3B);
                if (PCICR_PCIE[PCIE2] && PCMSK_PCINT[16 + index])
                    controller.SetPending(InterruptController.InterruptVectors.PCINT2);
            }
        }


        /// <summary>
        /// Runs on each sleep-clock tick and handles INT0 and INT1 separately. A set and enabled
        /// flag is pended and marked in progress; otherwise, in mode 0 with the pin LOW, the flag
        /// is set and the next tick pends it. With mode 0, PD2 held LOW and INT0 enabled, tick 1
        /// sets INTF0 and tick 2 pends INT0 and sets InINT0. After the controller clears the flag
        /// and calls EndINT0, the next tick sets INTF0 again while the pin stays LOW.
        /// </summary>
        public override void Tick()
        {
            // Check for enabled flags set and needing to be cleared.

            // INT0...
            if (!InINT0)
            {
                // A set flag with the mask bit off stays set and blocks the level check below, so
                // nothing more happens for INT0 until the flag is cleared or the mask bit is set.
                if (EIFR_INTF[INTF0])
                {
                    // controller's call to service the interrupt should clear the flag...
                    if (EIMSK_INT[INT0])
                    {
                        // Marking INT0 in progress right after pending stops later ticks from
                        // pending it again while the flag is still set.
                        controller.SetPending(InterruptController.InterruptVectors.INT0);
                        InINT0 = true;
                    }
                }
                else if ((EICRA_ISC00 == false) && (EICRA_ISC01 == false))
                {
                    if (pins[ATMegaPins.Pins.PD2] == garvalin.PowerLevel.LOW)
                    {
                        EIFR_INTF[INTF0] = true;
                        // Tells data memory that address 0x3C, where EIFR is registered, changed
                        // outside a register write.
                        memory.IndicateRegisterChange(0x3C);
                    }
                }
            }

            // INT1...
            if (!InINT1)
            {
                // Same steps as INT0, but with ISC11/ISC10, PD3 and InINT1.
                if (EIFR_INTF[INTF1])
                {
                    // controller's call to service the interrupt should clear the flag...
                    if (EIMSK_INT[INT1])
                    {
                        controller.SetPending(InterruptController.InterruptVectors.INT1);
                        InINT1 = true;
                    }
                }
                else if ((EICRA_ISC10 == false) && (EICRA_ISC11 == false))
                {
                    if (pins[ATMegaPins.Pins.PD3] == garvalin.PowerLevel.LOW)
                    {
                        EIFR_INTF[INTF1] = true;
                        memory.IndicateRegisterChange(0x3C);
                    }
                }
            }
        }


        /// <summary>
        /// index is an EIMSK bit number, 0 or 1; any other value throws IndexOutOfRangeException.
        /// </summary>
        public bool IsINTEnabled(int index)
        {
            return EIMSK_INT[index];
        }
        
        /// <summary>
        /// index is the global PCINT number 0..23, and 15 always reads false.
        /// </summary>
        public bool IsPCINTEnabled(int index)
        {
            return PCMSK_PCINT[index];
        }

        /// <summary>
        /// Writes go through the properties rather than the Write handlers, so no enable-change
        /// events are raised and memory is not told of the change.
        /// </summary>
        public override void Reset()
        {
            EICRA = 0x00;
            EIMSK = 0x00;
            EIFR = 0x00; // yes, clearing the bits is mandated by the datasheet!
            PCICR = 0x00;
            PCIFR = 0x00;      // yes, this too
            PCMSK0 = 0x00;
            PCMSK1 = 0x00;
            PCMSK2 = 0x00;
        }

        private byte ReadEICRA()
        {
            return EICRA;
        }
        private void WriteEICRA(byte content)
        {
            EICRA = content;
        }
        private byte ReadEIMSK()
        {
            return EIMSK;
        }
        /// <summary>
        /// Compares each new bit with the stored one before storing, so subscribers see the old
        /// EIMSK state, and the loop is skipped when nobody subscribes. Writing 0x01 over 0x00
        /// raises one event with index 0 and enabled true.
        /// </summary>
        private void WriteEIMSK(byte content)
        {
            if (IntEnabledChanged != null)
            {
                for (int i = 0; i < 2; i++)
                    if (EIMSK_INT[i] != garvalin.BitField.Get(content, i))
                        IntEnabledChanged(this, new IntEnabledChangedEventArgs(i, garvalin.BitField.Get(content, i)));
            }
            EIMSK = content;
        }
        private byte ReadEIFR()
        {
            return EIFR;
        }
        private void WriteEIFR(byte content)
        {
            EIFR = content;
        }
        private byte ReadPCICR()
        {
            return PCICR;
        }
        private void WritePCICR(byte content)
        {
            PCICR = content;
        }
        private byte ReadPCIFR()
        {
            return PCIFR;
        }
        private void WritePCIFR(byte content)
        {
            PCIFR = content;
        }
        private byte ReadPCMSK2()
        {
            return PCMSK2;
        }
        /// <summary>
        /// Event index is 16 + bit, the global PCINT number, matching IsPCINTEnabled's indexing.
        /// </summary>
        private void WritePCMSK2(byte content)
        {
            if (PCIntEnabledChanged != null)
            {
                for (int i = 0; i < 8; i++)
                    if (PCMSK_PCINT[16 + i] != garvalin.BitField.Get(content, i))
                        PCIntEnabledChanged(this, new PCIntEnabledChangedEventArgs(16 + i, garvalin.BitField.Get(content, i)));
            }
            PCMSK2 = content;
        }
        private byte ReadPCMSK1()
        {
            return PCMSK1;
        }
        private void WritePCMSK1(byte content)
        {
            // Loops over seven bits only, matching PCMSK1's width; writing 0x05 over 0x01 raises
            // one event with index 10 and enabled true.
            if (PCIntEnabledChanged != null)
            {
                for (int i = 0; i < 7; i++)
                    if (PCMSK_PCINT[8 + i] != garvalin.BitField.Get(content, i))
                        PCIntEnabledChanged(this, new PCIntEnabledChangedEventArgs(8 + i, garvalin.BitField.Get(content, i)));
            }
            PCMSK1 = content;
        }
        private byte ReadPCMSK0()
        {
            return PCMSK0;
        }
        private void WritePCMSK0(byte content)
        {
            if (PCIntEnabledChanged != null)
            {
                for (int i = 0; i < 8; i++)
                    if (PCMSK_PCINT[i] != garvalin.BitField.Get(content, i))
                        PCIntEnabledChanged(this, new PCIntEnabledChangedEventArgs(i, garvalin.BitField.Get(content, i)));
            }
            PCMSK0 = content;
        }
        /// <summary>
        /// These wrappers exist because the pin callback carries only the two levels and no pin
        /// identity; each one fixes its bit number within its group.
        /// </summary>
        private void PCINT0_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 0);
        }
        private void PCINT1_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 1);
        }
        private void PCINT2_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 2);
        }
        private void PCINT3_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 3);
        }
        private void PCINT4_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 4);
        }
        private void PCINT5_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 5);
        }
        private void PCINT6_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 6);
        }
        private void PCINT7_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT0_7_Change(from, to, 7);
        }
        private void PCINT8_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT8_14_Change(from, to, 0);
        }
        private void PCINT9_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT8_14_Change(from, to, 1);
        }
        private void PCINT10_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT8_14_Change(from, to, 2);
        }
        private void PCINT11_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT8_14_Change(from, to, 3);
        }
        private void PCINT12_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT8_14_Change(from, to, 4);
        }
        private void PCINT13_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT8_14_Change(from, to, 5);
        }
        private void PCINT14_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT8_14_Change(from, to, 6);
        }
        private void PCINT16_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 0);
        }
        private void PCINT17_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 1);
        }
        private void PCINT18_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 2);
        }
        private void PCINT19_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 3);
        }
        private void PCINT20_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 4);
        }
        private void PCINT21_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 5);
        }
        private void PCINT22_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 6);
        }
        private void PCINT23_Change(garvalin.PowerLevel from, garvalin.PowerLevel to)
        {
            PCINT16_23_Change(from, to, 7);
        }
        /// <summary>
        /// Called by the controller through the clearer set up in the constructor, and also reports
        /// EIFR's address to memory.
        /// </summary>
        private void ClearINT0Flag()
        {
            EIFR_INTF[INTF0] = false;
            memory.IndicateRegisterChange(0x3C);
        }
        /// <summary>
        /// Re-arms Tick for INT0; until this runs, Tick neither pends a new INT0 flag nor samples
        /// PD2.
        /// </summary>
        private void EndINT0()
        {
            InINT0 = false;
        }
        private void ClearINT1Flag()
        {
            EIFR_INTF[INTF1] = false;
            memory.IndicateRegisterChange(0x3C);
        }
        /// <summary>
        /// Clears only the group flag; the mask and enable bits are left as they are.
        /// </summary>
        private void ClearPCINT0Flag()
        {
            PCIFR_PCIF[PCIF0] = false;
            memory.IndicateRegisterChange(0x3B);
        }
        private void EndINT1()
        {
            InINT1 = false;
        }
        private void ClearPCINT1Flag()
        {
            PCIFR_PCIF[PCIF1] = false;
            memory.IndicateRegisterChange(0x3B);
        }
        private void ClearPCINT2Flag()
        {
            PCIFR_PCIF[PCIF2] = false;
            memory.IndicateRegisterChange(0x3B);
        }
        /// <summary>
        /// Called by INT_Change when the mode's transition matches. It sets the flag even when INT0
        /// is masked and pends at once, without going through Tick or InINT0.
        /// </summary>
        private void RaiseINT0()
        {
            EIFR_INTF[INTF0] = true;
            memory.IndicateRegisterChange(0x3C);
            if (EIMSK_INT[INT0])
                controller.SetPending(InterruptController.InterruptVectors.INT0);
        }
        private void RaiseINT1()
        {
            EIFR_INTF[INTF1] = true;
            memory.IndicateRegisterChange(0x3C);
            if (EIMSK_INT[INT1])
                controller.SetPending(InterruptController.InterruptVectors.INT1);
        }
    }

    /// <summary>
    /// Carries which EIMSK bit (0 or 1) a write changed and its new value.
    /// </summary>
    public class IntEnabledChangedEventArgs : EventArgs
    {
        public int index { get; private set; }
        public bool enabled { get; private set; }
        public IntEnabledChangedEventArgs(int index, bool enabled)
        {
            this.index = index;
            this.enabled = enabled;
        }
    }

    /// <summary>
    /// index is the global PCINT number, built from the group offset plus the bit within the group.
    /// </summary>
    public class PCIntEnabledChangedEventArgs : EventArgs
    {
        public int index { get; private set; }
        public bool enabled { get; private set; }
        public PCIntEnabledChangedEventArgs(int index, bool enabled)
        {
            this.index = index;
            this.enabled = enabled;
        }
    }

    //-----------------------------------------------------------------------
    // General Purpose IOs
    //-----------------------------------------------------------------------
    
    class GeneralPurposeIO : AVRDevice
    {

        // *** GPIOR2 - General Purpose IO Register 2 ***
        private byte GPIOR2;


        // *** GPIOR1 - General Purpose IO Register 1 ***
        private byte GPIOR1;


        // *** GPIOR0 - General Purpose IO Register 0 ***
        private byte GPIOR0;


        /// <summary>
        /// Binds three plain byte stores to their addresses, so reads return exactly the last
        /// written byte until Reset zeroes them.
        /// </summary>
        public GeneralPurposeIO(
          DeviceManager deviceManager,
          RegisterFile file,
          ClockSource clockSource)
        {
            // GPIOR2 - General Purpose IO Register 2
            file.getRegister(0x4B).makeReadWriteRegister(new RegisterReadHandler(ReadGPIOR2), new RegisterWriteHandler(WriteGPIOR2));

            // GPIOR1 - General Purpose IO Register 1 
            file.getRegister(0x4A).makeReadWriteRegister(new RegisterReadHandler(ReadGPIOR1), new RegisterWriteHandler(WriteGPIOR1));

            // GPIOR0 - General Purpose IO Register 0 
            file.getRegister(0x3E).makeReadWriteRegister(new RegisterReadHandler(ReadGPIOR0), new RegisterWriteHandler(WriteGPIOR0));

            this.deviceManager = deviceManager;
        }



        /// <summary>
        /// Clears the stored bytes directly, without running any write handler.
        /// </summary>
        public override void Reset()
        {
            GPIOR2 = 0x00;
            GPIOR1 = 0x00;
            GPIOR0 = 0x00;
        }
        private byte ReadGPIOR2()
        {
            return GPIOR2;
        }
        private void WriteGPIOR2(byte content)
        {
            GPIOR2 = content;
        }
        private byte ReadGPIOR1()
        {
            return GPIOR1;
        }
        private void WriteGPIOR1(byte content)
        {
            GPIOR1 = content;
        }
        private byte ReadGPIOR0()
        {
            return GPIOR0;
        }
        private void WriteGPIOR0(byte content)
        {
            GPIOR0 = content;
        }
    }

    //-----------------------------------------------------------------------
    // General Purpose Registers
    //-----------------------------------------------------------------------
    
    public class GeneralPurposeRegisters : AVRDevice
    {
        /// <summary>
        /// Register-file addresses 0..31 and direct access to this public array share the same
        /// storage.
        /// </summary>
        public byte[] R;

        /// <summary>
        /// Taking index as a parameter gives each pair of lambdas its own copy. Capturing the
        /// constructor's loop variable instead would leave every closure seeing its final value 32,
        /// which is out of range.
        /// </summary>
        private void makeRegister(RegisterFile file, int index)
        {
            file.getRegister(index).makeReadWriteRegister(
              new RegisterReadHandler(() => { return R[index]; }),
              new RegisterWriteHandler((byte content) => { R[index] = content; }));
        }

        public GeneralPurposeRegisters(
          DeviceManager deviceManager,
          RegisterFile file,
          ClockSource clockSource)
        {
            R = new byte[32];

            // Binds addresses 0..31 one to one onto R[0..31].
            for (int i = 0; i < 32; i++)
                makeRegister(file, i);

            this.deviceManager = deviceManager;
        }

        /// <summary>
        /// Zeroes the array in place, so the handlers bound in the constructor keep pointing at the
        /// same storage.
        /// </summary>
        public override void Reset()
        {
            for (int i = 0; i < 32; i++)
                R[i] = 0;
        }
    }
}
