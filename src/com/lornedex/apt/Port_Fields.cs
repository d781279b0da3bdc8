/*
 * Index numbers for ten ports, PORTA as 0 through PORTJ as 9, the same values as in
 * PeripheralFactory_Fields. They are sequential indices, not bit flags.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public struct Port_Fields
	{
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
}
