/*
 * Models a periodic timer as a stepped peripheral that counts down in seconds. Period stores the
 * milliseconds and, through Delay, a seconds value. start loads that value into the countdown and
 * adds the timer to the shared peripheral list, while stop clears the flag and removes it. Each
 * Step while active subtracts the elapsed time and reloads the countdown once it reaches zero.
 */
using System.Collections.Generic;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PeriodicTimerPeripheral : IPeripheral, com.lornedex.apt.PeriodicTimer
    {
        private double myDelay, myPeriod;
        private bool myActivated;

        private int myPeriodms;
        private int myEventPriority;
        private EventListener myScheduler;

        List<IPeripheral> myPeripherals;

        public virtual int Delay
        {
            set
            {
                // Converts milliseconds to seconds, so 250 becomes 0.25; a running countdown keeps
                // its value until the next reload or start.
                myDelay = ((double) value) * 0.001;
            }
        }

        public virtual int Period
        {
            set
            {
                myPeriodms = value;
                Delay = value;
            }
            get
            {
                return myPeriodms;
            }
        }

        private List<com.lornedex.apt.TimerListener> myTimerListeners = new List<com.lornedex.apt.TimerListener>();


        public PeriodicTimerPeripheral(com.lornedex.apt.TimerListener listener, EventListener scheduler, int periodms,
                int priority, List<IPeripheral> peripherals)
        {
            // A null listener is dropped by addTimerListener rather than stored.
            addTimerListener(listener);
            myEventPriority = priority;
            myScheduler = scheduler;
            Period=periodms;
            myActivated = false;

            myPeripherals = peripherals;

        }

        public virtual bool requiresStep()
        {
            return true;
        }

        public virtual double Step(double elapsedTime)
        {

            if (myActivated)
            {
                myPeriod -= elapsedTime;

                // Example with Period 10: the countdown starts at 0.01, a step of 0.004 leaves
                // 0.006, and a step of 0.007 gives -0.001, which reloads to 0.01 and is returned.
                if (myPeriod <= 0)
                {
                    myPeriod = myDelay;
                }
            }
            else
            {

                // An inactive timer reports 1 instead of a countdown.
                return 1;
            }
            return myPeriod;
        }

        public virtual void addTimerListener(com.lornedex.apt.TimerListener listener)
        {
            if (listener != null)
            {
                myTimerListeners.Add(listener);
            }
        }

        public virtual void removeTimerListener(com.lornedex.apt.TimerListener listener)
        {
            myTimerListeners.Remove(listener);
        }

        public virtual void start()
        {

            myActivated = true; 
            myPeriod = myDelay;
            // List.Add accepts duplicates, so calling start twice puts this timer in the list
            // twice, and one stop removes only one entry.
            myPeripherals.Add(this);

        }

        public virtual void stop()
        {

            myActivated = false; 
            myPeripherals.Remove(this);
        }

        public virtual void sweepPins(double elapsedTime)
        {
        }
    }
}
