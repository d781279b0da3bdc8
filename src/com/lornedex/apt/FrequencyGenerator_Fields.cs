/*
 * Holds pin and port selector values that the static constructor fills in once. Pins are single
 * bits 0 to 7, and ports start at bit 8, so a pin value and a port value never share bits.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public struct FrequencyGenerator_Fields
	{
		public static readonly int TIMER1_GENERIC_IMPLEMENTATION;
		public static readonly int Pin0;
		public static readonly int Pin1;
		public static readonly int Pin2;
		public static readonly int Pin3;
		public static readonly int Pin4;
		public static readonly int Pin5;
		public static readonly int Pin6;
		public static readonly int Pin7;
		
		public static readonly int PortA;
		public static readonly int PortB;
		public static readonly int PortC;
		public static readonly int PortD;
		public static readonly int PortE;
		public static readonly int PortF;
		public static readonly int PortG;
		public static readonly int PortH;
		public static readonly int PortJ;
		
		static FrequencyGenerator_Fields()
		{
			TIMER1_GENERIC_IMPLEMENTATION = 1;
			Pin0 = 1;
			Pin1 = Pin0 << 1;
			Pin2 = Pin0 << 2;
			Pin3 = Pin0 << 3;
			Pin4 = Pin0 << 4;
			Pin5 = Pin0 << 5;
			Pin6 = Pin0 << 6;
			Pin7 = Pin0 << 7;
			
			PortA = 0;
			// Example: PortC | Pin3 is (2 << 8) | (1 << 3) = 512 + 8 = 520. PortA is zero, so a
			// PortA value is only its pin bits.
			PortB = 1 << 8;
			PortC = 2 << 8;
			PortD = 3 << 8;
			PortE = 4 << 8;
			PortF = 5 << 8;
			PortG = 6 << 8;
			PortH = 7 << 8;
			PortJ = 8 << 8;
		}
	}
}
