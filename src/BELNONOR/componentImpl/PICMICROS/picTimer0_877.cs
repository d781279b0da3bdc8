/*
 * Simulates timer 0 like picTimer0A, plus a second counter, TMR0H, that goes up by one each time
 * the low counter passes 255 and wraps to 0. For example, 300 counts from reset leave TMR0H at 1
 * and TIMER0 at 44. Counting comes from doTimer in timer mode or from doTOKI on T0CKI edges in
 * counter mode, both through doCount and the shared prescale factor. setTimer0Control decodes the
 * option register value, and reset_Renamed sets every mode flag and count back to zero.
 */
using System;
using Microsoft.VisualBasic;
using com.solvaria.interfaces;
using Microsoft.VisualBasic.CompilerServices;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS
{
    class picTimer0_877
    {
        private InterruptLogic myInterrupt;
        private bool myUseprescalor;
        private bool myCounterEdgeHighLow;
        private bool myTimerMode;
        private int myPreScalor;
        private int myCounter;
        private int myDelay;

        /// <summary>
        /// Number of low-counter overflows. It is not limited to 8 bits.
        /// </summary>
        private int myHigh;


        private IOpenBELNONORVoltage myT0ki;
        private IopenBELNONORInterface myParent;

        public picTimer0_877()
            : base()
        {
        }

        /// <summary>
        /// Must be called before doTOKI or doTimer, which use the input and interrupt logic stored
        /// here.
        /// </summary>
        public void constructor(ref InterruptLogic iLogic, ref IOpenBELNONORVoltage t0ki, ref IopenBELNONORInterface parent)
        {
            myInterrupt = iLogic;
            myT0ki = t0ki;
            myParent = parent;
        }

        /// <summary>
        /// Readable and writable directly; doTimer only ever adds one to it.
        /// </summary>
        public int TMR0H
        {
            get
            {
                return myHigh;
            }
            set
            {
                myHigh = value;
            }
        }

        public int TIMER0
        {
            get
            {
                return myCounter;
            }
            set
            {
                myCounter = value;
                // A new counter value starts a fresh prescale cycle.
                myPreScalor = 0;
                myDelay = 2;
                //this says that the data is not immediatly available after t0 is written.
                //This is done to pass the timer0 testsuite.
                //This is definitly not as fast as the pic in the following, but it is a lot better
                //than nothing...
            }
        }

        public int TIMER0Pre
        {
            get
            {
                return myPreScalor;
            }
        }

        /// <summary>
        /// The prescaler is shared through BELNONORDefs.scaleFactor, so the last setTimer0Control call
        /// on any timer sets the ratio.
        /// </summary>
        private void doCount()
        {
            if (myUseprescalor == true)
            {
                myPreScalor += 1;
                if (Operators.ConditionalCompareObjectEqual(Operators.ModObject(myPreScalor, BELNONORDefs.scaleFactor), 0, false))
                {
                    myCounter += 1;
                    myPreScalor = 0;
                }
            }
            else
            {
                myCounter += 1;
            }
        }

        /// <summary>
        /// Reads myT0ki whenever counter mode is selected, including right after reset_Renamed, so
        /// constructor must have supplied an input by then. At most one count is added per call.
        /// </summary>
        public void doTOKI()
        {

            //Is the timer in timer mode?
            if (myTimerMode == false)
            {

                //Check for edge
                if (myCounterEdgeHighLow == true)
                {
                    //HighLow Selected , Has a high-low transition happend this instruction?
                    if (myT0ki.FallingEdge == true)
                    {
                        doCount();
                    }
                }
                else
                {
                    //LowHigh selected, Has a Low-High Transition happend this instruction?
                    if (myT0ki.RisingEdge == true)
                    {
                        doCount();
                    }
                }

            }

        }

        /// <summary>
        /// The first two calls after a TIMER0 write only use up the delay. After that, the counter
        /// wraps only when it equals exactly 256, which raises the timer 0 interrupt and increments
        /// TMR0H. The result is always false.
        /// </summary>
        public bool doTimer()
        {

            if ((myDelay > 0))
            {
                myDelay -= 1;
            }
            else
            {
                if ((myTimerMode == true))
                {
                    doCount();
                }

                if ((myCounter == 256))
                {
                    myCounter = 0;
                    myInterrupt.doTimer0Interrupt();
                    myHigh += 1;

                }
            }

            return new bool();
        }

        /// <summary>
        /// Returns to counter mode with rising edges and no prescaler, and clears the delay and
        /// both counters. The input and interrupt references from constructor are kept.
        /// </summary>
        public void reset_Renamed(ref picRAM ram)
        {
            myCounter = 0;
            myPreScalor = 0;


            myUseprescalor = false;
            myCounterEdgeHighLow = false;
            myTimerMode = false;
            myPreScalor = 0;
            myCounter = 0;
            myDelay = 0;
            myHigh = 0;
        }

        /// <summary>
        /// Decodes the option value: bit 5 clear selects timer mode, bit 4 the falling edge, bit 3
        /// clear the prescaler, and bits 0-2 a ratio of 2^(n+1), e.g. 7 gives 256.
        /// </summary>
        public void setTimer0Control(ref int OPTION_REGVal)
        {
            myTimerMode = !picNumeric.testBit(OPTION_REGVal, 5);
            if (myT0ki != null)
            {
                if (myTimerMode == true)
                {
                    myT0ki.UnRegisterAsVoltageSink(myParent);
                }
                else
                {
                    myT0ki.RegisterAsVoltageSink(myParent);
                }
            }
            myCounterEdgeHighLow = picNumeric.testBit(OPTION_REGVal, 4);
            myUseprescalor = !picNumeric.testBit(OPTION_REGVal, 3);
            BELNONORDefs.scaleFactor = Math.Pow(2, ((OPTION_REGVal & 7) + 1));
            myPreScalor = 0;
        }
    }
}
