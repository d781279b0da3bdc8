/*
 * Maps a small PIC interrupt register set onto the shared controller: INTCON answers at two
 * addresses and PIR1 and PIE1 at one each. read and write switch on the address and send
 * everything that is not PIR1 or PIE1 to INTCON, so unlisted addresses also reach INTCON. PIR1 and
 * PIE1 are narrowed to EE, ADC and CCP1, and the standard sources are the base set of Timer0, INT0
 * and RB.
 */
namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    class PIC12InterruptController : InterruptController
    {

        public PIC12InterruptController()
            : base()
        {
        }

        public override int[] getRegisterAddresses()
        {
            // 0xB and 0x8B both reach INTCON through the default branch.
            return new int[] { 0xB, 0x8B, 0xC, 0x8C };
        }

        public override int read(int address)
        {
            switch (address)
            {
                case 0xC:
                    return PIR1;
                case 0x8C:
                    return PIE1;
                default:
                    return INTCON;
            }
        }

        public override void write(int address, int value)
        {
            switch (address)
            {
                case 0xC:
                    PIR1 = value;
                    break;
                case 0x8C:
                    PIE1 = value;
                    break;
                default:
                    INTCON = value;
                    break;
            }
        }

        /// <summary>
        /// Bits 7 to 0: GIE, PEIE, Timer0 enable, INT0 enable, unused, Timer0 flag, INT0 flag,
        /// unused. The setter assigns GIE_ directly, so these writes do not enter the pc history.
        /// </summary>
        private int INTCON
        {
            get
            {
                return buildRegister(GIE,
                    PEIE,
                    Timer0.Enable,
                    INT0.Enable,
                    false,
                    Timer0.InterruptFlag,
                    INT0.InterruptFlag,
                    false);
            }
            set
            {
                GIE_ = (value & 0x80) != 0;
                PEIE = (value & 0x40) != 0;
                Timer0.Enable = (value & 0x20) != 0;
                Timer0.InterruptFlag = (value & 0x04) != 0;
                INT0.Enable = (value & 0x10) != 0;
                INT0.InterruptFlag = (value & 0x02) != 0;
            }
        }

        /// <summary>
        /// Only bits 7, 6 and 2 are live; other bits read 0 and writes to them have no effect,
        /// unlike the base layout.
        /// </summary>
        public override int PIR1
        {
            get
            {
                return buildRegister(EE.InterruptFlag, 
                    ADC.InterruptFlag, false, false, false, CCP1.InterruptFlag, false, false);
            }
            set
            {
                CCP1.InterruptFlag = (value & 0x04) != 0;
                ADC.InterruptFlag = (value & 0x40) != 0;
                EE.InterruptFlag = (value & 0x80) != 0;
            }

        }

        public override int PIE1
        {
            get
            {
                return buildRegister(EE.Enable, ADC.Enable, false, false, false, CCP1.Enable, false, false);
            }
            set
            {
                CCP1.Enable = (value & 0x04) != 0;
                ADC.Enable = (value & 0x40) != 0;
                EE.Enable = (value & 0x80) != 0;
            }
        }
    }
}
