/*
 * Gives a 12-family core, built on CPU16FCORE, its view of four core registers: STATUS, PCL,
 * PCLATH and FSR. Each register is reachable at a bank 0 address and at that address plus 128.
 * read packs the base class's flag and register fields into byte values. write unpacks a byte back
 * into those fields and also updates pageOffset from the bank bits. Addresses outside these eight
 * are ignored by write and read back as 0.
 */
using Microsoft.VisualBasic.CompilerServices;
namespace belnonor.componentImpl.PICMICROS.core
{
    internal class CPU12FCORE : CPU16FCORE, ISFR
    {
        
        public CPU12FCORE(DeviceSim device, int romSize, int ramSize, picROM rom, int eepromSize, int[] memoryMap) : 
                base(device, romSize, ramSize, rom, eepromSize, memoryMap)
        {
        }
        
        /// <summary>
        /// This is an explicit interface implementation, so it can only be called through an ISFR
        /// reference. It lists the same eight addresses that the read and write switches handle, in
        /// bank 0 and bank 1 pairs.
        /// </summary>
        int[] ISFR.getRegisterAddresses()
        {
            return new int[] {4, 132, 2, 130, 10, 138, 3, 131};
        }
        
        public override int family()
        {
            return 12;
        }
        
        /// <summary>
        /// Builds the register value from separate fields, not from stored bytes.
        /// </summary>
        public int read(int address)
        {
            // Any address the switch does not name returns this default of 0.
            int read = default;
            switch (address)
            {
                case 3:
                case 131:
                {
                    // The flags map to bits 0, 1, 2, 5, 6 and 7. Bits 3 and 4 always read as 0.
                    // For example, C, Z and RP0 set give 1 + 4 + 32 = 37.
                    if (this.C_)
                    {
                        read = checked(read + 1);
                    }
                    if (this.DC_)
                    {
                        read = checked(read + 2);
                    }
                    if (this.Z_)
                    {
                        read = checked(read + 4);
                    }
                    if (this.RP0_)
                    {
                        read = checked(read + 32);
                    }
                    if (this.RP1_)
                    {
                        read = checked(read + 64);
                    }
                    if (this.IRP_)
                    {
                        read = checked(read + 128);
                    }
                    break;
                }
                case 2:
                case 130:
                {
                    // Only the low 8 bits are returned. For example, pc_reg 0x345 reads as 0x45.
                    read = (this.pc_reg & 255);
                    break;
                }
                case 10:
                case 138:
                {
                    read = this.pclath_reg;
                    break;
                }
                case 4:
                case 132:
                {
                    read = this.fsr_reg;
                    break;
                }
            }
            return read;
        }
        
        /// <summary>
        /// Splits the written byte into the same fields that read packs.
        /// </summary>
        public void write(int address, int value)
        {
            switch (address)
            {
                case 3:
                case 131:
                {
                    this.C_ = ((value & 1) 
                                != 0);
                    this.DC_ = ((value & 2) 
                                != 0);
                    this.Z_ = ((value & 4) 
                                != 0);
                    this.RP0_ = ((value & 32) 
                                != 0);
                    this.RP1_ = ((value & 64) 
                                != 0);
                    this.IRP_ = ((value & 128) 
                                != 0);
                    // Bits 5 and 6 (mask 96), times 4, give the bank base. Value 0x20 gives 32 * 4
                    // = 128, value 0x40 gives 256, and value 0x60 gives 384.
                    this.pageOffset = ((value & 96) 
                                * 4);
                    break;
                }
                // For example, PCLATH 0x23 and a written 0x45 give pc_reg 0x345, since only PCLATH
                // bits 0 to 4 are kept.
                case 2:
                case 130:
                {
                    // The written byte is the low byte of PC, and PCLATH gives the high bits.
                    this.pc_reg = ((this.pclath_reg & 0x1f) << 8) | (value & 0xff);
                    break;
                }
                case 10:
                case 138:
                {
                    // Stored unmasked. Only bits 0 to 4 take effect, and only when PCL is written.
                    this.pclath_reg = value;
                    break;
                }
                case 4:
                case 132:
                {
                    // Stored as given, with no masking to 8 bits.
                    this.fsr_reg = value;
                    break;
                }
            }
        }
    }
}
