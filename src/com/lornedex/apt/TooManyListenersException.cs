/*
 * Exception for a full listener list; reason always returns 1.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class TooManyListenersException:System.Exception
	{
		public virtual int reason()
		{
			return 1;
		}
	}
}
