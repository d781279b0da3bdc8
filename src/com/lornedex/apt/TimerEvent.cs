/*
 * Timer tick event whose source is the parent object passed to the constructor.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class TimerEvent:EventObject
	{
		public TimerEvent(System.Object parent)
		{
			mySource = parent;
		}

		public override System.Object getSource()
		{
			return mySource;
		}
	}
}
