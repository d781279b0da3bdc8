/*
 * Simulates timer 0 of a PIC. The counter is driven either once per doTimer call in timer mode, or
 * by edges on the T0CKI voltage input in counter mode, optionally through a prescaler.
 * setTimer0Control decodes the option register value into these modes and registers or unregisters
 * the parent as a sink of the input, so it must run after constructor has supplied that input.
 * When the counter passes 255, it restarts at 0 and the interrupt logic raises the timer 0
 * interrupt.
 */
using System;
using Microsoft.VisualBasic;
using com.solvaria.interfaces;
using Microsoft.VisualBasic.CompilerServices;
using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS
{
    class picTimer0A
    {
        private InterruptLogic myInterrupt;
        private bool myUseprescalor;
        /// <summary>
        /// True when counting on falling edges (option bit 4 set), false for rising edges.
        /// </summary>
        private bool myCounterEdgeHighLow;
        /// <summary>
        /// True when counting instruction cycles (option bit 5 clear), false when counting input
        /// edges.
        /// </summary>
        private bool myTimerMode;
        private int myPreScalor;
        private int myCounter;
        /// <summary>
        /// Number of doTimer calls still to skip after TIMER0 is written.
        /// </summary>
        private int myDelay;
        private IOpenBELNONORVoltage myT0ki;
        private IopenBELNONORInterface myParent;

        public picTimer0A()
            : base()
        {
        }

        public void constructor(ref InterruptLogic iLogic, ref IOpenBELNONORVoltage t0ki, ref IopenBELNONORInterface parent)
        {
            myInterrupt = iLogic;
            myT0ki = t0ki;
            myParent = parent;
        }

        /// <summary>
        /// With the prescaler on, the counter steps once per scaleFactor calls, e.g. 16 calls for a
        /// factor of 16, and the prescale count then restarts at 0. Without the prescaler, every
        /// call steps the counter.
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
        /// Counts at most once per call, and only in counter mode with an input connected that
        /// shows the selected edge.
        /// </summary>
        public void doTOKI()
        {
            if (myT0ki != null)
            {

                if (myTimerMode == false)
                {

                    if (myCounterEdgeHighLow == true)
                    {
                        if (myT0ki.FallingEdge == true)
                        {
                            doCount();
                        }
                    }
                    else if (myT0ki.RisingEdge == true)
                    {
                        doCount();
                    }

                }

            }
        }

        /// <summary>
        /// The sum is not wrapped here. A total of 256 or more is reset to 0, losing any excess, by
        /// the next doTimer call that is past its delay.
        /// </summary>
        public void addOffset(ref int offset)
        {
            myCounter += offset;
        }

        /// <summary>
        /// The first two calls after a TIMER0 write only use up the delay. Otherwise it counts in
        /// timer mode, and once the counter reaches 256 or more it resets it to 0 and raises the
        /// interrupt if interrupt logic is set. The returned bool is always false.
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

                if ((myCounter >= 256))
                {
                    myCounter = 0;

                    if (myInterrupt != null)
                        myInterrupt.doTimer0Interrupt();

                }
            }
            return new bool();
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
                // Writing a new value restarts the prescale count.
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
        /// Clears both counts and drops the input reference, so afterwards doTOKI does nothing and
        /// setTimer0Control no longer registers the parent until constructor is called again. Mode
        /// flags and the delay are kept.
        /// </summary>
        public void reset_Renamed(ref picRAM ram)
        {
            myCounter = 0;
            myPreScalor = 0;
            myT0ki = null;
        }

        /// <summary>
        /// Bit 5 clear selects timer mode, bit 4 the falling edge, and bit 3 clear enables the
        /// prescaler. Bits 0-2 set the ratio 2^(n+1), e.g. 3 gives 16; the ratio goes into the
        /// shared BELNONORDefs.scaleFactor, and the prescale count restarts.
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
