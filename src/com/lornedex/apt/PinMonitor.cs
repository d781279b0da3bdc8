namespace com.lornedex.apt
{
	/// <summary>
	/// Base for pin watchers that notify PinListener objects of edges.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class PinMonitor
	{
		abstract public void  addListener(PinListener listener);
		
		abstract public void  removeListener(PinListener listener);
		
		abstract public void  start(int startFlags);
		
		abstract public void  stop();
		
		// Defines available implementations, not all platforms may support all of these
		public const int IMPLEMENTATION_INTERRUPT = 0x00000002;
		/// <summary>
		/// Each BIT constant is the bit position of the mask beside it, for example DEBOUNCE 4 is
		/// bit 2.
		/// </summary>
		public const int IMPLEMENTATION_INTERRUPT_BIT = 0x00000001;
		
		// Defines whether to look for a transition from low to high or high to low

		public const int MONITOR_LOW_HIGH = 0x00000001;
		public const int MONITOR_LOW_HIGH_BIT = 0x00000000;

		public const int MONITOR_HIGH_LOW = 0x00000002;
		public const int MONITOR_HIGH_LOW_BIT = 0x00000001;
		
		public const int DEBOUNCE = 0x00000004;
		public const int DEBOUNCE_BIT = 0x00000002;
	}
}
