using System;
using com.lornedex.apt;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	/// <summary>
	/// Keeps virtual processor time in cpuTime and simulated time in elapsedTotalTime. Step returns
	/// how far the processor is ahead, so the loop can match the two.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class TimeImpl : IPeripheral, com.lornedex.apt.Time
	{
		private double elapsedTotalTime;
		private double cpuTime;
		private long timeStampMicros;
		private OpenBELNONORComponent myParent;
		private System.Object waitSTEP;
		private bool running;
		private bool exitWait = false;
		private bool _isWaiting = false;

		public TimeImpl(OpenBELNONORComponent parent)
		{
			this.myParent = parent;
			this.waitSTEP = new System.Object();
			ResetTime();
		}

        public void ResetTime()
        {
            // We just paused, then restarted. Reset time, timeStamp, etc.
            running = true;
            cpuTime = 0.0;
            elapsedTotalTime = 0.0;
            timeStampMicros = 0;
            exitWait = false;
            _isWaiting = false;
            timeStampMicros = 0;
        }

	    public bool IsRunning
		{
			get { return running; }
			
		}
		public virtual void  dispose()
		{
		    running = false;
		    lock (this)
		    {
		        // Ensure threads currently blocked complete...
		        System.Threading.Monitor.PulseAll(this);
		    }
		    lock (this.waitSTEP)
			{
				System.Threading.Monitor.PulseAll(waitSTEP);
			}
		}
		public virtual void consumeTime(double tSecs)
		{
			this.cpuTime += tSecs;
		}
		public virtual void  notifyExitWait()
		{
			exitWait = true;
		}
		public virtual bool  waitForTimeOut(System.Int64 timeOutInMicros)
		{
			// The timeout is added to virtual time first, so the deadline is virtual. For example,
			// 2500 micros adds 0.0025 s. The loop blocks until Step moves elapsed time past the
			// deadline, or until dispose clears running.
			this.cpuTime += (timeOutInMicros / 1000000.0);
			var deadline = this.cpuTime;
			// Should we sleep?
			while (running && deadline > this.elapsedTotalTime)
			{
				lock (this.waitSTEP)
				{
					// Just in case we are about to miss a pulseAll
					this._isWaiting = true;

					// Wait for 1 milli second since that is the resolution we will ever achieve
					// Use virtual time cpuTime instead of Sleeping and use real elapsed time
					// to compare.
					System.Threading.Monitor.Wait(this.waitSTEP, 1);
				}
			}
			// We are no longer waiting (or did not wait at all)
			_isWaiting = false;

			// False means dispose ended the wait, not the deadline.
			return running;
		}
		
		public virtual double currentTime()
		{
			return elapsedTotalTime;
		}
		public virtual bool timedOut()
		{
			return currentTimeMicros() > timeStampMicros;
		}
		public virtual void  markTime()
		{
			timeStampMicros = currentTimeMicros();
		}
		public virtual void  markTime(System.Int64 markFutureMicros)
		{
			// timedOut turns true once the current micros pass this mark. A mark at 1000000 with
			// 500 ahead times out after 1000500.
			timeStampMicros = currentTimeMicros() + markFutureMicros;
		}
		public virtual System.Int64 currentTimeMillis()
		{
			return (System.Int64) (elapsedTotalTime * 1000);
		}
		public virtual System.Int64 currentTimeMicros()
		{
			// The cast truncates, so 0.0000019 s reads as 1 micro.
			return (System.Int64) (elapsedTotalTime * 1000000.0);
		}
		
		public virtual double Step(double elapsedTime)
		{
			elapsedTotalTime += elapsedTime;

			// No Cycles Consumed --  Paired with code in consumeTime
			if (cpuTime == 0.0)
			{
				// No cycles have been consumed yet, so waiters are not woken.
				return 0.1;
			}

			lock (this.waitSTEP)
			{
				// Wakes waiters on every step so they test their deadline against the new elapsed
				// time.
				System.Threading.Monitor.PulseAll(this.waitSTEP);
			}

			// Sets cpuTime to elapsed time once, so the processor is neither ahead nor behind.
			if (exitWait)
			{
				// Need to guard cpuTime if notified by another thread
				cpuTime = elapsedTotalTime;
				exitWait = false;
			}

            // When the processor is behind, the step returns 0.1 while a thread waits, and 0.0
            // otherwise.
            if (cpuTime < elapsedTotalTime)
            {
                if (this._isWaiting)
                {
                    return 0.1;
                }

                countZero++;
                return 0.0;
            }

            // We return the amount of time the processor consumed -- this is how 'fast'
            // time is converted to 'virtual' time.
			countNonZero++;
			// For example, cpuTime 0.015 and elapsed 0.010 give 0.005.
			return cpuTime - elapsedTotalTime;

		}

		long countZero = 0;
		long countNonZero = 0;
		public virtual void  sweepPins(double elapsedTime)
		{
			
		}
		public virtual bool  requiresStep()
		{
			return true;
		}
		
	}
}
