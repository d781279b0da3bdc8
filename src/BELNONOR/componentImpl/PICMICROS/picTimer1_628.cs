#pragma warning disable 162
using com.solvaria.interfaces;
using System;
using belnonor;

namespace belnonor.componentImpl.PICMICROS
{
    /// <summary>
    /// Timer1 with its CCP1 capture and compare logic. doTimer is called once per simulation step,
    /// and the counter runs from 0 to 0xFFFF before it wraps.
    /// </summary>
    class picTimer1_628
    {
        /*****************************
          registers 
        ******************************/
        private const short T1CON = 0x10;
        private const short PIC16F877_PIR1 = 0xC; // Peripheral Interrupt Register.

        // TMR1_628ON
        private const short TMR1ON = 0;
        private const short TMR1CS = 1;
        private const short T1SYNC = 2;
        private const short T1OSCEN = 3;
        private const short T1CKPS0 = 4;
        private const short T1CKPS1 = 5;


        private int myCCPR1H;
        private int myCCPR1L;
        private int myCCPR116Bit;
        private bool myCCP1CaptureEnabled;
        private int myCapture1Prescalor;
        private int myCapture1PrescalorFactor;
        private bool myCPP1DetectEdgeRising;

        const short TMR1IF = 0;

        /****************************/
        private const short COMPARE_SETOUTPUTONMATCH = 0;
        private const short COMPARE_CLEAROUTPUTONMATCH = 1;
        private const short COMPARE_INTERRUPTMATCH = 2;
        private const short COMPARE_SPECIALONMATCH = 3;
        private bool myCCP1CompareEnabled;
        private int myCPP1CompareMode;
        private bool myCPP1CompareLatch;

        /*****************************/
        private bool myEnabled;
        private int myTimerMode;
        private int myPreScalor;
        private int myCounter;
        private bool myWaitForFallingEdge;

        private interruptControl.InterruptLogic myInterrupt;

        // Secondary clock
        private double myTMR1OscCurrent;
        private double myTMR1OscPeriod;
        private bool myInternalOSCEnabled;


        /// <summary>
        /// Stores the C0 clock input pin and the CCP1 pin. CCP1 may be null, and doTimer then reads
        /// it as low.
        /// </summary>
        public void wire(ref IOpenBELNONORVoltage wireC0, ref IOpenBELNONORVoltage wireCCP1)
        {
            C0 = wireC0;

            CCP1 = wireCCP1;
        }

        /// <summary>
        /// In compare mode bit 3 of the port value is replaced by the compare latch. In any other
        /// mode the value is returned unchanged.
        /// </summary>
        public int CCPPortBOverride(int portB)
        {
            int re_portB = portB;
            if (myCCP1CompareEnabled)
            {
                if (myCPP1CompareLatch)
                    re_portB = picNumeric.setBit(re_portB, 3);
                else
                    re_portB = picNumeric.clrBit(re_portB, 3);
            }
            return re_portB;
        }

        private bool myCCP1Previous = false;
        IOpenBELNONORVoltage C0;
        IOpenBELNONORVoltage CCP1;// Capture/ compare / PWM module

        public void constructor(ref belnonor.componentImpl.PICMICROS.interruptControl.InterruptLogic theInterruptLogic)
        {
            myInterrupt = theInterruptLogic;
        }

        /***************** Capture Compare PWM Module ***********************/

        public int CCPR1H
        {
            get { return myCCPR1H; }
            set
            {
                myCCPR1H = value;
                // Both halves recompute the 16-bit compare value. For example, H=0x12 and L=0x34
                // give 0x1234.
                myCCPR116Bit = (256 * myCCPR1H + myCCPR1L);
            }
        }

        public int CCPR1L
        {
            get { return myCCPR1L; }
            set
            {
                myCCPR1L = value;
                myCCPR116Bit = (256 * myCCPR1H + myCCPR1L);
            }
        }

        /// <summary>
        /// Writing Low adds to the existing high part without masking. A value of 0x100 or more
        /// therefore carries into High.
        /// </summary>
        public int Low
        {
            get
            {
                return myCounter & 0xFF;
            }
            set
            {
                myCounter = High * 0x100 + value;
            }

        }
        public int High
        {
            get
            {
                // Integer division gives the high byte. For example, 0x1234 gives 0x12.
                return myCounter / 0x100;
            }
            set
            {
                myCounter = value * 0x100 + Low;
            }
        }

        /* 1 on PIC Pins 9 18 */

        // ;CCPxM bits 4,3,2,1,0 


        // 0000 = Capture/Compare/PWM off (resets ECCP module) 
        // 0100 = Capture mode, every falling edge 
        // 0101 = Capture mode, every rising edge 
        // 0110 = Capture mode, every 4th rising edge 
        // 0111 = Capture mode, every 16th rising edge 
        // 1000 = Compare mode, set output on match (CCP1 is set) 1 
        // 1001 = Compare mode, clear output on match (CCP1 is cleared) 1 
        // 1010 = Compare mode, generate software interrupt only, CCP1 pin reverts to general purpose I/O pin 
        // 1011 = Compare mode, trigger special event (CCP1 resets TMR1, starts A/D conversion, sets CCP1IF bit) 
        //      1100 = PWM mode 


        public int CCP1CON
        {
            set
            {

                // Every write clears both modes first, so only the case that matches the low
                // nibble can turn one of them back on. Unhandled values leave the module inert.
                myCCP1CompareEnabled = false;
                myCCP1CaptureEnabled = false;

                switch (value & 0xF)
                {
                    case 0x0:
                        // ' Off
                        myCPP1CompareLatch = false; // not properly emulated
                        break;
                    case 0x1:
                    case 0x2:
                    case 0x3:
                        // double/quad speed PWM mode is not handled
                        break;
                    case 0x4:  //'1004 every falling edge

                        myCPP1DetectEdgeRising = false;
                        myCapture1PrescalorFactor = 1;
                        myCCP1CaptureEnabled = true;
                        break;
                    case 0x5:   // ' every rising edge
                        myCPP1DetectEdgeRising = true;
                        myCapture1PrescalorFactor = 1;
                        myCCP1CaptureEnabled = true;
                        break;
                    case 0x6: // '  every 4th rising edge
                        myCPP1DetectEdgeRising = true;
                        myCapture1PrescalorFactor = 4;
                        myCCP1CaptureEnabled = true;
                        break;
                    case 0x7:  // ' every 16th rising edge
                        myCPP1DetectEdgeRising = true;
                        myCapture1PrescalorFactor = 16;
                        myCCP1CaptureEnabled = true;
                        break;
                    case 0x8:  //' set output on match (CCP1 (RC1 pin 16) is set) 
                        myCCP1CompareEnabled = true;
                        myCPP1CompareMode = COMPARE_SETOUTPUTONMATCH;
                        break;
                    case 0x9:  // ' clear output on match (CCP1 (RC1 pin 16) is cleared) 
                        myCCP1CompareEnabled = true;
                        myCPP1CompareMode = COMPARE_CLEAROUTPUTONMATCH;
                        break;
                    case 0xA:  //' generate software interrupt only, CCP1 pin reverts to general purpose I/O pin 
                        myCCP1CompareEnabled = true;
                        myCPP1CompareMode = COMPARE_INTERRUPTMATCH;
                        break;
                    case 0xB:  // ' trigger special event (CCP1 resets TMR1, starts A/D conversion, sets CCP1IF bit) 
                        myCCP1CompareEnabled = true;
                        myCPP1CompareMode = COMPARE_SPECIALONMATCH;
                        break;

                }
            }
        }

        /****************************************************/

        // This is the timer
        public bool doTimer(ref picRAM ram, double timestep)
        {

            bool CCP1ActionDone = false;

            //    ' secondary Clock counts.
            bool levelCCP1 = false;

            // Check for an edge on CCP1 (RC1) pin 16:
            if (CCP1 != null)
            {
                levelCCP1 = CCP1.BooleanVoltage;
            }

            // An edge is any change of level since the previous step. The direction is checked
            // later against myCPP1DetectEdgeRising.
            bool edgeCCP1 = !(levelCCP1 == myCCP1Previous);

            bool countPulse = false;

            // This section makes it a pulse counter.
            if (myEnabled)
            {
                // myTimerMode is -1 for the internal clock and 0 for counting from pin C0, as set
                // in setTimer1Control.
                if (myTimerMode != 0) // Internal OSC
                {
                    countPulse = true;
                }
                else
                {
                    if (myInternalOSCEnabled)
                    {
                        myTMR1OscCurrent -= timestep;
                        if (myTMR1OscCurrent < 0.0)
                        {
                            countPulse = true;
                            myTMR1OscCurrent += myTMR1OscPeriod;
                        }
                    }
                    else
                    {
                        // External pulses are counted only on C0 falling edges, and only while
                        // myWaitForFallingEdge is set.
                        countPulse = myWaitForFallingEdge & C0.FallingEdge;
                    }
                }
            }

            if (countPulse)
            {
                myPreScalor++;

                // The step count is compared against the shared prescale factor. With a factor of
                // 4, the counter advances on every fourth counted step.
                if ((myPreScalor % System.Convert.ToDouble(BELNONORDefs.scaleFactor)) == 0)
                {
                    myCounter++;
                    myPreScalor = 0;
                }
            }

            // Capture mode with option to generate interrupt on 
            // programmable edge.
            if (myCCP1CaptureEnabled)
            {
                //    ' Check for edge change on CCP1 pin
                if (edgeCCP1)
                {
                    if (levelCCP1 == myCPP1DetectEdgeRising)
                    {
                        myCapture1Prescalor++;
                        // Factor 1 fires on every matching edge, and factors 4 or 16 fire on every
                        // 4th or 16th edge.
                        if (myCapture1Prescalor >= myCapture1PrescalorFactor)
                        {
                            myCapture1Prescalor = 0;
                            myInterrupt.doCCP1Interrupt();

                            // The counter is latched directly into the halves, so myCCPR116Bit
                            // keeps its previous value until CCPR1H or CCPR1L is written.
                            myCCPR1H = High;
                            myCCPR1L = Low;
                        }
                    }
                }
            }

            // Compare mode results in CCP1IF being set when 
            // CCPR1 (CCPRxH LSB) matches the timer
            if (myCCP1CompareEnabled)
            {
                // The values must be exactly equal. A compare value above 0xFFFF never matches.
                if (myCounter == myCCPR116Bit)
                {
                    switch (myCPP1CompareMode)
                    {
                        case COMPARE_SETOUTPUTONMATCH:
                            myCPP1CompareLatch = true; break;
                        case COMPARE_CLEAROUTPUTONMATCH:
                            myCPP1CompareLatch = false; break;
                        case COMPARE_INTERRUPTMATCH:
                            myInterrupt.doCCP1Interrupt();
                            break;
                        case COMPARE_SPECIALONMATCH:

                            myInterrupt.doCCP1Interrupt();
                            // In the special-event mode the timer is restarted, so it never
                            // reaches overflow.
                            myCounter = 0;
                            break;
                    }
                }
            }

            // Only allow the overflow to happen during active timer counting.
            if (myCounter == 0x10000)
            {

                myCounter = 0;
                // ' Overflow timer interrupt
                myInterrupt.doTimer1Interrupt();
            }
            // The level is saved after use, so the next step detects edges relative to this step.
            myCCP1Previous = levelCCP1;
            return CCP1ActionDone;
        }

        public void setTimer1Control(ref int T1CONValue)
        {
            // Prescalar settings 1,2,4,8
            BELNONORDefs.scaleFactor = System.Math.Pow(2.0, System.Convert.ToDouble(((T1CONValue & 0x30) / 0x10)));
            myPreScalor = 0;

            // Secondary Oscillator settings
            myInternalOSCEnabled = picNumeric.testBit(T1CONValue, T1OSCEN);

            // Wait for rising edge after being disabled?
            // Was enabled and was counting off pin C0.
            bool prevMode = myEnabled && myTimerMode == 0;

            // Timer is counting off pin C0
            myTimerMode = -1 + System.Convert.ToInt32(picNumeric.testBit(T1CONValue, TMR1CS));

            // Timer is enabled.
            myEnabled = picNumeric.testBit(T1CONValue, TMR1ON);

            // only delay if enabled and counting from pin C0
            myWaitForFallingEdge = myEnabled && myTimerMode == 0;
        }

        public void reset_Renamed(ref picRAM ram, double oscPeriod)
        {

            myCounter = 0;
            myTMR1OscPeriod = oscPeriod;
            myCapture1Prescalor = 0;
            myCPP1CompareLatch = false;
        }
        void Class_Initialize_Renamed()
        {
            // This is the default secondary-oscillator period in seconds. reset_Renamed replaces
            // it.
            myTMR1OscPeriod = 0.032768;
        }
        public picTimer1_628()
        {
            Class_Initialize_Renamed();
        }
    }
}
