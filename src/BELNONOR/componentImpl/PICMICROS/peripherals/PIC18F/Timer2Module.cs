/*
 * Holds the settings of a timer used as a PWM time base: its control and period registers are
 * stored on write and read back, while its count register always reads 0 and ignores writes. It
 * does no counting of its own; a CCP module reads PeriodRegister and PrescaleValue to work out its
 * PWM period and duty.
 */
using com.solvaria;
using belnonor.componentImpl.PICMICROS.peripherals;
using belnonor.componentImpl.PICMICROS;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS.peripherals.PIC18F
{
    class Timer2Module : TimerModule, ISFR
    {
        int SFR_T2CON;
        int SFR_TMR2;
        int SFR_PR2;
        int SFR_T2CON_INDEX = 0;
        int SFR_TMR2_INDEX = 1;
        int SFR_PR2_INDEX = 2;
        private int[] regs;

        int TCON_Reg;


        public Timer2Module(DeviceSim device, InterruptBit interrupt) : base(device, interrupt)
        {
            regs = device.SFRAddresses(new string[]
                   {"T2CON", "TMR2", "PR2"});

            SFR_T2CON = regs[SFR_T2CON_INDEX];
            SFR_TMR2 = regs[SFR_TMR2_INDEX];
            SFR_PR2 = regs[SFR_PR2_INDEX];

        }

        public override int PrescaleValue
        {
            get
            {
                // The low two bits pick the prescale: 0 gives 1, 1 gives 4, and both 2 and 3 give
                // 16.
                int prescale = T2CON & 3;
                if (prescale == 0)
                {
                    return 1;
                }
                else if (prescale == 1)
                {
                    return 4;
                }
                else
                {
                    return 16;
                }
            }
        }

        #region PERIPHERAL MEMBERS

        public int[] getRegisterAddresses()
        {
            return regs;
        }

        public int read(int address)
        {

            if (address == SFR_T2CON)
            {
                return T2CON;
            }
            else if (address == SFR_PR2)
            {
                // PR2 is kept in reg_Period, which PeriodRegister passes to the CCP module's PWM
                // period.
                return reg_Period;
            }
            else if (address == SFR_TMR2)
            {
                return 0;
            }
            return 0;
        }

        public void write(int address, int value)
        {
            if (address == SFR_T2CON)
            {
                T2CON = value;
            }
            else if (address == SFR_TMR2)
            {
                // cant change TMR2 - its the counter register
            }
            else if (address == SFR_PR2)
            {
                reg_Period = value;

            }
        }



        /// <summary>
        /// A plain store: a CCP module in PWM mode picks up the new prescale in its duty from the
        /// next cycle, but in its period only when its own control register is written again.
        /// </summary>
        public int T2CON
        {
            get
            {
                return ptyT2CON;
            }
            set
            {
                ptyT2CON = value;

            }
        }

        #endregion


        int ptyT2CON;
        int REGISTER_T2CON;



    }



}
