/*
 * Defines one implementation selector value, which the static constructor sets to 1.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public struct Keyboard_Fields
	{
		public static readonly int IMPLEMENTATION_PS2_POLLED; static Keyboard_Fields(){IMPLEMENTATION_PS2_POLLED = 1;}
	}
}
