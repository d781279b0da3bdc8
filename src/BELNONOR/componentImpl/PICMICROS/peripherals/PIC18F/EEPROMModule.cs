using belnonor.componentImpl.PICMICROS.interruptControl;
using com.solvaria.openBELNONOR;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    /// <summary>
    /// Models the data EEPROM through five registers. A write is stored at once, and WR stays set
    /// for a timed interval afterwards.
    /// </summary>
    class EEPROMModule : Peripheral, ISFR
    {
        private const int DataEECON1 = 0xFA6;
        private const int DataEECON2 = 0xFA7;
        private const int DataEEADATA = 0xFA8;
        private const int DataEEADR = 0xFA9;
        private const int DataEEADRH = 0xFAA;

        #region Interrupt Control Register Bits

        private InterruptBit myInterrupt;

        #endregion

        private DebuggableEEPROM eeprom;

        /// <summary>
        /// The current location of the eeprom
        /// The actual location is the eepromAddress
        /// & with the size of the memory - 1
        /// </summary>
        private int eepromAddress;

        /// <summary>
        /// The data being written to or read from
        /// the eeprom
        /// </summary>
        private byte data;
        
        /// <summary>
        /// A bitmask to make sure that the accesses are in the 
        /// eeprom's range.  It is eepromSize - 1
        /// </summary>
        private int sizeMask;
        
        /// <summary>
        /// The amount of time until the EEPROM
        /// writes are completed
        /// </summary>
        private double writeTime;
        
        private bool EEPGD;
        private bool CFGS;
        private bool FREE;
        private bool WRERR;
        private bool WREN;
        private bool WR;
        private bool RD;

        public EEPROMModule(DeviceSim device, DebuggableEEPROM eeprom,
            InterruptBit interrupt)
            : base(device)
        {
            this.eeprom = eeprom;
            // Addresses are masked to 10 bits, so only 1024 locations are reachable. An address
            // above 0x3FF wraps around.
            sizeMask = 0x3ff;
            myInterrupt = interrupt;
        }

        ///<summary>
        ///Counts down the time of a pending write and
        ///clears WR once it has completed
        ///</summary>
        public override double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo)
        {
            // Each step takes time off a pending write. The return value tells the simulator how
            // long until the peripheral next needs stepping.
            writeTime -= stepTime;
            // Once the 4 ms has elapsed, WR is released and the module stops being stepped until
            // the next write registers it again.
            if (writeTime <= 0)
            {
                WR = false;
                unRegisterPeripheral();
                return 0;
            }
            return writeTime;
        }

        /// <summary>
        /// Returns the time until the pending write completes
        /// </summary>
        public override double getNextChange(double elapsedTime)
        {
            return writeTime;
        }

        ///<summary>
        ///Return a list of the addresses of the data EEPROM
        ///control registers
        ///</summary>
        public int[] getRegisterAddresses()
        {
            return new int[]{DataEECON1, //0xFA6
                DataEECON2, //0xFA7
                DataEEADATA, //0xFA8
                DataEEADR, //0xFA9
                DataEEADRH}; //0xFAA
        }

        ///<summary>
        ///returns the value in one of the data EEPROM registers.
        ///</summary>
        public int read(int address)
        {
            switch (address)
            {
                case DataEECON1:
                    return EECON1;
                case DataEECON2:
                    // EECON2 holds no state, so any write to it is discarded.
                    return 0; //can't be read, always reads 0
                case DataEEADATA:
                    return data;
                case DataEEADR:
                    return eepromAddress & 0xff;
                case DataEEADRH:
                    return (eepromAddress >> 8) & 0xff;
            }
            return 0;
        }

        ///<summary>
        ///writes a value to one of the data EEPROM registers
        ///</summary>
        public void write(int address, int value)
        {
            switch (address)
            {
                case DataEECON1:
                    EECON1 = value;
                    break;
                case DataEECON2:
                    break;
                case DataEEADATA:
                    data = (byte)value;
                    break;
                case DataEEADR:
                    // This keeps the current high bits and replaces the low byte. For example,
                    // 0x2F0 with EEADR written as 0x12 gives 0x212.
                    eepromAddress = ((eepromAddress & 0xf00) + value) & sizeMask;
                    break;
                case DataEEADRH:
                    // This keeps the current low byte and replaces the high bits. Only the lowest
                    // two bits of the high byte survive the mask, so writing 0x0F to EEADRH gives
                    // 0x3xx.
                    eepromAddress = ((eepromAddress & 0xff) + (value << 8)) & sizeMask;
                    break;
            }
        }

        #region register bit setting

        /// <summary>
        /// controls access to the EEPROM/FLASH memory spaces
        /// </summary>
        private int EECON1
        {
            get
            {
                int value = 0;
                if (EEPGD) value += 0x80;
                if (CFGS) value += 0x40;
                if (FREE) value += 0x10;
                if (WRERR) value += 0x8;
                if (WREN) value += 0x4;
                if (WR) value += 0x2;
                if (RD) value += 0x1;
                return value;
            }
            set
            {
                // The unimplemented bit 0x20 is dropped, so it always reads back as 0.
                EEPGD = (value & 0x80) != 0;
                CFGS = (value & 0x40) != 0;
                FREE = (value & 0x10) != 0;
                WRERR = (value & 0x8) != 0;
                WREN = (value & 0x4) != 0;
                // Software cannot clear WR while a write is in progress; only stepPeripheral
                // clears it. Writing WR again during a pending write does not start a second
                // write.
                if (!WR)
                {
                    WR = (value & 0x2) != 0;
                    // A write starts only when WR and WREN are set together and both CFGS and
                    // EEPGD are clear, which selects data EEPROM rather than flash or
                    // configuration space.
                    if ((WR && WREN) && !CFGS && !EEPGD)
                    {
                        //do a timed write
                        eeprom.Write(eepromAddress, data);
                        // The data is already stored here. The 4 ms only keeps WR set for the
                        // duration of a real write cycle.
                        writeTime = 4000 / 1000000.0; //4 ms to write
                        registerPeripheral();
                    }
                    else
                    {
                        WR = false;
                    }
                }
                // Setting RD loads EEDATA at once from the current address. The RD field itself is
                // not set here, so reads show RD as 0.
                if ((value & 0x1) != 0) 
                {
                    //do a read
                    if (!CFGS && !EEPGD)
                    {
                        data = eeprom.Read(eepromAddress);
                    }
                }
            }
        }

        #endregion
    }
}
