/*
 * Maps an INTCON/PIR/PIE register set whose addresses can be supplied at construction. read and
 * write compare the address against the PIR1, PIE1, PIR2 and PIE2 fields in that order and send
 * anything else to INTCON, so the four INTCON mirror addresses need no case of their own.
 * PIR1/PIE1 and PIR2/PIE2 use the base layouts, and the standard/peripheral split is the base one.
 */
namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    class PIC16ExtendedInterruptController : InterruptController
    {
        /// <summary>
        /// Order matters: entries 4 to 7 are PIR1, PIE1, PIR2 and PIE2, matching the names returned
        /// by SpecialFunctionRegisters.
        /// </summary>
        int[] sfrs = new int[] { 0x0B, 0x8B, 0x10B, 0x18B, 0xC, 0x8C, 0xD, 0x8D };
        int SFR_PIR1 = 0xC;
        int SFR_PIE1 = 0x8C;
        int SFR_PIR2 = 0xD;
        int SFR_PIE2 = 0x8D;

        public static string[] SpecialFunctionRegisters()
        {
            return new string[] { "INTCON", "INTCON_P1", "INTCON_P2", "INTCON_P3", "PIR1", "PIE1", "PIR2", "PIE2" };
        }

        public PIC16ExtendedInterruptController()
            : base()
        {
        }

        /// <summary>
        /// Expects at least eight addresses in the SpecialFunctionRegisters order; fewer throws
        /// IndexOutOfRangeException. The base constructor still runs implicitly, so all sources
        /// exist, and the array is kept by reference and returned by getRegisterAddresses.
        /// </summary>
        public PIC16ExtendedInterruptController(int[] addresses)
        {
            sfrs = addresses;
            SFR_PIR1 = addresses[4];
            SFR_PIE1 = addresses[5];
            SFR_PIR2 = addresses[6];
            SFR_PIE2 = addresses[7];
        }

        public override int[] getRegisterAddresses()
        {
            return sfrs;
        }

        public override int read(int address)
        {
            if (address == SFR_PIR1)
            {
                return PIR1;
            }
            else if (address == SFR_PIE1)
            {
                return PIE1;
            }
            else if (address == SFR_PIR2)
            {
                return PIR2;
            }
            else if (address == SFR_PIE2)
            {
                return PIE2;
            }
            else
            {
                return INTCON;
            }
        }

        public override void write(int address, int value)
        {
            if (address == SFR_PIR1)
            {
                PIR1 = value;
            }
            else if (address == SFR_PIE1)
            {
                PIE1 = value;
            }
            else if (address == SFR_PIR2)
            {
                PIR2 = value;
            }
            else if (address == SFR_PIE2)
            {
                PIE2 = value;
            }
            else
            {
                INTCON = value;
            }
        }

        /// <summary>
        /// Bits 7 to 0: GIE, PEIE, Timer0 enable, INT0 enable, RB enable, Timer0 flag, INT0 flag,
        /// RB flag; GIE_ is set directly, bypassing the pc history.
        /// </summary>
        private int INTCON
        {
            get
            {
                return buildRegister(GIE,
                    PEIE,
                    Timer0.Enable,
                    INT0.Enable,
                    RB.Enable,
                    Timer0.InterruptFlag,
                    INT0.InterruptFlag,
                    RB.InterruptFlag);
            }
            set
            {
                GIE_ = (value & 0x80) != 0;
                PEIE = (value & 0x40) != 0;
                Timer0.Enable = (value & 0x20) != 0;
                Timer0.InterruptFlag = (value & 0x04) != 0;
                INT0.Enable = (value & 0x10) != 0;
                INT0.InterruptFlag = (value & 0x02) != 0;
                RB.Enable = (value & 0x08) != 0;
                RB.InterruptFlag = (value & 0x01) != 0;
            }
        }
    }
}
