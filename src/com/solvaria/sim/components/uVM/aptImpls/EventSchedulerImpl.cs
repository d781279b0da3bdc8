/*
 * Keeps the EventListener passed to its constructor, which registerEvent checks for, and exposes a
 * public static field for sharing one scheduler instance.
 */
using com.lornedex.apt;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class EventSchedulerImpl
	{
		public static EventSchedulerImpl theScheduler;
		internal EventListener myScheduler;
		public EventSchedulerImpl(EventListener scheduler)
		{
			this.myScheduler = scheduler;
		}

		public virtual void  registerEvent(SerialPortEvent event_Renamed, SerialPortListener listener)
		{
			if (this.myScheduler != null)
			{
			}
		}
	}
}
