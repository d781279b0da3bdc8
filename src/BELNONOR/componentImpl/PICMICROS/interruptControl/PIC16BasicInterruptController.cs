
/*
 * Maps a PIC that has only an INTCON register: read and write ignore the address, so both listed
 * addresses and any other reach INTCON. Bit 6 of INTCON is EE's enable rather than PEIE, and
 * nothing in this class sets PEIE, so only the four sources the indexer classes as standard can
 * make onInterrupt true.
 */
namespace belnonor.componentImpl.PICMICROS.interruptControl
{
    class PIC16BasicInterruptController : InterruptController
    {

        public PIC16BasicInterruptController() : base()
        {

        }

        public override int[] getRegisterAddresses()
        {
            return new int[] { 0xB, 0x8B };
        }

        public override int read(int address)
        {
            return INTCON;
        }

        public override void write(int address, int value)
        {

            INTCON = value;
        }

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

        /// <summary>
        /// EE joins Timer0, INT0 and RB as a standard source, so it needs only GIE to trigger.
        /// </summary>
        protected override bool this[IInterruptBit bit]
        {
            get
            {
                return bit == Timer0 || bit == INT0 || bit == EE || bit == RB;
            }
        }

    }
}
