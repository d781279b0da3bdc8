namespace lornedex.processing.arduino
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LiquidCrystal : lornedex.compatibility.arduino.LiquidCrystal
	{
		
		/* If LiquidCrystal is used then the LCD must be connected at certain pins. The hardware is limited */
		public static void configurePins(int[] pins) {
			solvaria.alriTor.boards.BelnonorDUO.AddConfigHint ("LiquidCrystal", pins);
		}

	}
}
