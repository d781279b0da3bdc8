namespace ATMega {
	/// <summary>
	/// The AVR Device class, which is the base class for all other devices AVR contains.
	/// </summary>
	public abstract class AVRDevice : IAVRDevice {
		#region Protected variables
		/// <summary>
		/// Our DeviceManager used to communicate with other devices.
		/// </summary>
		protected DeviceManager deviceManager;
		#endregion

		/// <summary>
		/// Reset this AVR Device.<br/>
		/// Each AVR Device should have this function implemented, because its intended for
		/// thorooughly "restarting" the device so it can execute a new program.
		/// </summary>
		public abstract void Reset();

		/// <summary>
		/// Sets the DeviceManager for this AVR Device.
		/// </summary>
		/// <param name='deviceManager'>
		/// The DeviceManager object.
		/// </param>
		public void SetDeviceManager(DeviceManager deviceManager) {
			// Must be called before a device uses deviceManager. Subclasses may also set the field
			// directly in their constructor.
			this.deviceManager = deviceManager;
		}
	}
}
