namespace BELNONOR.Core
{
	/// <summary>
	/// The pin map of a board that a remote (Firmata or shield) connection drives: which pins are
	/// analog, digital, PWM, I2C or servo, and how pin numbers translate.
	/// </summary>
	public abstract class BoardDef
	{
		public abstract int TOTAL_ANALOG_PINS();
		public abstract int TOTAL_PINS();
		public abstract bool IS_PIN_ANALOG(int p);
		public abstract bool IS_PIN_DIGITAL(int p);
		public abstract bool IS_PIN_I2C(int p);
		public abstract bool IS_PIN_PWM(int p);
		public abstract bool IS_PIN_SERVO(int p);
		public abstract int PIN_TO_ANALOG(int p);
		public abstract int ANALOG_TO_PIN(int p);
		public abstract int PIN_TO_DIGITAL(int p);
		public abstract int PIN_TO_PWM(int p);
		public abstract int PIN_TO_SERVO(int p);
		public abstract int VERSION_BLINK_PIN();
	}
}
