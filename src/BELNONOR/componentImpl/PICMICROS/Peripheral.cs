/*
 * Base for simulated microcontroller peripherals: the device constructor takes the CPU, the change
 * listener and the clock period from the device, and subclasses supply the step and next-change
 * timing. Subclasses call registerPeripheral and unRegisterPeripheral to add or remove themselves
 * on the CPU.
 */
using System.Collections;
using belnonor.componentImpl.PICMICROS;
using com.solvaria;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR;

namespace belnonor.componentImpl.PICMICROS
{
	internal abstract class Peripheral
	{
		/// <summary>
		/// Each BIT_n equals 1 &lt;&lt; n, so value &amp; BIT_5 is nonzero exactly when bit 5 is
		/// set.
		/// </summary>
		protected const int BIT_7 = 0x80;
		protected const int BIT_6 = 0x40;
		protected const int BIT_5 = 0x20;
		protected const int BIT_4 = 0x10;
		protected const int BIT_3 = 0x8;
		protected const int BIT_2 = 0x4;
		protected const int BIT_1 = 0x2;
		protected const int BIT_0 = 0x1;
		private ArrayList thePeripherals;
		private double totalElapsedTime;
		protected double clockPeriod;
		protected IopenBELNONORInterface parent;
		protected bool interruptOn;
		protected IOpenBELNONORVoltageChangeListener changelistener;
		protected DebuggableCORE cpu;
		public abstract double getNextChange(double elapsedTime);
		public abstract double stepPeripheral(double stepTime, OpenBELNONORStepInfoImpl stepInfo);
		/// <summary>
		/// Leaves cpu null, so later register and unregister calls do nothing.
		/// </summary>
		public Peripheral() { }
		/// <summary>
		/// The CPU must implement IOpenBELNONORVoltageChangeListener, or the cast throws
		/// InvalidCastException.
		/// </summary>
		public Peripheral(DeviceSim device)
		{
			parent = device;
			cpu = device.getDebuggableCPU();
			changelistener = cpu;
			// The device timestep is used as the peripheral's clock period.
			clockPeriod = device.timestep;
		}
		public virtual bool interruptEnabled
		{
			get
			{
				return interruptOn;
			}
			set
			{
				interruptOn = value;
			}
		}
		public virtual void sweep(double elapsedTime) { }

		protected void registerPeripheral()
		{
			if (cpu != null)
			{
				cpu.registerPeripheral(this);
			}
		}

		protected void unRegisterPeripheral()
		{
			if (cpu != null)
			{
				cpu.unRegisterPeripheral(this);
			}
		}
	}
}
