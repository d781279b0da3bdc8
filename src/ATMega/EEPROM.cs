/*
 * Emulates the 0x400-byte EEPROM and its four I/O registers EEARH, EEARL, EEDR and EECR, which the
 * constructor attaches to the register file at 0x42, 0x41, 0x40 and 0x3F. A write to EECR updates
 * the control flags and subscribes Tick to the flash clock when the master write, read or
 * ready-interrupt flag is set. Tick then counts down the master-write window and performs pending
 * writes and reads at the address built from EEARH and EEARL. It reports changed registers through
 * DataMemory and unsubscribes once its work is done.
 */
using System;
using garvalin;

namespace ATMega
{
	public class EEPROM : ClockedAVRDevice
    {
        private byte[] Memory;

        private byte EEARH;

        private byte EEARL;

        private byte EEDR;

        // EECR - EEPROM Control Register
        private const int EEPM1 = 5; // EEPROM Programming Mode bit 1
        private const int EEPM0 = 4; // EEPROM Programming Mode bit 0
        private const int EERIE = 3; // EEPROM Ready Interrupt Enable
        private const int EEMPE = 2; // EEPROM Master Write Enable
        private const int EEPE = 1; // EEPROM Write Enable
        private const int EERE = 0; // EEPROM Read Enable

        /// <summary>
        /// Two-bit programming mode, kept in step with EECR_EEPM1 and EECR_EEPM0 by their setters;
        /// getMode casts it to ProgrammingMode.
        /// </summary>
        private byte EECR_EEPM;
        private bool eecr_eepm1;
        private bool eecr_eepm0;
        private bool EECR_EERIE;
        private bool EECR_EEMPE;
        private bool EECR_EEPE;
        private bool EECR_EERE;

        private bool EECR_EEPM1
        {
            get
            {
                return this.eecr_eepm1;
            }
            set
            {
                eecr_eepm1 = value;
                BitField.Set(ref EECR_EEPM, 1, value);
            }
        }
        private bool EECR_EEPM0
        {
            get
            {
                return this.eecr_eepm0;
            }
            set
            {
                eecr_eepm0 = value;
                BitField.Set(ref EECR_EEPM, 0, value);
            }
        }

        private enum ProgrammingMode
        {
            ERASE_AND_WRITE = 0,
            ERASE_ONLY = 1,
            WRITE_ONLY = 2,
            UNDEFINED = 3
        }
        
        /// <summary>
        /// Packs the six flags into bits 5 down to 0, so bits 6 and 7 always read as 0. Writing
        /// unpacks the same bits; for example, 0x06 sets EEMPE and EEPE and clears the rest.
        /// </summary>
        private byte EECR
        {
            get
            {
                byte val = 0;
                if (EECR_EEPM1)
                {
                    val |= (byte)(1 << EEPM1);
                }
                if (EECR_EEPM0)
                {
                    val |= (1 << EEPM0);
                }
                if (EECR_EERIE)
                {
                    val |= (1 << EERIE);
                }
                if (EECR_EEMPE)
                {
                    val |= (1 << EEMPE);
                }
                if (EECR_EEPE)
                {
                    val |= (1 << EEPE);
                }
                if (EECR_EERE)
                {
                    val |= (1 << EERE);
                }

                return val;
            }
            set
            {
                EECR_EEPM1 = (value & (1 << EEPM1)) == (1 << EEPM1);
                EECR_EEPM0 = (value & (1 << EEPM0)) == (1 << EEPM0);
                EECR_EERIE = (value & (1 << EERIE)) == (1 << EERIE);
                EECR_EEMPE = (value & (1 << EEMPE)) == (1 << EEMPE);
                EECR_EEPE = (value & (1 << EEPE)) == (1 << EEPE);
                EECR_EERE = (value & (1 << EERE)) == (1 << EERE);
            }
        }

        ProgrammingMode getMode()
        {
            return (ProgrammingMode)EECR_EEPM;
        }

        private int masterWriteTick;     // 4 ticks to keep EEMPE ON after writing

        public const int MEMORY_SIZE = 0x400;

        private InterruptController controller;
        private DataMemory datamemory;
        private ClockSource clockSource;

        private string _eepromFile;

        public EEPROM(DeviceManager deviceManager, RegisterFile file, ClockSource clockSource)
        {
            this.deviceManager = deviceManager;
            this.clockSource = clockSource;
            
            datamemory = (DataMemory)deviceManager[DeviceManager.Devices.DATA_MEMORY];
            controller = (InterruptController)deviceManager[DeviceManager.Devices.INTERRUPTCONTROLLER];
            
            // Starts with every byte at 0xFF. Reset does not touch Memory, so its contents survive
            // a device reset.
            Memory = new byte[MEMORY_SIZE];
            // EEPROM is 0xFF after chip erase
            for (int i = 0; i < MEMORY_SIZE; i++)
            {
                Memory[i] = 0xFF;
            }

            file.getRegister(0x42).makeReadWriteRegister(delegate
            {
                return EEARH;
            }, delegate (byte content)
            {
                EEARH = content;
            });
            file.getRegister(0x41).makeReadWriteRegister(delegate
            {
                return EEARL;
            }, delegate (byte content)
            {
                EEARL = content;
            });
            file.getRegister(0x40).makeReadWriteRegister(delegate
            {
                return EEDR;
            }, delegate (byte content)
            {
                EEDR = content;
            });
            file.getRegister(0x3F).makeReadWriteRegister(delegate
            {
                return EECR;
            }, (byte)63, delegate (byte content)
            {
                // EEPE only stays set when EEMPE was already set before this write. A program must
                // therefore set EEMPE in one write and EEPE in a later one while the window is
                // still open.
                bool wasEEMPE = EECR_EEMPE;
                EECR = content;

                if (!wasEEMPE)
                {
                    EECR_EEPE = false;
                }
                
                // Every write with EEMPE set restarts the four-tick window.
                if (EECR_EEMPE)
                {
                    masterWriteTick = 4;
                }

                // Removing the handler before adding it keeps at most one subscription, however
                // many EECR writes arrive.
                if (EECR_EEMPE || EECR_EERE || EECR_EERIE)
                {
                    ((FlashClock)clockSource.getClock(ClockSource.Clocks.clkFLASH)).tickEvent -= Tick;
                    // Start Listening for Flash Clock
                    ((FlashClock)clockSource.getClock(ClockSource.Clocks.clkFLASH)).tickEvent += Tick;
                }
                
            }, (byte)63);

        }

        public string EepromFile
        {
            get
            {
                return _eepromFile;
            }
            set
            {
                _eepromFile = value;
                Logger.Add("EEPROM uses file " + value);
            }
        }

        /// <summary>
        /// Addresses wrap modulo 0x400; for example, 0x510 reads byte 0x110.
        /// </summary>
        private byte ReadAddress(int address)
        {
            address %= MEMORY_SIZE;
            return Memory[address];
        }

        private void WriteAddress(int address, byte x)
        {
            address %= MEMORY_SIZE;
            Memory[address] = x;
        }

        private byte WriteOnlyValue(byte orig, byte newval)
        {
            return (byte)((orig) & (newval));
        }

        /// <summary>
        /// Each flash-clock tick first counts the EEMPE window down. When the window is at 0, EEMPE
        /// is cleared and the handler unsubscribes, and this includes the first tick after a read
        /// or interrupt-enable write that never opened the window. The rest of this Tick still
        /// runs.
        /// </summary>
        public override void Tick()
        {
            if (masterWriteTick > 0)
            {
                masterWriteTick--;
            }
            if (masterWriteTick == 0)
            {
                EECR_EEMPE = false;
                datamemory.IndicateRegisterChange(0x3F); // EECR
                // Stop Listening For Flash Clock
                ((FlashClock)clockSource.getClock(ClockSource.Clocks.clkFLASH)).tickEvent -= Tick;
            }


            // A write needs both EEPE and EEMPE set on this tick. EEPE is cleared either way, so a
            // request that arrives after the window has closed stores nothing.
            if (EECR_EEPE)
            {
                if (EECR_EEMPE)
                {
                    byte x = 0;
                    int address = (EEARH << 8) + EEARL;
                    ProgrammingMode mode = getMode();

                    // Example in WRITE_ONLY mode: an old byte of 0xF0 and EEDR of 0x3C store 0x30.
                    // UNDEFINED matches no case, so x keeps its initial 0.
                    switch (mode)
                    {
                        case ProgrammingMode.ERASE_AND_WRITE:
                            x = EEDR;
                            break;
                        case ProgrammingMode.ERASE_ONLY:
                            x = 0xFF;
                            break;
                        case ProgrammingMode.WRITE_ONLY:
                            x = (byte)(Memory[address % MEMORY_SIZE] & EEDR);
                            break;
                    }
                    WriteAddress(address, x);
                }
                
                EECR_EEPE = false;
                datamemory.IndicateRegisterChange(0x3f); // EECR
                // Stop Listening For Flash Clock once the EEMPE countdown has ended
                if (masterWriteTick == 0)
                {
                    ((FlashClock)clockSource.getClock(ClockSource.Clocks.clkFLASH)).tickEvent -= Tick;
                }
            }


            // A read copies the byte into EEDR on this same tick and reports both EEDR and EECR as
            // changed.
            if (EECR_EERE)
            {
                int address = (EEARH << 8) + EEARL;
                EEDR = ReadAddress(address);
                datamemory.IndicateRegisterChange(0x40);
                EECR_EERE = false;
                datamemory.IndicateRegisterChange(0x3f); // EECR
                // Stop Listening For Flash Clock once the EEMPE countdown has ended
                if (masterWriteTick == 0)
                {
                    ((FlashClock)clockSource.getClock(ClockSource.Clocks.clkFLASH)).tickEvent -= Tick;
                }
                    
            }

            // While EERIE stays set, EE_READY is set pending on every tick this handler still
            // receives.
            if (EECR_EERIE)
            {
                controller.SetPending(InterruptController.InterruptVectors.EE_READY);
            }

        }

        public byte this[int index]
        {
            get
            {
                return ReadAddress(index);
            }
            set
            {
                WriteAddress(index, value);
            }
        }

        /// <summary>
        /// Copies at most 0x400 bytes; when the array is shorter, the remaining bytes keep their
        /// previous values.
        /// </summary>
        public void WriteMemory(byte[] b)
        {
            int max = Math.Min(b.Length, MEMORY_SIZE);
            for (int i = 0; i < max; i++)
            {
                Memory[i] = b[i];
            }
        }

        public byte[] GetMemoryClone()
        {
            byte[] clone = new byte[MEMORY_SIZE];
            for (int i = 0; i < MEMORY_SIZE; i++)
            {
                clone[i] = this[i];
            }
            return clone;
        }
        
        /// <summary>
        /// Clears the registers and the window and drops the flash-clock subscription, but leaves
        /// Memory unchanged.
        /// </summary>
        public override void Reset()
        {
            EEARH = 0;
            EEARL = 0;
            EEDR = 0;
            EECR = 0;
            masterWriteTick = 0;
            // Stop Listening For Flash Clock
            ((FlashClock)clockSource.getClock(ClockSource.Clocks.clkFLASH)).tickEvent -= Tick;

        }
    }
}
