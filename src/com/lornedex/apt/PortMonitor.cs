/*
 * Abstract contract for watching ports and notifying listeners between start and stop. The
 * implementation is chosen by the low bit, with polled as zero. Each monitored port takes its own
 * higher bit, from MONITOR_PORTA at 2 to MONITOR_PORTG at 128, so one int can select both.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class PortMonitor
	{
		abstract public void  addListener(PortListener listener);
		
		abstract public void  removeListener(PortListener listener);
		
		abstract public void  start();

		abstract public void  stop();

		// Defines available implementations
		public const int IMPLEMENTATION_POLLED = 0x00000000;
		public const int IMPLEMENTATION_INTERRUPT = 0x00000001;
		
		// Defines which ports to monitor
		public const int MONITOR_PORTA = 0x00000002;
		public const int MONITOR_PORTB = 0x00000004;
		public const int MONITOR_PORTC = 0x00000008;
		public const int MONITOR_PORTD = 0x00000010;
		public const int MONITOR_PORTE = 0x00000020;
		public const int MONITOR_PORTF = 0x00000040;
		public const int MONITOR_PORTG = 0x00000080;
	}
}
