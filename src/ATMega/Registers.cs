namespace ATMega
{
	/// <summary>
	/// Data-space addresses of the I/O registers that devices name.
	/// </summary>
	public enum Registers
	{
		PRR = 0x64,
		TWBR = 0xB8,
		TWSR = 0xB9,
		TWAR = 0xBA,
		TWDR = 0xBB,
		TWCR = 0xBC,
		TWAMR = 0xBD
	}
}
