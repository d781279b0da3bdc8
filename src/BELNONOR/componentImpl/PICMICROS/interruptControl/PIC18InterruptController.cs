/*
 * Implements the priority-capable interrupt scheme of a larger PIC register map. RCON bit 7
 * switches modes: with it clear, registration and onInterrupt fall through to the base
 * standard/peripheral logic, with GIEL copied into PEIE; with it set, pending sources go to high
 * and low priority lists chosen by each source's HighPriority, and GIE and GIEL gate them
 * separately. read and write dispatch the listed addresses to INTCON, INTCON2, RCON and three
 * PIR/PIE pairs, taking PIR1/PIE1 from the base and declaring the others here.
 */
using System.Collections.Generic;
using System.Collections;

namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    enum Priority
    {
        high,
        low
    }

    class PIC18InterruptController : InterruptController
    {
        /// <summary>
        /// RCON bit 7; it picks which lists registerInterrupt and unregisterInterrupt use at the
        /// moment of each call, and the lists are not transferred when it changes.
        /// </summary>
        public bool prioritiesEnabled;
        ArrayList highPriorityInterrupts;
        ArrayList lowPriorityInterrupts;
        /// <summary>
        /// Each is true while its matching list is non-empty; unregisterInterrupt recomputes them
        /// from the list counts.
        /// </summary>
        bool highPriorityEvents;
        bool lowPriorityEvents;

        public bool GIEL_ = false;
        protected ArrayList interruptEvents;

        private DebuggableCORE cpu;


        public PIC18InterruptController(DebuggableCORE cpu)
            : base()
        {
            highPriorityInterrupts = new ArrayList();
            lowPriorityInterrupts = new ArrayList();
            interruptEvents = new ArrayList();
            this.cpu = cpu;
        }

        public bool GIEL
        {
            get
            {
                return GIEL_;
            }
            set
            {
                GIEL_ = value;
            }
        }

        /// <summary>
        /// With priorities on, the source's HighPriority at call time picks the list; a
        /// PinInterrupt changing priority while pending unregisters before and registers after the
        /// change, so it moves between lists.
        /// </summary>
        public override void registerInterrupt(IInterruptBit bit)
        {
            if (prioritiesEnabled)
            {
                if (bit.HighPriority == false)
                {
                    lowPriorityInterrupts.Add(bit);
                    lowPriorityEvents = true;
                }
                else
                {
                    highPriorityEvents = true;
                    highPriorityInterrupts.Add(bit);
                }
            }
            else
            {
                base.registerInterrupt(bit);
            }
        }

        /// <summary>
        /// Must see the same HighPriority the source had when registered, otherwise Remove targets
        /// the other list and finds nothing; each events flag is then recomputed from its list's
        /// count.
        /// </summary>
        public override void unregisterInterrupt(IInterruptBit bit)
        {
            if (prioritiesEnabled)
            {
                if (bit.HighPriority == false)
                {
                    lowPriorityInterrupts.Remove(bit);
                    if (lowPriorityInterrupts.Count == 0)
                        lowPriorityEvents = false;
                    else
                        lowPriorityEvents = true;
                }
                else
                {
                    highPriorityInterrupts.Remove(bit);
                    if (highPriorityInterrupts.Count == 0)
                        highPriorityEvents = false;
                    else
                        highPriorityEvents = true;
                }
            }
            else
            {
                base.unregisterInterrupt(bit);
            }
        }

        /// <summary>
        /// Unlike onInterrupt, this ignores GIEL and prioritiesEnabled and reads only the
        /// high-priority flag.
        /// </summary>
        public bool onHighpriorityInterrupt()
        {
            return GIE && highPriorityEvents;
        }

        /// <summary>
        /// Example: GIE true, GIEL false and only a low-priority source pending gives false; with
        /// GIEL true it gives true.
        /// </summary>
        public override bool onInterrupt()
        {
            if (prioritiesEnabled)
            {
                // GIE gates high-priority requests and low ones need both GIE and GIEL set.
                return (GIE && highPriorityEvents  || GIE && GIEL && lowPriorityEvents );
            }
            else
                return base.onInterrupt();
        }


        public override int[] getRegisterAddresses()
        {
            // 0xFF0 is listed but has no case in read or write, so it reads 0 and writes are
            // dropped.
            return new int[] { 0xFF2, 0xFF1, 0xFF0, 0xFD0, 0xF9E, 0xF9D, 0xFA1, 0xFA0, 0xFA4, 0xFA3 };
        }

        public override int read(int address)
        {
            switch (address)
            {
                case 0xF9D:
                    return PIE1;

                case 0xF9E:
                    return PIR1;

                case 0xFA1:
                    return PIR2;

                case 0xFA0:
                    return PIE2;

                case 0xFA4:
                    return PIR3;

                case 0xFA3:
                    return PIE3;

                case 0xFD0:
                    return RCON;

                case 0xFF1:
                    return INTCON2;

                case 0xFF2:
                        return INTCON;

                // Unhandled addresses read as 0 rather than falling back to INTCON as the PIC16
                // controllers do.
                default:
                    return 0;
            }
        }

        public override void write(int address, int value)
        {
            switch (address)
            {
                case 0xF9D:
                    PIE1 = value;
                    break;

                case 0xF9E:
                    PIR1 = value;
                    break;

                case 0xFA1:
                    PIR2 = value;
                    break;

                case 0xFA0:
                    PIE2 = value;
                    break;

                case 0xFA4:
                    PIR3 = value;
                    break;

                case 0xFA3:
                    PIE3 = value;
                    break;

                case 0xFD0:
                    RCON = value;
                    break;

                case 0xFF1:
                        INTCON2 = value;
                    break;

                case 0xFF2:
                            INTCON = value;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Bits 7 to 0 on read: GIE, GIEL, Timer0 enable, INT0 enable, unused, Timer0 flag, INT0
        /// flag, unused.
        /// </summary>
        private int INTCON
        {
            get
            {
                return buildRegister(GIE,
                    GIEL,
                    Timer0.Enable,
                    INT0.Enable,
                    false,
                    Timer0.InterruptFlag,
                    INT0.InterruptFlag,
                    false);
            }
            set
            {
                // Goes through setGIE, so every INTCON write is logged in the history with pc -1.
                setGIE((value & 0x80) != 0, -1);
                GIEL = (value & 0x40) != 0;
                // Copying GIEL into PEIE lets base.onInterrupt treat bit 6 as the peripheral
                // enable when priorities are off.
                PEIE = GIEL;
                Timer0.Enable = (value & 0x20) != 0;
                INT0.Enable = (value & 0x10) != 0;
                Timer0.InterruptFlag = (value & 0x04) != 0;
                INT0.InterruptFlag = (value & 0x02) != 0;
            }
        }

        /// <summary>
        /// Only bit 7 is modelled; other bits read 0 and are ignored on write.
        /// </summary>
        private int RCON
        {
            get 
            {
                return buildRegister(prioritiesEnabled,false,false,false,false,false,false,false);
            }
            set
            {
                prioritiesEnabled = (value & 0x80)  != 0;
            }
        }

        /// <summary>
        /// Bit 6 selects INT0's edge, set meaning rising, and bit 2 sets Timer0's HighPriority;
        /// other bits read 0.
        /// </summary>
        private int INTCON2
        {
            get
            {
                return buildRegister(false, INT0.RisingEdge, false, false, false, Timer0.HighPriority, false, false);
            }
            set
            {
                Timer0.HighPriority = (value & 0x4) != 0;
                INT0.RisingEdge = (value & 0x40) != 0;
            }
        }

        /// <summary>
        /// Declared without override, these hide the base PIR2 and PIE2, so read and write in this
        /// class map CCP2 at bit 0 rather than EE at bit 4.
        /// </summary>
        private int PIR2
        {
            get
            {
                return buildRegister(false, false,false,false,false,false,false,CCP2.InterruptFlag);
            }
            set
            {
                CCP2.InterruptFlag = (value & 0x1) != 0;
            }
        }

        private int PIE2
        {
            get
            {
                return buildRegister(false, false, false, false, false, false, false, CCP2.Enable);
            }
            set
            {
                CCP2.Enable = (value & 0x1) != 0;
            }
        }

        /// <summary>
        /// RC2 sits at bit 5 and TX2 at bit 4 in both PIR3 and PIE3; other bits read 0.
        /// </summary>
        private int PIR3
        {
            get
            {
                return buildRegister(false, false, RC2.InterruptFlag, TX2.InterruptFlag, false, false, false, false);
            }
            set
            {
                TX2.InterruptFlag = (value & 0x10) != 0;
                RC2.InterruptFlag = (value & 0x20) != 0;
            }
        }

        private int PIE3
        {
            get
            {
                return buildRegister(false, false, RC2.Enable, TX2.Enable, false, false, false, false);
            }
            set
            {
                TX2.Enable = (value & 0x10) != 0;
                RC2.Enable = (value & 0x20) != 0;
            }
        }


    }
}
