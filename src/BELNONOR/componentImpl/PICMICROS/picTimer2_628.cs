/*
 * Emulates timer 2 with a single PWM output on the CCP1 pin. Each doTimer call is one tick. The
 * prescaler turns ticks into counter steps, and the counter runs from 0 up to the period set
 * through PR2 and then restarts. Each completed period advances a postscaler, which raises the
 * Timer2 interrupt. When CCP1CON selects PWM, a restart drives the pin high and latches the duty,
 * and the pin goes low once the counter passes that duty. constructor must run before CCP1CON is
 * written, and T2CON sets both scale factors and enables counting.
 */
#pragma warning disable 162
using com.solvaria.interfaces;
using belnonor;

namespace belnonor.componentImpl.PICMICROS
{
    class picTimer2_628
    {
        /*****************************
          registers 
        ******************************/
        private const short T1CON = 0x12;
        private const short PIC16F877_PIR1 = 0xC;

        // TMR1_628ON
        private const short TOUTPS3 = 6;
        private const short TOUTPS2 = 5;
        private const short TOUTPS1 = 4;
        private const short TOUTPS0 = 3;
        private const short TMR2ON =2;
        private const short T2CKPS1= 1;
        private const short T2CKPS0 = 0;

        const short TMR2IF = 1;
        const short TMR2IE = 1;
        /*****************************
          END of registers 
        ******************************/

        //' Pointer to InterruptLogic object
        private interruptControl.InterruptLogic myInterrupt;

        // Timer 2 Settings.
        int myPostScaleFactor;
        int myPostScalor;
        int myPreScaleFactor;
        int myPreScalor;
        int myPeriod;
        bool myEnabled;
        int myCounter;
        bool myPWM1Enabled;

        bool useCCP1;
        int myCCPR1H;
        int myCCPR1L;
        int myPWM1Match10Bit;
        int myCPP1MatchLSB;
        bool pwmEdgeDetect;
        IOpenBELNONORVoltage myPinCCP1;
        private IopenBELNONORInterface myParent;

        /// <summary>
        /// The pin may be null; in that case the CCP1CON setter never turns PWM output on.
        /// </summary>
        public void constructor(ref belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic theInterruptLogic, ref IopenBELNONORInterface parent, ref IOpenBELNONORVoltage pinCCP1)
        {
            myInterrupt = theInterruptLogic;
            myPinCCP1 = pinCCP1;
            myParent = parent;
        }

        public int CCP1CON
        {
            set
            {
                // Keeps only bit 5 of the value as the duty's low bit: 0x3C gives 0x30 / 0x20 = 1,
                // while 0x1C gives 0x10 / 0x20 = 0.
                myCPP1MatchLSB = (value & 0x30) / 0x20;
                if (myPinCCP1 != null)
                {
                    // PWM is selected when bits 3 and 2 are both set. The registration checks keep
                    // the pin registered exactly once while PWM is on, and release it when another
                    // mode is written.
                    useCCP1 = (value & 0xC) == 0xC;
                    if (useCCP1)
                    {
                        if (!myPinCCP1.isARegisteredVoltageSource(myParent))
                            myPinCCP1.RegisterAsVoltageSource(myParent, 0.0);
                    }
                    else
                    {
                        if (myPinCCP1.isARegisteredVoltageSource(myParent))
                            myPinCCP1.UnRegisterAsVoltageSource(myParent);
                    }
                }
            }
        }

        public int CCPR1L
        {
            set
            {
                myCCPR1L = value;
            }
        }


        public int CCPR1H
        {
            set
            {
                myCCPR1H = value;
            }
        }

        public int TMR2
        {
            get
            {
                return myCounter;
            }
            set
            {
                // Writing the counter restarts both scale counts, so the next counter step needs a
                // full prescale count of ticks.
                myPreScalor = 0;
                myPostScalor = 0;
                myCounter = value;
            }
        }

        public int PR2
        {
            set
            {
                myPeriod = value;
            }
        }

        /// <summary>
        /// Advances one tick. Returns true after a period restart in PWM mode or when the pin was
        /// driven low, so the caller knows port values may need refreshing.
        /// </summary>
        public bool doTimer()
        {

            //    ' We may override the PORT values.
            bool dirty = false;

            if (myEnabled)
            { // 1 if timer2 is enabled
                myPreScalor = myPreScalor + 1;
                // With prescale 4, the counter steps on every fourth tick; with prescale 1, it
                // steps on every tick.
                if ((myPreScalor % myPreScaleFactor) == 0)
                {
                    // The counter must equal the period exactly. If the period is set below the
                    // current count, the counter runs to 255, wraps to 0 through the mask and
                    // matches on the next pass.
                    if (myCounter == myPeriod)
                    {
                        myCounter = 0;
                        // TMR2 -> PR2: 2Tosc, TMR2 is reset
                        // and PWM1 pin set

                        if (useCCP1)
                        {
                            // Tests the duty latched at the previous restart, so when that duty
                            // was zero the pin stays low through this period.
                            if (myPWM1Match10Bit > 0)
                            {
                                myPinCCP1.setHigh();
                            }
                            // The duty is latched only here, so a CCPR1L write takes effect from
                            // the next period. Example: CCPR1L 0x40 with low bit 1 gives 4 * 64 +
                            // 1 = 257.
                            myPWM1Match10Bit = (4 * myCCPR1L + myCPP1MatchLSB); // that value times 4
                            pwmEdgeDetect = true;
                            myPWM1Enabled = true; // is enabled
                            dirty = true;
                        }

                        myPostScalor = myPostScalor + 1;
                        // A postscale factor of 16 raises the interrupt on every sixteenth
                        // completed period.
                        if ((myPostScalor % myPostScaleFactor) == 0)
                        {
                            myInterrupt.doTimer2Interrupt();
                            myPostScalor = 0;
                        }

                    }
                    else
                    {
                        myCounter = (myCounter + 1) & 0xFF;
                        myPreScalor = 0;
                    }
                }

                //******** PWM section ********************//

                if (pwmEdgeDetect)
                {
                    int match = 0;
                    // Scales the counter to compare with the 10-bit duty. With prescale 1, a duty
                    // of 257 drives the pin low when the counter reaches 65, because 4 * 65 = 260
                    // exceeds 257.
                    switch (myPreScaleFactor)
                    {
                        case 1: match = 4 * myCounter; break; //10 bit capable
                        case 4: match = 4 * myCounter + myPreScalor; break; //10 bit capable but here limited to 8
                        case 16: match = 4 * myCounter + myPreScalor / 4; break; //10 bit capable but here limited to 6

                    }

                    if (useCCP1)
                    {
                        if (myPWM1Enabled)
                        {
                            // The test is strictly greater, so a match equal to the duty keeps the
                            // pin high for that tick. Clearing pwmEdgeDetect stops further
                            // comparisons until the next restart.
                            if (match > myPWM1Match10Bit)
                            {
                                myPinCCP1.setLow();
                                myPWM1Enabled = false;
                                pwmEdgeDetect = false;
                                dirty = true;
                            }
                        }
                    }
                }
            }
            return dirty;
        }
        int getPostScaleFactor(ref int T2CONValue)
        {

            int val = 0;
            // Bits 6 to 3 form a 4-bit value, plus one, giving 1 to 16. T2CON 0x78 sets all four
            // bits and yields 16, while 0x04 yields 1.
            if (picNumeric.testBit(T2CONValue, TOUTPS0))
                val = val + 1;
            if (picNumeric.testBit(T2CONValue, TOUTPS1))
                val = val + 2;
            if (picNumeric.testBit(T2CONValue, TOUTPS2))
                val = val + 4;
            if (picNumeric.testBit(T2CONValue, TOUTPS3))
                val = val + 8;
            val = val + 1;
            return val;
        }

        /// <summary>
        /// Bit 2 enables counting. Bit 1 selects prescale 16 whatever bit 0 holds, bit 0 alone
        /// selects 4, and neither selects 1. Both scale counts restart so the new factors apply
        /// from zero.
        /// </summary>
        public void T2CON(ref int T2CONValue)
        {
            // PostScaling.
            myPostScaleFactor = this.getPostScaleFactor(ref T2CONValue);

            // Timer Enabled
            myEnabled = picNumeric.testBit(T2CONValue, TMR2ON);

            // PreScaling.
            if (picNumeric.testBit(T2CONValue, T2CKPS1))
            {
                myPreScaleFactor = 16;
            }
            else if (picNumeric.testBit(T2CONValue, T2CKPS0))
            {
                myPreScaleFactor = 4;
            }
            else
            {
                myPreScaleFactor = 1;
            }
            myPreScalor = 0;
            myPostScalor = 0;
        }

        public void reset_Renamed(ref picRAM ram, double oscPeriod)
        {

            // After reset the period is 0xFF, so the counter spans 0 to 255 until PR2 is written.
            myCounter = 0;
            // According to docs Period comes out of power on undefined.
            myPeriod = 0xFF;
            myPreScalor = 0;
            myPostScalor = 0;
            myCounter = 0;
        }
    }
}
