/*
 * Holds the numbers of five PWM channels, 1 to 5, as static readonly fields.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public struct PWM_Fields
	{
		public static readonly int PWM_CHANNEL1 = 1;
		public static readonly int PWM_CHANNEL2 = 2;
		public static readonly int PWM_CHANNEL3 = 3;
		public static readonly int PWM_CHANNEL4 = 4;
		public static readonly int PWM_CHANNEL5 = 5;
	}
}
