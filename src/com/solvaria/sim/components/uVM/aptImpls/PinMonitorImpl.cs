/*
 * Watches one input pin and, after start, compares its boolean level on each Step with the last
 * level seen. A low-to-high or high-to-low change, each enabled by its own start-flag bit, begins
 * a debounce hold set from the debounce value. During the hold, Step only counts down and returns
 * what remains.
 */
using System;
using System.Collections;
using com.lornedex.apt;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.aptImpls
{

	[System.Runtime.InteropServices.ComVisible(true)]
	public class PinMonitorImpl : com.lornedex.apt.PinMonitor, IPeripheral
	{
		private IOpenBELNONORVoltage myPin;
		private IopenBELNONORInterface myParent;
		private int myDebounce;
		private bool myLowHighGen;
		private bool myHighLowGen;
		private ArrayList myListeners = ArrayList.Synchronized(new ArrayList(10));
		private bool myCurrentLevel;
		private bool myEnabled = false;
		private EventListener myScheduler;
		private int myEventPriority;
		private double myDebouncing = 0;
		
		public PinMonitorImpl(EventListener scheduler, IOpenBELNONORVoltage pin, IopenBELNONORInterface parent, int debounce, int priority, PinListener listener)
		{
			pin.RegisterAsVoltageSink(parent);
			this.myPin = pin;
			this.myParent = parent;
			this.myDebounce = debounce;
			this.myScheduler = scheduler;
			this.myEventPriority = priority;
			// Exceptions from adding the listener are discarded, so construction still succeeds
			// with the pin already registered as a sink.
			try
			{
				addListener(listener);
			}
			catch (Exception)
			{
			}
		}
		
		private void generateEvent(bool eventType)
		{
			this.myDebouncing = this.myDebounce;
		}
		
		public virtual double Step(double elapsedTime)
		{
			if (this.myDebouncing > 0)
			{
				this.myDebouncing -= elapsedTime;
				return this.myDebouncing;
			}
			// The level is tracked even when the matching edge is disabled, so a later change is
			// measured from the current state.
			if (myEnabled && this.myCurrentLevel != this.myPin.BooleanVoltage)
			{
				this.myCurrentLevel = this.myPin.BooleanVoltage;
				if (this.myCurrentLevel)
				{
					if (myLowHighGen)
						generateEvent(true);
				}
				else
				{
					if (myHighLowGen)
						generateEvent(false);
				}
			}
			return 0.001;
		}
		
		public virtual bool  requiresStep()
		{
			return true;
		}

        public override void addListener(PinListener listener)
		{
			this.myListeners.Add(listener);
		}
		
		public override void  removeListener(PinListener listener)
		{
			this.myListeners.Remove(listener);
		}
		
		/// <summary>
		/// Bit 2 enables high-to-low and bit 1 low-to-high, so 3 enables both; the level is sampled
		/// here so the first Step sees no stale change.
		/// </summary>
		public override void  start(int startFlags)
		{
			myHighLowGen = (startFlags & 2) != 0;
			myLowHighGen = (startFlags & 1) != 0;
			this.myEnabled = true;
			this.myCurrentLevel = myPin.BooleanVoltage;
		}
		public override void  stop()
		{
			this.myEnabled = false;
		}

        public virtual void sweepPins(double elapsedTime)
		{
		}
	}
}
