/*
 * Groups shared settings for creating peripherals: event-handler priorities from reserved at 0 up
 * to urgent at 255, and port indices 0 to 9 that match Port_Fields. PeripheralFactoryImpl is an
 * empty class that holds no state.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public struct PeripheralFactory_Fields
	{
		public static readonly int EVENT_PRIORITY_RESERVED = 0;
		public static readonly int EVENT_PRIORITY_BACKGROUND = 1;
		public static readonly int EVENT_PRIORITY_1 = 64;
		public static readonly int EVENT_PRIORITY_2 = 128;
		public static readonly int EVENT_PRIORITY_URGENT = 255;
		public static readonly int PORTA = 0;
		public static readonly int PORTB = 1;
		public static readonly int PORTC = 2;
		public static readonly int PORTD = 3;
		public static readonly int PORTE = 4;
		public static readonly int PORTF = 5;
		public static readonly int PORTG = 6;
		public static readonly int PORTH = 7;
		public static readonly int PORTI = 8;
		public static readonly int PORTJ = 9;
	}

	[System.Runtime.InteropServices.ComVisible(true)]public class PeripheralFactoryImpl
	{
		public PeripheralFactoryImpl()
		{
		}
	}
}
