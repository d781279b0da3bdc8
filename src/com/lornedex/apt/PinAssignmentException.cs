/*
 * Exception for pin assignment failures; reason always returns 1.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class PinAssignmentException:System.Exception
	{
		public virtual int reason()
		{
			
			return 1;
		}
	}
}
