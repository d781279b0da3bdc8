/*
 * Holds one serial-port listener and one event; when the thread runs, Run passes that stored event
 * to the listener's serialEvent on the thread that executes it.
 */
using com.lornedex.apt;

namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class APTEvent : SupportClass.ThreadClass
	{
		internal com.lornedex.apt.SerialPortListener theListener;
		internal com.lornedex.apt.SerialPortEvent theEvent;
		
		internal APTEvent(SerialPortListener listener, SerialPortEvent event_Renamed)
		{
			theListener = listener;
			theEvent = event_Renamed;
		}

        public override void Run()
        {
            theListener.serialEvent(theEvent);
        }
	}
}
