/*
 * Adapts a UART engine to the peripheral interface, building that engine in start from the stored
 * pins, baud rate and listener, and discarding it in stop. Step advances the engine and wakes
 * threads blocked in waitUntilNotBusy once the engine is idle. Busy, WriteByte, sweepPins and
 * waitUntilNotBusy use the engine directly, so they need start to have run and stop not to have
 * followed.
 */
using System;
using com.solvaria.interfaces;
using System.Threading;

namespace com.solvaria.sim.components.uVM
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class UART : IPeripheral
    {
        private int myBaud;
        internal IOpenBELNONORVoltage myTXPin;
        internal IOpenBELNONORVoltage myRXPin;
        private IDataListener myListener;
        private sim.components.peripherals.UART uart;
        internal bool LineIsSettled = false;

        
        /// <summary>
        /// TX is driven high at once when present, giving the line its idle level before any engine
        /// exists.
        /// </summary>
        public UART(IOpenBELNONORVoltage TXPin, IOpenBELNONORVoltage RXPin, int baud)
        {
            myTXPin = TXPin;
            myRXPin = RXPin;
            if (TXPin != null)
                TXPin.setHigh();
            myBaud = baud;
        }

        /// <summary>
        /// Read only by start, so a new rate takes effect on the next start.
        /// </summary>
        public virtual int Baud
        {
            set
            {
                myBaud = value;
            }
        }


        public virtual bool Busy
        {
            //check to see if the line is busy
            get
            {
                return uart.Transmitting;                
            }
        }

        /// <summary>
        /// Each call builds a new engine and hands it the listener current at that moment; a
        /// listener set later is not passed on.
        /// </summary>
        public virtual void start(IopenBELNONORInterface registerMe)
        {
            uart = new sim.components.peripherals.UART(registerMe, myTXPin, myRXPin, myBaud, true);
            uart.setListener(myListener);
        }
        /// <summary>
        /// Detaches both pins from registerMe before dropping the engine; afterwards Step returns
        /// 1.0, while the other engine calls throw NullReferenceException.
        /// </summary>
        public virtual void stop(IopenBELNONORInterface registerMe)
        {
            if (myTXPin != null)
                myTXPin.UnRegisterAsVoltageSource(registerMe);
            if (myRXPin != null)
                myRXPin.UnRegisterAsVoltageSink(registerMe);
            uart = null;
        }

        public virtual IDataListener setListener(IDataListener listener)
        {
            // Returns the replaced listener so the caller can put it back.
            IDataListener old = myListener;
            myListener = listener;
            return old;

        }

        public virtual bool requiresStep()
        {
            return true;
        }

        

        /// <summary>
        /// Blocks on this object's monitor until transmission ends; Step pulses this object once
        /// the transmission is over, and an interrupt ends the wait early.
        /// </summary>
        public virtual void waitUntilNotBusy()
        {
            lock (this)
            {
                // Checked again after each wake because a pulse can arrive when a new transmission
                // is already under way.
                while (uart.Transmitting)
                {
                    try
                    {
                        System.Threading.Monitor.Wait(this);
                    }
                    catch (ThreadInterruptedException)
                    {
                        //keep the interrupt for the caller and stop waiting
                        Thread.CurrentThread.Interrupt();
                        return;
                    }
                }
            }
        }

        public void WriteByte(int i)
        {
            uart.WriteByte(i);
        }

        public void WriteByte(byte i)
        {
            uart.WriteByte(i);
        }

        public virtual void sweepPins(double elapsedTime)
        {
            uart.sweepPins(elapsedTime);
        }

        public virtual double Step(double elapsedTime)
        {
            // Copying the field first keeps a concurrent stop, which nulls it, from causing a null
            // dereference between the check and the call.
            sim.components.peripherals.UART current = uart;
            if (current == null)
                return 1.0;
            double next = current.Step(elapsedTime);
            // Pulses on every step where nothing is being sent, not only at the end of a
            // transmission.
            if (!current.Transmitting)
            {
                lock (this)
                {
                    System.Threading.Monitor.PulseAll(this);
                }
            }
            return next;
        }
    }
}
