/*
 * Empty class with only a default constructor and no state.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class PinImplementation
	{
		public PinImplementation()
		{
		}
	}
}
