/*
 * Emulates timer 2 driving two PWM outputs, on the CCP1 and CCP2 pins. Both channels share one
 * counter, period and scaler chain, so they run at the same frequency with their own duties. Each
 * doTimer call is one tick. The prescaler steps the counter from 0 up to the PR2 period, and each
 * restart advances the postscaler that raises the Timer2 interrupt. At a restart, each channel in
 * PWM mode goes high and latches its duty, then goes low once the counter passes that duty. The
 * shared pwmEdgeDetect flag stays set while either channel is still high. constructor must precede
 * the CCPxCON writes, and T2CON enables counting.
 */
#pragma warning disable 162
using com.solvaria.interfaces;
using belnonor;

namespace belnonor.componentImpl.PICMICROS
{
    class picTimer2_877
    {
        /*****************************
          registers 
        ******************************/
        private const short T1CON = 0x12;
        private const short PIC16F877_PIR1 = 0xC;

        // TMR1_877ON
        private const short TOUTPS3 = 6;
        private const short TOUTPS2 = 5;
        private const short TOUTPS1 = 4;
        private const short TOUTPS0 = 3;
        private const short TMR2ON = 2;
        private const short T2CKPS1 = 1;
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
        bool myPWM2Enabled;
        bool useCCP1;
        bool useCCP2;
        int myCCPR1H;
        int myCCPR2H;
        int myCCPR1L;
        int myCCPR2L;
        int myPWM1Match10Bit;
        int myPWM2Match10Bit;
        int myCPP1MatchLSB;
        int myCPP2MatchLSB;
        bool pwmEdgeDetect;
        IOpenBELNONORVoltage myPinCCP1;
        IOpenBELNONORVoltage myPinCCP2;
        private IopenBELNONORInterface myParent;
        /// <summary>
        /// Either pin may be null; the matching CCPxCON setter then never enables PWM on that
        /// channel.
        /// </summary>
        public void constructor(ref belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic theInterruptLogic, ref IopenBELNONORInterface parent, ref IOpenBELNONORVoltage pinCCP1, ref IOpenBELNONORVoltage pinCCP2)
        {
            myInterrupt = theInterruptLogic;
            myPinCCP1 = pinCCP1;
            myPinCCP2 = pinCCP2;
            myParent = parent;
        }

        public int CCP1CON
        {
            set
            {
                // Keeps only bit 5 as the duty's low bit: 0x3C yields 1, while 0x1C yields 0x10 /
                // 0x20 = 0.
                myCPP1MatchLSB = (value & 0x30) / 0x20;
                if (myPinCCP1 != null)
                {
                    // Bits 3 and 2 both set select PWM. The pin is registered as a voltage source
                    // once while PWM is on, and released when another mode is written.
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

        public int CCP2CON
        {
            set
            {
                // The same decoding as CCP1CON, applied to the second channel and its own pin and
                // duty bit.
                myCPP2MatchLSB = (value & 0x30) / 0x20;
                if (myPinCCP2 != null)
                {
                    useCCP2 = (value & 0xC) == 0xC;
                    if (useCCP2)
                    {
                        if (!myPinCCP2.isARegisteredVoltageSource(myParent))
                            myPinCCP2.RegisterAsVoltageSource(myParent, 0.0);
                    }
                    else
                    {
                        if (myPinCCP2.isARegisteredVoltageSource(myParent))
                            myPinCCP2.UnRegisterAsVoltageSource(myParent);
                    }
                }
            }
        }

        public int CCPR2L
        {
            set
            {
                myCCPR2L = value;
            }
        }

        public int CCPR1L
        {
            set
            {
                myCCPR1L = value;
            }
        }

        public int CCPR2H
        {
            set
            {
                myCCPR2H = value;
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
        /// Advances one tick. Returns true after a restart with either channel in PWM mode, or when
        /// a channel was driven low.
        /// </summary>
        public bool doTimer()
        {

            //    ' We may override the PORT values.
            bool dirty = false;

            if (myEnabled)
            { // 1 if timer2 is enabled

                myPreScalor = myPreScalor + 1;
                // The prescale factor is 1, 4 or 16 once T2CON has run, and T2CON is also what
                // enables the timer.
                if ((myPreScalor % myPreScaleFactor) == 0)
                {
                    // Needs exact equality. A period below the current count lets the counter wrap
                    // through 255 to 0 before it matches.
                    if (myCounter == myPeriod)
                    {
                        myCounter = 0;
                        // TMR2 -> PR2: 2Tosc, TMR2 is reset
                        // and PWM1 pin set

                        if (useCCP1)
                        {
                            // Uses the duty latched at the previous restart, so a zero duty leaves
                            // CCP1 low for this whole period.
                            if (myPWM1Match10Bit > 0)
                            {
                                myPinCCP1.setHigh();
                            }
                            // The duty is latched only at a restart. Example: CCPR1L 0x40 with low
                            // bit 1 gives 257.
                            myPWM1Match10Bit = (4 * myCCPR1L + myCPP1MatchLSB); // that value times 4
                            pwmEdgeDetect = true;
                            myPWM1Enabled = true; // is enabled
                            dirty = true;
                        }

                        // The second channel repeats the same restart step with its own register
                        // and pin. Either channel alone is enough to set pwmEdgeDetect.
                        if (useCCP2)
                        {
                            if (myPWM2Match10Bit > 0)
                            {
                                myPinCCP2.setHigh();
                            }
                            myPWM2Match10Bit = (4 * myCCPR2L + myCPP2MatchLSB); // that value times 4
                            pwmEdgeDetect = true;
                            myPWM2Enabled = true; // is enabled
                            dirty = true;
                        }

                        myPostScalor = myPostScalor + 1;
                        // The interrupt fires when the count of completed periods reaches the
                        // postscale factor; with factor 1, it fires on every period.
                        if (myPostScalor % myPostScaleFactor == 0)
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
                    // Both channels compare against the same match value. With prescale 1, a duty
                    // of 257 is first exceeded at counter 65, since 4 * 65 = 260.
                    switch (myPreScaleFactor)
                    {
                        case 1: match = 4 * myCounter; break; //10 bit capable
                        case 4: match = 4 * myCounter + myPreScalor; break; //10 bit capable but here limited to 8
                        case 16: match = 4 * myCounter + myPreScalor / 4; break; //10 bit capable but here limited to 6
                    }

                    // A channel goes low only once per period, because its enabled flag is cleared
                    // here and set again only at the next restart.
                    if (myPWM1Enabled)
                    {
                        if (match > myPWM1Match10Bit)
                        {
                            myPinCCP1.setLow();
                            myPWM1Enabled = false;
                            // The shared flag is cleared only when the other channel has already
                            // gone low. Otherwise that channel would stop being compared and would
                            // stay high.
                            if (!myPWM2Enabled)
                            {

                                pwmEdgeDetect = false;
                            }
                            dirty = true;
                        }
                    }

                    // Runs after the CCP1 check in the same tick, so both pins can go low on one
                    // tick when their duties fall in the same step.
                    if (myPWM2Enabled)
                    {
                        if (match > myPWM2Match10Bit)
                        {
                            myPinCCP2.setLow();
                            myPWM2Enabled = false;
                            if (!myPWM1Enabled)
                            {
                                pwmEdgeDetect = false;
                            }
                            dirty = true;
                        }
                    }
                }
            }
            return dirty;
        }
        int getPostScaleFactor(ref int T2CONValue)
        {

            int val = 0;
            // Bits 6 to 3 plus one give a factor from 1 to 16: 0x78 yields 16, 0x04 yields 1.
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
        /// Bit 1 selects prescale 16 whatever bit 0 holds, bit 0 alone selects 4, and neither
        /// selects 1. Both scale counts restart.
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
            // The period resets to 0xFF, so the counter covers 0 to 255 until PR2 is written.
            myCounter = 0;
            // According to docs Period comes out of power on undefined.
            myPeriod = 0xFF;
            myPreScalor = 0;
            myPostScalor = 0;
            myCounter = 0;
        }
    }
}
