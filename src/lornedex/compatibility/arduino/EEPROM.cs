/*
 * Gives byte-addressed read and write access over a ByteDataStore. Every address is folded into
 * the store with a mask, and locking and unlocking pass straight through to the store.
 */
using com.lornedex.io;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class EEPROM
    {
        private ByteDataStore eeprom;

        private int mask;

        /// <summary>
        /// Leaves the store null, so reads and writes need an instance built with the other
        /// constructor.
        /// </summary>
        public EEPROM()
        {
        }
        public EEPROM(ByteDataStore eeprom)
        {
            this.eeprom = eeprom;
            // Address wrapping relies on the size being a power of two: with 1024 bytes the mask
            // is 1023, so address 1030 lands on 6.
            mask = eeprom.size() - 1;
        }

        public virtual int read(int address)
        {
            // The mask yields 0..255, so a byte written as -128 reads back as 128.
            return eeprom.peekByte(address & this.mask) & 0xff;
        }

        public virtual void write(int address, int value_Renamed)
        {
            // Only the low eight bits are kept: 300 is stored as 44.
            eeprom.pokeByte(address & this.mask, (sbyte)value_Renamed);
        }

        public virtual void write(int address, sbyte value_Renamed)
        {
            eeprom.pokeByte(address & this.mask, value_Renamed);
        }

        public virtual void write(int address, long value_Renamed)
        {
            eeprom.pokeByte(address & this.mask, (sbyte)value_Renamed);
        }

        public virtual void unlockStore()
        {
            eeprom.unlockStore();
        }

        public virtual void lockStore()
        {
            eeprom.lockStore();
        }

    }
}
