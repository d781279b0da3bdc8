/*
 * Stores an event-handler priority as a signed byte, and the static pushEvent does nothing.
 */
namespace com.lornedex.aptLornedex
{
	[System.Runtime.InteropServices.ComVisible(true)]public class APTImpl
	{
		public APTImpl()
		{
		}
		public APTImpl(int eventPriority)
		{
			myEventHandlerPriority = (sbyte) eventPriority;
		}
		public static void  pushEvent(APTImpl source)
		{
		}
		private sbyte myEventHandlerPriority;
	}
}
