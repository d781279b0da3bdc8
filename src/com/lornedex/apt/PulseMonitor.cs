/*
 * Abstract contract for measuring pulses and passing them to listeners. MONITOR_HIGH_PULSE is
 * zero, so a mask with neither the low-pulse nor the pulse-train bit selects high pulses.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class PulseMonitor
	{
		abstract public void  addListener(PulseListener listener);
		
		abstract public void  removeListener(PulseListener listener);
		
		abstract public void  start();
		
		abstract public void  stop();
		
		// Defines available implementations
		public const int IMPLEMENTATION_CCP1 = 0x00000001;
		public const int IMPLEMENTATION_CCP2 = 0x00000002;
		
		public const int MONITOR_HIGH_PULSE = 0x00000000;
		public const int MONITOR_LOW_PULSE = 0x00000010;
		public const int MONITOR_PULSE_TRAIN = 0x00000020;
	}
}
