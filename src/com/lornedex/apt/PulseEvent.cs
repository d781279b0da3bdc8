/*
 * Reports one measured pulse as a tick count and the length of one tick in nanoseconds, and works
 * out its durations from these two values.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class PulseEvent:EventObject
	{
		virtual public int DurationTicks
		{
			get
			{
				return myPulseTicks;
			}
			
		}
		virtual public long ResolutionNanoSeconds
		{
			get
			{
				return myResolutionNs;
			}
			
		}
		virtual public long DurationNanoSeconds
		{
			get
			{
				// The int tick count is widened to long before the multiply. For 250 ticks at 400
				// ns this gives 100000 ns, 100 µs and 0 ms, because each division truncates.
				return myPulseTicks * myResolutionNs;
			}
			
		}
		virtual public long DurationMicroSeconds
		{
			get
			{
				return myPulseTicks * myResolutionNs / 1000;
			}
			
		}
		virtual public long DurationMilliSeconds
		{
			get
			{
				return myPulseTicks * myResolutionNs / 1000000;
			}
			
		}
		private long myResolutionNs;
		private int myPulseTicks;
		
		public PulseEvent(System.Object source, long resolution, int ticks):base(source)
		{
			myResolutionNs = resolution;
			myPulseTicks = ticks;
		}
		
		public override System.Object getSource()
		{
			// Returns this event object itself, not the source given to the constructor.
			return this;
		}
	}
}
