/*
 * Maps PLC-style names onto the pin numbers of the sketch API: the X inputs use the 100-based
 * analog numbers (X0 to X3 are 100 to 103, X4 to X7 are 106 to 109) and the Y outputs are digital
 * pins. Several motor names share numbers with other names, such as PWMA and Y0 on 3, BRAKEA and
 * Y3 on 9, DIRA and Y7 on 12, and CURRENTA and X0 on 100, so both names address the same pin.
 */
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
	[ComVisible(true)]
	public class plcLib
	{
		// Inputs
		public const int X0 = 100;
		public const int X1 = 101;
		public const int X2 = 102;
		public const int X3 = 103;

        // Outputs
		public const int Y0 = 3;
		public const int Y1 = 5;
		public const int Y2 = 6;
		public const int Y3 = 9;
		
		// Motors
		public const int DIRA = 12;
		public const int DIRB = 13;
		public const int PWMA = 3;
		public const int PWMB = 11;
        
        // motor driver pinout
		public const int BRAKEA = 9;
		public const int BRAKEB = 8;
		public const int CURRENTA = 100;
		public const int CURRENTB = 101;

        //Expansion Board
		public const int X4 = 106;
		public const int X5 = 107;
		public const int X6 = 108;
		public const int X7 = 109;
		
		public const int Y4 = 4;
		public const int Y5 = 7;
		public const int Y6 = 8;
		public const int Y7 = 12;

	}
}
