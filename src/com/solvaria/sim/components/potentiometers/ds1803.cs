/*
 * Models a dual digital potentiometer addressed over I2C, driving each wiper pin as a voltage
 * source between its H and L pins. wirePins fetches all pins and checks the wiring. If the bus
 * pins, the address pins and at least one complete pot are present, it registers them and sets
 * isWired; otherwise sweepPins does nothing. Each sweep computes the bus address from the A pins.
 * A matching two-byte master write selects a wiper by its command byte and sets its position
 * through the POT0 or POT1 setter. Wiper voltages are only recomputed on such a write.
 */
namespace com.solvaria.sim.components.potentiometers
{
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using com.solvaria.svg;
using com.solvaria.svg.events;
using com.solvaria.interfaces;
using com.solvaria;


[ComVisible(true)]

public class DS1803 : OpenBELNONORComponent
{
	private const int WIPER_0 = 169;
	private const int WIPER_1 = 170;
	private const int WIPER_01 = 175;
	private const int DS1803_ADDRESS = 40;

	private const int DS1803_H1 = 1;
	private const int DS1803_L1 = 2;
	private const int DS1803_W1 = 3;
	private const int DS1803_A2 = 4;
	private const int DS1803_A1 = 5;
	private const int DS1803_A0 = 6;
	private const int DS1803_GND = 7;
	private const int DS1803_SCL = 8;
	private const int DS1803_SDA = 9;
	private const int DS1803_W0 = 10;
	private const int DS1803_L0 = 11;
	private const int DS1803_H0 = 12;
	private const int DS1803_NC = 13;
	private const int DS1803_VCC = 14;

	private IOpenBELNONORVoltage _H1;
	private IOpenBELNONORVoltage _L1;
	private IOpenBELNONORVoltage _W1;
	private IOpenBELNONORVoltage _H0;
	private IOpenBELNONORVoltage _L0;
	private IOpenBELNONORVoltage _W0;
	private IOpenBELNONORVoltage _AD0;
	private IOpenBELNONORVoltage _AD1;
	private IOpenBELNONORVoltage _AD2;
	private IOpenBELNONORVoltage _SDA;
	private IOpenBELNONORVoltage _SCL;
	private IOpenBELNONORVoltage _GND;
	private IOpenBELNONORVoltage _V;

	private bool isWired = false;
	private bool isPOT0Wired = false;
	private bool isPOT1Wired = false;

	private int mAddress = 0;
	private int deviceId;




	public DS1803()
	{
	}

	public override void initSVGRenderer()
	{
	    SVG.createDIP(14, 3, "DS1803", "", "H1,L1,W1,A2,A1,A0,GND,SCL,SDA,W0,L0,H0,NC,Vcc", null, IsSchematic);
	}

	private bool doWiringCheck(IopenBELNONORWiringErrors errors)
	{

		if (_SCL == null) {
			errors.addCriticalError("SCL Pin not wired");
		}

		if (_SDA == null) {
			errors.addCriticalError("SDA Pin not wired");
		}

		if (_L0 == null) {
			errors.addCriticalError("L0 Pin not wired");
		}

		if (_H0 == null) {
			errors.addCriticalError("H0 Pin not wired");
		}

		if (_W0 == null) {
			errors.addCriticalError("W0 Pin not wired");
		}

		isPOT0Wired = ((_L0 != null) && (_H0 != null) && (_W0 != null));

		if (_L1 == null) {
			errors.addCriticalError("L1 Pin not wired");
		}

		if (_H1 == null) {
			errors.addCriticalError("H1 Pin not wired");
		}

		if (_W1 == null) {
			errors.addCriticalError("W1 Pin not wired");
		}

		isPOT1Wired = ((_L1 != null) && (_H1 != null) && (_W1 != null));

		if (_AD0 == null) {
			errors.addCriticalError("AD0 Pin not wired");
		}

		if (_AD1 == null) {
			errors.addCriticalError("AD1 Pin not wired");
		}

		if (_AD2 == null) {
			errors.addCriticalError("AD2 Pin not wired");
		}

		// Errors are recorded for every missing pin of either pot, yet the check passes when one
		// pot is complete together with SCL, SDA and the three address pins.
		if ((_SCL == null) || (_SDA == null) || (_AD0 == null) || (_AD1 == null) || (_AD2 == null) || ((isPOT0Wired == false) && (isPOT1Wired == false))) {
			return false;
		}

		return true;
	}

	public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
	{
		// During static analysis no pins are fetched and isWired keeps its current value, which is
		// false on a fresh instance.
		if (errors.IsStaticAnalysis) {
			return;
		}
	    _H1 = portInterface.getPin(DS1803_H1);
	    _L1 = portInterface.getPin(DS1803_L1);
	    _W1 = portInterface.getPin(DS1803_W1);
	    _H0 = portInterface.getPin(DS1803_H0);
	    _L0 = portInterface.getPin(DS1803_L0);
	    _W0 = portInterface.getPin(DS1803_W0);
	    _AD0 = portInterface.getPin(DS1803_A0);
	    _AD1 = portInterface.getPin(DS1803_A1);
	    _AD2 = portInterface.getPin(DS1803_A2);
	    _SDA = portInterface.getPin(DS1803_SDA);
	    _SCL = portInterface.getPin(DS1803_SCL);
	    _GND = portInterface.getPin(DS1803_GND);
	    _V = portInterface.getPin(DS1803_VCC);

	    if (doWiringCheck(errors)) {

	        if (isPOT0Wired) {
	            _L0.RegisterAsVoltageSink(this);
	            _H0.RegisterAsVoltageSink(this);
	            // Each wiper starts as a source at 0.5 until a write sets it.
	            _W0.RegisterAsVoltageSource(this, 0.5);
	        }

	        if (isPOT1Wired) {
	            _L1.RegisterAsVoltageSink(this);
	            _H1.RegisterAsVoltageSink(this);
	            _W1.RegisterAsVoltageSource(this, 0.5);
	        }

	        _AD0.RegisterAsVoltageSink(this);
	        _AD1.RegisterAsVoltageSink(this);
	        _AD2.RegisterAsVoltageSink(this);

	        _SDA.RegisterAsVoltageSink(this);
	        _SCL.RegisterAsVoltageSink(this);
	        isWired = true;
	    } else {
	        isWired = false;
	    }
	}

	/// <summary>
	/// Write-only setter that scales the setting over 256 steps between L and H, using their
	/// voltages at the time of the write. For example, H = 5 V and L = 0 V give 2.5 V for 128 and
	/// about 4.98 V for 255. Later changes on H or L do not move the wiper until the next write.
	/// </summary>
	private int POT0 {
		set {
			if (isPOT0Wired) {
				double vH = _H0.Voltage;
				double vL = _L0.Voltage;
				_W0.Voltage = vL + (vH - vL) * (value / 256d);
			}
		}
	}
	
	/// <summary>
	/// Same scaling as POT0, applied to the second pot; ignored when that pot is not wired.
	/// </summary>
	private int POT1 {
		set {
			if (isPOT1Wired) {
				double vH = _H1.Voltage;
				double vL = _L1.Voltage;
				_W1.Voltage = vL + (vH - vL) * (value / 256d);
			}
		}
	}

	public override void sweepPins(double elapsedTime)
	{
		if (isWired) {
			if (_SDA.dataAvailable()) {
				// Base address 40 plus A0 = 1, A1 = 2 and A2 = 4; for example, AD0 and AD2 high
				// give 45.
				int digitalPotAddress = DS1803_ADDRESS;
				if (_AD0.isHigh()) {
					digitalPotAddress += 1;
				}
				if (_AD1.isHigh()) {
					digitalPotAddress += 2;
				}
				if (_AD2.isHigh()) {
					digitalPotAddress += 4;
				}

				if (_SDA.getAddress() == digitalPotAddress) {
					string protocol = _SDA.getProtocol();

					if (string.Equals(protocol, "I2C_MASTER_WRITE")) {
						byte[] data = _SDA.getData();
						if (data != null) {
							// Only exactly two bytes are accepted, a command byte followed by the
							// wiper setting; writes of any other length are ignored.
							if (data.Length == 2) {
								int pwm = data[0];
								int setting = data[1];
								// The command byte picks wiper 0 (169), wiper 1 (170) or both
								// (175); any other command changes nothing.
								switch (pwm) {
									case WIPER_0:
										this.POT0 = setting;
										break;
									case WIPER_1:
										this.POT1 = setting;
										break;
									case WIPER_01:
										this.POT0 = setting;
										this.POT1 = setting;
										break;
								}
							}
						}
					} else if (string.Equals(protocol, "I2C_MASTER_READ")) {
						byte[] data = _SDA.getData();
					}
				}
			}
		}
	}

	public override double step(double timeStep, IopenBELNONORStepInfo info)
	{
		return info.notifyNeverChanges();
	}

	public override int PinCount {
		get {
			return 14;
		}
	}

}

}
