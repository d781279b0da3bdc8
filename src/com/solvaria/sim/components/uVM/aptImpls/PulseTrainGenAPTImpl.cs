/*
 * Simulates a pulse-train generator that turns bytes from queued buffers into short pulses on its
 * output pins, one bit per pin. A producer takes empty buffers with popEmptyBuffer, fills them and
 * hands them back with pushFullBuffer. Step, called with elapsed simulation time, sends them byte
 * by byte, and shuffleBuffers returns each finished buffer to the empty pool. start must run
 * before the buffer methods because it allocates both five-slot arrays. flush blocks until the
 * queued data has gone out, and the object itself serves as the lock and the Monitor for all
 * waiting callers.
 */
using System;
using System.Windows.Forms;
using com.lornedex.apt;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;
using System.Security.Cryptography;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;



namespace com.solvaria.sim.components.uVM.aptImpls
{
    [ComVisible(true)]
    public class PulseTrainGenAPTImpl : PulseTrainGen, IPeripheral
    {
        /// <summary>
        /// Length in seconds of each active pulse; the gap after it is shortened by the same
        /// amount, so a pulse and its gap together span one period.
        /// </summary>
        const double PULSE_DURATION = 0.000001;

        private IOpenBELNONORVoltage[] myPulsePins;
        private double myTimeRemaining;
        /// <summary>
        /// True while a pulse is active, and also at first. In that state the next expiry only
        /// restores idle levels; otherwise it sends the next byte.
        /// </summary>
        private bool isPulsed = true;
        private double myPeriod;
        private Boolean myActivated = false;
        /// <summary>
        /// Idle level of the pins; a pulse drives the opposite level.
        /// </summary>
        private Boolean myNormalPinState;

        private IopenBELNONORInterface myParent;

        internal List<IPeripheral> parentPeripherals;


        /// <summary>
        /// Index of the next byte to send in currentBuffer.
        /// </summary>
        internal int currentPos;
        /// <summary>
        /// Queue of filled buffers in arrival order, oldest at index 0; bufInPos counts how many
        /// are waiting.
        /// </summary>
        internal byte[][] inBuffer;
        /// <summary>
        /// Pool of empty buffers for the producer, held in slots 0 to bufOutPos-1.
        /// </summary>
        internal byte[][] outBuffer;
        internal byte[] currentBuffer;
        internal int bufOutPos;
        internal int bufInPos;
        private bool waitForBuffers;
        public override long Frequency { set
        {
            // Stores the period in seconds; for example, 1000 Hz gives 0.001 s.
            myPeriod = 1.0 / (value);
        } }

        public PulseTrainGenAPTImpl(IopenBELNONORInterface parent, IOpenBELNONORVoltage[] pulsePins,int implementation, List<IPeripheral> peripherals)
        {
            myPulsePins = pulsePins;
            myParent = parent;
            myActivated = false;
            parentPeripherals = peripherals;
            // True only when implementation has no bits other than 4, so 0 or 4 selects idle-low
            // pins and any other value selects idle-high pins.
            if ((implementation | 4) == 4)
            {
                
                myNormalPinState = false;
            }
            else
            {
                myNormalPinState = true;
            }
        }

        public override void flush()
        {
            
            lock(this)
            {

                waitForBuffers = false;
                // Waits while the generator runs and data is queued, being sent, or still pulsing.
                // The 100 ms timeout forces a recheck, because pushFullBuffer and the end of a
                // pulse never signal the monitor.
                while (myActivated && (currentBuffer != null || bufInPos != 0 || isPulsed))
                    try
                    {
                        System.Threading.Monitor.Wait(this, TimeSpan.FromMilliseconds(100));

                    }
                    catch (Exception e)
                    {
                        Console.Out.WriteLine("flush err " + e.ToString());
                    }
            }
        }

        public override void start(byte[][] buffer)
        {
            try
            {
               
                // Both pools have five slots. The caller's buffers all start out as empty buffers,
                // so bufOutPos equals their count and nothing is queued yet.
                outBuffer = new byte[5][];
                inBuffer = new byte[5][];
                if (buffer != null)
                {
                    for (int i2 = 0; i2 < buffer.Length; i2++)
                    {

                        outBuffer[i2] = buffer[i2];
                    }
                    bufOutPos = buffer.Length;
                    bufInPos = 0;
                }

            }
            catch (Exception)
            {

            }
            currentBuffer = null;
            currentPos = 0;
            myActivated = true;
            // On a first start isPulsed is true, so the expiry after one period only restores idle
            // levels, and the first byte goes out roughly one period later.
            myTimeRemaining = myPeriod;
            
            for (int i = 0; i < myPulsePins.Length; i++)
            {
                if (myPulsePins[i] != null)
                {
                    if (myNormalPinState==true)
                    {
                        // Claims each pin as a driver at its idle level before any pulse.
                        myPulsePins[i].RegisterAsVoltageSource(myParent, 1.0);
                    }
                    else
                        myPulsePins[i].RegisterAsVoltageSource(myParent, 0.0);

                }

            }
            // Joins the shared peripheral list; stop removes it again.
            parentPeripherals.Add(this);
            waitForBuffers = true;
        }
   
        public override void pushFullBuffer(byte[] buffer)
        {
            lock (this)
            {
                // Appends at the queue tail without signalling; flush notices the change through
                // its timeout.
                inBuffer[bufInPos++] = buffer;    
            }
            
            

        }
        public override byte[] popEmptyBuffer()
        {
            byte[] ret;
            lock (this)
            {
                // Blocks until shuffleBuffers returns a buffer to the pool, rechecking every 100
                // ms.
                while (bufOutPos == 0)
                    
                    try
                    {
                        System.Threading.Monitor.Wait(this, TimeSpan.FromMilliseconds(100));

                    }
                    catch (Exception)
                    {
                    }

                // Takes the highest filled slot. Because shuffleBuffers inserts at index 0, this
                // is the buffer that has been free longest: with [A,B] and C returned, the pool is
                // [C,A,B] and the next pop gives B.
                bufOutPos--;
                ret = outBuffer[bufOutPos];
                outBuffer[bufOutPos] = null;
             }     
                return ret;
        }
        private void shuffleBuffers()
        {
                
                lock(this)
                {
                    // Puts the finished buffer at the front of the empty pool, shifts the others
                    // up one slot, and wakes popEmptyBuffer.
                    if (currentBuffer != null)
                    {
                        for (int i = outBuffer.Length - 1; i > 0; i--)
                        {
                            outBuffer[i] = outBuffer[i - 1];
                        }
                        outBuffer[0] = currentBuffer;
                        bufOutPos++;
                        System.Threading.Monitor.PulseAll(this);
                    }
                    // With nothing queued, sending goes idle and flush is woken. Otherwise the
                    // oldest full buffer becomes current and the queue shifts down, clearing its
                    // last slot.
                    if (bufInPos == 0)
                    {
                        currentBuffer = null;
                        System.Threading.Monitor.PulseAll(this);

                    }
                    else
                    {
                        currentBuffer = inBuffer[0];
                        for (int i = 0; i < (inBuffer.Length - 1); i++)
                        {
                            inBuffer[i] = inBuffer[i + 1];
                        }
                        inBuffer[inBuffer.Length - 1] = null;
                        bufInPos--;
                    }
                }
            
        }
        public override void stop()
        {
            // Stops pulses at once and hands the pins back as sinks, so they are no longer driven.
            myActivated = false;
            waitForBuffers = false;

            for (int i = 0; i < myPulsePins.Length; i++)
            {
                if (myPulsePins[i] != null)
                {
                    myPulsePins[i].RegisterAsVoltageSink(myParent);
                }

            }
            parentPeripherals.Remove(this);
        }

        public virtual bool requiresStep()
        {
            return myActivated;
        }
        /// <summary>
        /// Advances the timer and returns the time until the next call is needed. Expiries
        /// alternate: after a pulse it restores idle levels and waits out the rest of the period;
        /// otherwise it sends the next byte.
        /// </summary>
        public virtual double Step(double elapsedTime)
        {

            if (myActivated)
            {
                myTimeRemaining = (myTimeRemaining - elapsedTime);
                if (myTimeRemaining <= 0.0)
                {
                    if (isPulsed)
                    {
                        // For example, a 0.001 s period leaves 0.000999 s after the pulse.
                        myTimeRemaining = myPeriod - PULSE_DURATION;
                        for (int i = 0; i < myPulsePins.Length; i++)
                        {
                            if (myPulsePins[i] != null)
                                myPulsePins[i].BooleanVoltage = (myNormalPinState);
                        }
                        isPulsed = false;
                    }
                    else
                    {
                        int toSend = 0;


                        if (currentBuffer == null)
                        {
                            shuffleBuffers();
                        }
                        if (currentBuffer != null)
                        {
                            // Reads the byte as unsigned and zeroes its slot, so the buffer
                            // returns to the pool blank. At the end of a buffer, the next one is
                            // fetched and the index restarts at 0.
                            toSend = ((int)currentBuffer[currentPos]) & 0xff;
                            currentBuffer[currentPos++] = 0;
                            if (currentPos == currentBuffer.Length)
                            {
                                shuffleBuffers();
                                currentPos = 0;
                            }
                        }
                        // A zero byte produces no pulse and simply waits a full period.
                        if (toSend == 0)
                        {
                            myTimeRemaining = myPeriod;
                        }
                        else
                        {
                            // Bit i drives pin i; for example, 0x05 on three pins pulses pins 0
                            // and 2. Pins beyond the eighth always receive zero bits.
                            for (int i = 0; i < myPulsePins.Length; i++)
                            {
                                if ((toSend & 0x1) == 1 && myPulsePins[i] != null)
                                {
                                    myPulsePins[i].BooleanVoltage = !(myNormalPinState);
                                }
                                toSend = toSend >> 1;
                            }
                            myTimeRemaining = PULSE_DURATION;
                            isPulsed = true;
                        }
                    }

                }
                // With nothing current or queued, yields the thread and asks for another call
                // after 0.1 µs, polling for new data.
                if ((currentBuffer == null) && (bufInPos == 0))
                {
                    System.Threading.Thread.Sleep(0);
                    return 0.0000001;
                }
                return myTimeRemaining;
            }
            else return 1.0;

        }
        /// <summary>
        /// Does nothing; Step sets the pin levels directly.
        /// </summary>
        public virtual void sweepPins(double elapsedTime)
        {

        }

    }
    
}
