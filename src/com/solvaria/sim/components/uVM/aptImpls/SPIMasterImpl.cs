/*
 * Simulates an SPI master that moves one byte per blocking read or write call over a clock pin and
 * data pins. read and write set up the transfer under the object's lock and then wait. Step runs
 * four clock phases per bit and wakes the waiter after the eighth bit. When SDO and SDI are the
 * same pin object, that pin is claimed only for the duration of each byte; otherwise start claims
 * both for the whole session. start drives the clock at its idle level and stop releases all pins.
 */
using com.lornedex.apt;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;
namespace com.solvaria.sim.components.uVM.aptImpls
{
    [ComVisible(true)]
    public class SPIMasterImpl
        : SPIMaster,
        IPeripheral
    {

        private IopenBELNONORInterface myParent;

        /// <summary>
        /// Decodes the mode into an idle clock level and an edge flag; values other than 0x04,
        /// 0x08, 0x10 and 0x20 keep the previous pair. The bit time is fixed at 0.0001 s for every
        /// mode.
        /// </summary>
        public override int SSPMode { set {
            switch(value)
            {

                case 0x04:
                    myIdle = false;
                    myEdge = true;
                    break;
                case 0x08:
                    myIdle = true;
                    myEdge = false;
                    break;
                case 0x10:
                    myIdle = false;
                    myEdge = false;
                    break;
                case 0x20:
                    myIdle = true;
                    myEdge = true;
                    break;

            }
            myBaud = 0.0001;
            myflags = value;
            } }
        
        IOpenBELNONORVoltage mySCLK;
        IOpenBELNONORVoltage mySDO;
        IOpenBELNONORVoltage mySDI;
        /// <summary>
        /// Seconds until the next clock phase. It keeps falling while idle, so the first phase of a
        /// new transfer runs on the next Step.
        /// </summary>
        double myRemainingTime;
        int myTXValue;
        int myRXValue;
        bool myIdle;
        /// <summary>
        /// Phase counter within a bit; myBit counts the finished bits of the current byte.
        /// </summary>
        int myClock;
        int myBit;
        bool myEdge;
        double myBaud;
        bool started;
        int myflags;
        int myReceived;
        /// <summary>
        /// Set when SDO and SDI are the same object, so one line switches between driving and
        /// sensing.
        /// </summary>
        internal bool halfDuplex;
        internal bool transmiting;
        internal bool receiving;
        internal bool transcieving;

        public SPIMasterImpl(IopenBELNONORInterface parent, int flags, IOpenBELNONORVoltage clk, IOpenBELNONORVoltage dat, IOpenBELNONORVoltage inp)
        {
            myflags = flags;
            myParent = parent;
            mySCLK = clk;
            mySDO = dat;
            mySDI = inp;
            started = false;
            halfDuplex = mySDO == mySDI;
            // Runs the mode setter on the constructor flags to set the idle level, edge flag and
            // bit time.
            SSPMode = flags;

        }

        public virtual bool requiresStep()
        {
            return transcieving;
        }

        /// <summary>
        /// Subtracts elapsed time and, once the phase time has run out, performs one phase and
        /// returns myBaud / 4 (25 µs). A bit therefore takes 100 µs and a byte about 800 µs. When
        /// idle it asks for another call in 0.1 s.
        /// </summary>
        public virtual double Step(double elapsedTime)
        {

            lock (this)
            {
                myRemainingTime -= elapsedTime;

                if (myRemainingTime > 0.0)
                {
                    return myRemainingTime;
                }
                if (!transcieving)
                {
                    return 0.1;
                }
                myClock++;

                switch (myClock - 1)
                {
                    case 0: // finish the byte or drive the next bit on SDO
                        {
                            // After eight bits, releases a shared half-duplex pin, clears the
                            // transfer flags, and wakes the thread in waitForSynch.
                            if (myBit == 8)
                            {
                                if (halfDuplex)
                                {
                                    if (mySDO != null)
                                    {
                                        mySDO.UnRegisterAsVoltageSource(myParent);
                                    }
                                    if (mySDI != null)
                                    {
                                        mySDI.UnRegisterAsVoltageSink(myParent);
                                    }
                                }
                                transcieving = false;
                                transmiting = false;
                                receiving = false;

                                System.Threading.Monitor.PulseAll(this);

                            }
                            else
                            {
                                if (transmiting)
                                {
                                    // Drives the top bit, so data goes out most significant bit
                                    // first; 0xA0 sends 1, 0, 1, then zeros.
                                    mySDO.BooleanVoltage = (myTXValue & 128) != 0;
                                    myTXValue = myTXValue << 1;

                                }


                            }
                        }
                        break;

                    /**
                     * change edge of clock
                     */
                    case 1:
                        mySCLK.BooleanVoltage = !myIdle;
                        break;

                    /**
                     * change bit count and if receiving sample SDI
                     */
                    case 2:
                        {
                            myBit++;


                            if (receiving)
                            {
                                // Shifts each sample in at the bottom, so the first bit read ends
                                // up as bit 7; a missing SDI pin reads as 0.
                                myRXValue = myRXValue << 1;
                                if ((mySDI != null) && mySDI.isHigh())
                                {
                                    myRXValue++;
                                }
                                if (myBit == 8)
                                {
                                    myReceived = myRXValue;
                                }
                            }


                            break;
                        }

                    /**
                     * return to 'stable' edge of clock
                     */
                    case 3:
                        mySCLK.BooleanVoltage = myIdle;
                        // Restarts the phase count for the next bit.
                        myClock = 0;
                        break;

                }

                myRemainingTime = myBaud / 4.0;
                return myRemainingTime;
            }
        }
        public virtual void sweepPins(double elapsedTime)
        {

        }

        /// <summary>
        /// Blocks without a timeout until Step clears transcieving, rechecking the flag after each
        /// wake-up.
        /// </summary>
        private void waitForSynch()
        {
            

            lock(this)
            {
                while (transcieving)
                {
                    try
                    {
                        System.Threading.Monitor.Wait(this);
                    }
                    catch (System.Exception)
                    {

                    }
                }

            }

        }

        public override int writeRead(byte value)
        {
            // unsupported
            return -1;
        }

        public override int writeRead(int value)
        {
            // unsupported
            return -1;
        }

        public override byte[] writeRead(byte[] value)
        {
            // unsupported
            return null;
        }

        public override void writeString(string value)
        {
            // unsupported
        }

        /**
         *
         * blocking read until received a whole byte
         *
         */
        public override byte read()
        {

            lock (this)
            {
            // Clears the counters and leaves transmiting false, so SDO is not driven and only SDI
            // is sampled.
            myBit = 0;
            myClock = 0;
            myTXValue = 0;
            myRXValue = 0;
            transcieving = true;
            receiving = true;
            if (halfDuplex)
            {
                if (mySDI != null)
                {
                    mySDI.RegisterAsVoltageSink(myParent);

                }
            }
            }
            // Waits outside the lock so Step can take it, then returns the low eight bits of the
            // sampled value.
            waitForSynch();
            return (byte)myReceived;

        }

        public override void write(byte b)
        {
            lock (this)
            {
            myBit = 0;
            myClock = 0;
            // Loads the byte to shift out. receiving stays false after the previous byte, so no
            // input is sampled.
            myTXValue = b;
            transcieving = true;
            transmiting = true;
            if (halfDuplex)
            {
                if (mySDO != null)
                {
                    // In half-duplex mode the shared pin becomes a driver, starting low, for this
                    // byte only.
                    mySDO.RegisterAsVoltageSource(myParent, 0.0);
                }
            }
            }
            waitForSynch();
       
        }
        
        public override void start()
        {
            
            // Drives the clock at its idle level.
            if (mySCLK != null)
            {
                if (myIdle == true)
                {
                    mySCLK.RegisterAsVoltageSource(myParent, 1.0);
                }
                else
                    mySCLK.RegisterAsVoltageSource(myParent, 0.0);
                
            }
            // In full-duplex mode both data pins are claimed once for the whole session.
            if (!halfDuplex)
            {

                if (mySDI != null)
                {
                    mySDI.RegisterAsVoltageSink(myParent);
                }
                if (mySDO != null)
                {
                    mySDO.RegisterAsVoltageSource(myParent, 0.0);
                }
            }
            
        }

        public override void stop()
        {

            if (mySCLK != null)
            {
                mySCLK.UnRegisterAsVoltageSource(myParent);
            }
            if (mySDI != null)
            {
                // Checks registration first, because in half-duplex mode the end of each byte has
                // already released the shared pin.
                if (mySDI.isARegisteredVoltageSink(myParent))
                {
                    mySDI.UnRegisterAsVoltageSink(myParent);
                }
            }
            if (mySDO != null)
            {
                if (mySDO.isARegisteredVoltageSource(myParent))
                {
                    mySDO.UnRegisterAsVoltageSource(myParent);
                }
            }

        }

    }
}
