/*
 * Declares a COM-visible RuntimeException type with only an empty constructor; it does not derive
 * from Exception.
 */
namespace lornedex.droidino
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RuntimeException
	{
		public RuntimeException ()
		{
		}
	}
}
