namespace USB.LornedexIO
{
	/// <summary>
	/// A board that passes a serial byte stream over USB (BelnonorHID).
	/// </summary>
	public abstract class USBSerialDevice
	{
		public abstract bool IsConnected { get; }

		/// <summary>
		/// Bytes received from the board and not yet read.
		/// </summary>
		public abstract int DataAvailable();
	}
}
