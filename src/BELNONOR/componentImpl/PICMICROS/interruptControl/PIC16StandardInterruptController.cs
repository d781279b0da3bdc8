/*
 * Maps an INTCON plus PIR1/PIE1 register set onto the shared controller; read and write send 0xC
 * and 0x8C to PIR1 and PIE1 and every other address to INTCON. INTCON bit 6 is EE's enable instead
 * of PEIE and EE counts as a standard source, and since nothing here sets PEIE, peripheral sources
 * cannot make onInterrupt true.
 */
namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    class PIC16StandardInterruptController : InterruptController
    {

        public PIC16StandardInterruptController() : base()
        {
        }

        public override int[] getRegisterAddresses()
        {
            // The four INTCON mirror addresses come first, then PIR1 and PIE1.
            return new int[] { 0xB, 0x8B, 0x10B, 0x18B, 0xC, 0x8C };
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
        /// EE's enable also sits at bit 7 of the inherited PIE1, so writing either register changes
        /// it. GIE_ is written directly, bypassing the pc history.
        /// </summary>
        private int INTCON
        {
            get
            {
                return buildRegister(GIE,
                    EE.Enable,
                    Timer0.Enable,
                    INT0.Enable,
                    RB.Enable,
                    Timer0.InterruptFlag,
                    INT0.InterruptFlag,
                    RB.InterruptFlag);
            }
            set
            {
                GIE_ =  (value & 0x80) != 0;
                EE.Enable = (value & 0x40) != 0;
                EE.InterruptFlag = (value & 0x02) != 0;
                Timer0.Enable =    (value & 0x20) != 0;
                Timer0.InterruptFlag = (value & 0x04) != 0;
                INT0.Enable =  (value & 0x10) != 0;
                INT0.InterruptFlag = (value & 0x02) != 0;
                RB.Enable =    (value & 0x08) != 0;
                RB.InterruptFlag = (value & 0x01) != 0;
            }
        }



        protected override bool this[IInterruptBit bit]
        {
            get
            {
                return bit == Timer0 || bit == INT0 || bit == EE || bit == RB;
            }
        }
    }
}
