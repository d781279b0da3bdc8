namespace ATMega
{
	/// <summary>
	/// Every emulated device can be reset to its power-on state.
	/// </summary>
	public interface IAVRDevice
	{
		void Reset();
	}

	/// <summary>
	/// A device that also does work on the ticks of one of the clocks.
	/// </summary>
	public interface IClockedAVRDevice : IAVRDevice
	{
		void Tick();
	}
}
