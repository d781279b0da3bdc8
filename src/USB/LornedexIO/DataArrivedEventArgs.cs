/*
 * Event argument type carrying nothing beyond the EventArgs base.
 */
using System;

namespace USB.LornedexIO
{
	public class DataArrivedEventArgs : EventArgs
	{
		public DataArrivedEventArgs()
		{
		}
	}
}
