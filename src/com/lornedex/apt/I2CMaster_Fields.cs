/*
 * Three clock-rate selector values, 0 to 2, exposed as static readonly fields.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public struct I2CMaster_Fields
	{
		public static readonly int CLOCK_100KHZ = 0;
		public static readonly int CLOCK_400KHZ = 1;
		public static readonly int CLOCK_1Mz = 2;
	}
}
