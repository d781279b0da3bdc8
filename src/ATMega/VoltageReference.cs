namespace ATMega
{
	/// <summary>
	/// The ADC reference voltages, in volts: the AREF pin and the analog supply AVcc.
	/// </summary>
	public static class VoltageReference
	{
		public static double AREF = 5.0;
		public static double AVcc = 5.0;
	}
}
