/*
 * Port event with no fields of its own.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class PortEvent:EventObject
	{
		public PortEvent()
		{
		}
	}
}
