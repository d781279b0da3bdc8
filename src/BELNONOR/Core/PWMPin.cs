using System;
using com.solvaria.interfaces;

namespace BELNONOR.Core
{
	/// <summary>
	/// The PWM output of a remote pin: a duty of 0 to 255 over a period (the Arduino's 490 Hz by
	/// default). -1 switches the output off and keeps the last duty.
	/// </summary>
	public class PWMPin
	{
		protected int duty_;
		protected bool powerOff = true;
		protected double durationPeriod = 1.0 / 490.0; // sec
		protected double dutyPeriod;
		protected IOpenBELNONORVoltage voltage_;

		public PWMPin(IOpenBELNONORVoltage v)
		{
			voltage_ = v;
		}

		public virtual int Duty
		{
			get
			{
				return duty_;
			}
			set
			{
				if (value == -1)
				{
					powerOff = true;
					return;
				}
				powerOff = false;
				duty_ = value;
				value = Math.Max(value, 0);
				value = Math.Min(value, 255);
				dutyPeriod = (value / 255.0) * durationPeriod;
			}
		}
	}
}
