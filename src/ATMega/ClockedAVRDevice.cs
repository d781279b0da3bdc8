/*
 * Base for clocked devices: subclasses implement Reset and Tick, and use the injected
 * DeviceManager.
 */
namespace ATMega;

public abstract class ClockedAVRDevice : IClockedAVRDevice {
	/// <summary>
	/// Stays null until SetDeviceManager is called.
	/// </summary>
	protected DeviceManager deviceManager;

	public abstract void Reset();

	public abstract void Tick();

	public void SetDeviceManager(DeviceManager deviceManager) {
		this.deviceManager = deviceManager;
	}
}
