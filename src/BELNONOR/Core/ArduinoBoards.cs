/*
 * Two BoardDef subclasses describe fixed pin layouts as plain numbers: pin counts, which pin
 * numbers count as analog, digital or PWM, and how a pin number maps to an analog channel and
 * back. Each board uses one fixed offset for that mapping (54 on ArduinoMEGABoard, 14 on
 * ArduinoUNOBoard), so PIN_TO_ANALOG and ANALOG_TO_PIN undo each other. Neither board reports any
 * pin as I2C or servo.
 */
using BELNONOR.Core;

namespace BELNONOR.Core
{
public class ArduinoMEGABoard:BoardDef
{
	public override int TOTAL_ANALOG_PINS()
	{
		return 16;
	}

	public override int TOTAL_PINS()
	{
		return 70;
	}

	public override bool IS_PIN_ANALOG(int p)
	{
		if (p < 0)
			return false;
		// Pins 54 through 69 are analog, which is 16 pins and matches TOTAL_ANALOG_PINS; pin 53
		// returns false.
		if (p >= 54 & p < TOTAL_PINS())
			return true;
		return false;
	}

	public override bool IS_PIN_DIGITAL(int p)
	{
		if (p < 0)
			return false;
		if (p >= 2 & p < TOTAL_PINS())
			return true;
		return false;
	}

	public override bool IS_PIN_I2C(int p)
	{
		return false;
	}

	public override bool IS_PIN_PWM(int p)
	{
		if (p >= 2 & p <= 13)
			return true;
		if (p >= 44 & p <= 46)
			return true;
		return false;
	}

	public override bool IS_PIN_SERVO(int p)
	{
		return false;
	}

	public override int PIN_TO_ANALOG(int p)
	{
		// There is no range check, so channel numbers are only meaningful for analog pins: pin 60
		// gives channel 6, but pin 10 gives -44.
		return p - 54;
	}

	public override int ANALOG_TO_PIN(int p)
	{
		return p + 54;
	}

	public override int PIN_TO_DIGITAL(int p)
	{
		return p;
	}

	public override int PIN_TO_PWM(int p)
	{
		return p;
	}

	public override int PIN_TO_SERVO(int p)
	{
		return p - 2;
	}

	public override int VERSION_BLINK_PIN()
	{
		return 13;
	}
}

public class ArduinoUNOBoard:BoardDef
{
	public override int TOTAL_ANALOG_PINS()
	{
		return 6;
	}

	public override int TOTAL_PINS()
	{
		return 20;
	}

	public override bool IS_PIN_ANALOG(int p)
	{
		if (p < 0)
			return false;
		// The analog range is 14 to 19, so PIN_TO_ANALOG(17) gives channel 3.
		if (p >= 14 & p < 14 + TOTAL_ANALOG_PINS())
			return true;
		return false;
	}

	public override bool IS_PIN_DIGITAL(int p)
	{
		if (p < 0)
			return false;
		// This range includes 14 to 19, so analog pins also count as digital.
		if (p >= 2 & p <= 19)
			return true;
		return false;
	}

	public override bool IS_PIN_I2C(int p)
	{
		return false;
	}

	public override bool IS_PIN_PWM(int p)
	{
		switch (p)
		{
			case 3:
			case 5:
			case 6:
			case 9:
			case 10:
			case 11:
				return true;
		}
		return false;
	}

	public override bool IS_PIN_SERVO(int p)
	{
		return false;
	}

	public override int PIN_TO_ANALOG(int p)
	{
		return p - 14;
	}

	public override int ANALOG_TO_PIN(int p)
	{
		return p + 14;
	}

	public override int PIN_TO_DIGITAL(int p)
	{
		return p;
	}

	public override int PIN_TO_PWM(int p)
	{
		return p;
	}

	public override int PIN_TO_SERVO(int p)
	{
		return p - 2;
	}

	public override int VERSION_BLINK_PIN()
	{
		return 13;
	}
}
}
