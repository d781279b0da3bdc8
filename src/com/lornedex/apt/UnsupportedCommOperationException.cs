/*
 * Empty class with a default constructor and no state.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class UnsupportedCommOperationException
	{
		public UnsupportedCommOperationException()
		{
		}
	}
}
