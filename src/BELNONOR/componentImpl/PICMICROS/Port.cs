/*
 * Models one I/O port as a special-function register serving three addresses: port, tris and
 * latch. A read of the port address mixes live pin levels for bits whose tris bit is set with
 * latch bits for the rest. Writes to tris or latch push the new state out to the pins through
 * picMod, and unchanged values cause no update.
 */
namespace belnonor.componentImpl.PICMICROS
{
    using System.Runtime.CompilerServices;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;
    using com.solvaria.interfaces;

    public class Port : ISFR
    {
        private IopenBELNONORInterface parent;
        private IOpenBELNONORVoltage[] pins;
        private int port_regAddr;
        private int tris_regAddr;
        private int latch_regAddr;
        private int latch_reg;
        private int tris_reg;

        public Port(IopenBELNONORInterface parent, IOpenBELNONORVoltage[] portPins, int port_reg, int tris_reg, int latch_reg)
        {
            // All tris bits start set, so at first a port read shows the pins for every bit.
            this.tris_regAddr = 0x1ff;
            this.tris_reg = 0x1ff;
            this.parent = parent;
            this.pins = portPins;
            this.port_regAddr = port_reg;
            this.tris_regAddr = tris_reg;
            this.latch_regAddr = latch_reg;
        }

        [IndexerName("getPin")]
        public IOpenBELNONORVoltage this[int pin]
        {
            get
            {
                return this.pins[pin];
            }
        }

        public int read(int address)
        {
            int value;
            if (address == this.tris_regAddr)
            {
                return (this.tris_reg & 0xff);
            }
            if (address == this.port_regAddr)
            {
                // Example: tris 0xF0, pins 0xA5 and latch 0x3C give (0xF0 & 0xA5) | (0x3C & 0x0F)
                // = 0xA0 | 0x0C = 0xAC.
                value = ((this.tris_reg & picMod.readPortBits(ref this.pins)) | (this.latch_reg & (this.tris_reg ^ 0xff))) & 0xff;
            }
            else
            {
                value = this.latch_reg;
            }
            return value;
        }

        public void ClearTrisBit(int bit)
        {
            int mask = 1 << bit;
            // OR then XOR clears just that bit, so with tris 0xFF and bit 3 the result is 0xF7;
            // the pins are refreshed even if the bit was already clear.
            this.tris_reg = (this.tris_reg | mask) ^ mask;
            picMod.writeTRISPortBits(ref this.pins, ref this.tris_reg, ref this.latch_reg, ref this.parent);
            picMod.writePortBits(ref this.pins, this.tris_reg, this.latch_reg);
        }

        /// <summary>
        /// A tris write changes direction, then refreshes the pins. A write to any other address,
        /// including the port address, updates the latch.
        /// </summary>
        public void write(int address, int value)
        {
            if (address == this.tris_regAddr)
            {
                if (value != this.tris_reg)
                {
                    this.tris_reg = value;
                    picMod.writeTRISPortBits(ref this.pins, ref value, ref this.latch_reg, ref this.parent);
                    picMod.writePortBits(ref this.pins, this.tris_reg, this.latch_reg);
                }
            }
            else if (value != this.latch_reg)
            {
                this.latch_reg = value;
                picMod.writePortBits(ref this.pins, this.tris_reg, this.latch_reg);
            }
        }

        public int[] getRegisterAddresses()
        {
            int[] numArray = new int[3];
            numArray[0] = this.port_regAddr;
            numArray[1] = this.tris_regAddr;
            numArray[2] = this.latch_regAddr;
            return numArray;
        }
    }
}
