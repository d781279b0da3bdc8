using com.lornedex.apt;
using com.solvaria.interfaces;
using com.solvaria.sim.components.uVM.aptImpls;

namespace com.solvaria.sim.components.uVM
{
	/// <summary>
	/// The PeripheralFactory members the board offers beside those in uVM.cs: each builds the
	/// peripheral on the board's pins and hands it to the board's peripheral list, which steps
	/// and sweeps it.
	/// </summary>
	public partial class uVM
	{
		/// <summary>
		/// Keys come from a KeyboardBackDoor or PS2Keyboard device among the board's devices.
		/// </summary>
		public virtual Keyboard createKeyboard(KeyListener listener, int priority, int implementation)
		{
			KeyboardEmulatedImpl ret = new KeyboardEmulatedImpl(getEventListener(), null, null,
				getBELNONORDevices(), this, priority, listener);
			AddPeripheral(ret);
			return ret;
		}

		/// <summary>
		/// Motion comes from a PointingDevice device among the board's devices; implementation
		/// gives the screen format.
		/// </summary>
		public virtual PointingDevice createPointingDevice(PointingDeviceListener listener, int priority, int implementation)
		{
			PointingDeviceEmulatedImpl ret = new PointingDeviceEmulatedImpl(getEventListener(), null,
				getBELNONORDevices(), implementation, this, priority, listener);
			AddPeripheral(ret);
			return ret;
		}

		/// <summary>
		/// Pulses go out on the pins the configuration names as pulse pins.
		/// </summary>
		public virtual PulseTrainGen createPulseTrainGenerator(int implementation)
		{
			return new PulseTrainGenAPTImpl(this,
				getPinVoltages(Footprint.getPinMap(config.PulsePins)), implementation, _PeripheralList);
		}

		/// <summary>
		/// The servos are driven on the pins the configuration names as servo signal pins.
		/// </summary>
		public virtual MultiServoController createMultiServoController()
		{
			return new MultiServoControllerImpl(this,
				getPinVoltages(Footprint.getPinMap(config.ServoSignalPins)), MaxServoValue, _PeripheralList);
		}

		/// <summary>
		/// The board's own port; a port the footprint does not have gives null.
		/// </summary>
		public virtual Port createLocalPort(int portId)
		{
			return (myPorts != null && portId >= 0 && portId < myPorts.Length) ? myPorts[portId] : null;
		}
	}
}
