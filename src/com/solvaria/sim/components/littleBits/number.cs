/*
 * Displays the voltage on input pin 1 as a two-digit number on a pair of Seg7 displays, and copies
 * that voltage unchanged to output pin 2. sweepPins stores the voltage and marks the display
 * dirty. draw then converts it to digits according to the Mode property, which a mouse click
 * toggles between Value and Volts while moving the slider graphic. initialise must run before
 * initSVGRenderer, because rendering reads the Mode and LinkedTo properties that initialise
 * creates.
 */
namespace com.solvaria.sim.components.littleBits
{
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.svg.events;
using com.solvaria.sim.components.userio;
using com.solvaria.sim.components.display.led;

[ComVisible(true)]

public class Number : OpenBELNONORComponent
{

	private int digitSeperation = 100;
	private bool initialised = false;
	private bool dirty = false;

	private IopenBELNONORProperty ptyLinkedTo;
	private IopenBELNONORProperty ptyMode;
	private IopenBELNONORXmlNode myPinout;
	private Seg7[] digits;
	private IOpenBELNONORVoltage vin;
	private IOpenBELNONORVoltage vout;
	private double v = 0.0;
	private IopenVBBSVGFrame slider;
	private string matchedColor;

	public Number()
	{
	}

	public override void initSVGRenderer()
	{

		string lbLayout = PlatformToolkit.GetStringResource("LB-NUMBER.XML");
		IopenVBBSVG _with1 = SVG;
		myPinout = SVG.createGroup(lbLayout);
		myPinout.AppendChild(_with1.createRectangle(90f, -20f, 125f, 70f, "black", "black"));

		// The colour is remembered so propertyChanged can tell when LinkedTo has changed and the
		// graphic must be rebuilt.
		matchedColor = ptyLinkedTo.Value;
		myPinout.AppendChild(_with1.createRectangle(4, -41, 20, 20, matchedColor, matchedColor));
		_with1.SetActiveGraphic(myPinout);

		slider = _with1.createFrame();
		slider.append(_with1.createRectangle(0, 0, 20, 20, "black", "black"));

		digits = new Seg7[2];
		for (int i = 0; i <= 1; i++) {
			// Digits sit 62 units apart, at x 90 and 152; index 0 is the tens digit and index 1
			// the ones digit.
			digits[i] = new Seg7((int)(62d * i + 90d), 50, i, 0.6d, "red");
			digits[i].initSVGRenderer(_with1);
		}

		initialised = true;

		setSlider();
	}

	public override double step(double elapsed, IopenBELNONORStepInfo info)
	{
		info.notifyNeverChanges();
		return 0.0;
	}

	public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
	{
		vin = portInterface.getPin(1);
		if (vin != null) {
			vin.RegisterAsVoltageSink(this);
		}

		vout = portInterface.getPin(2);
		if (vout != null) {
			vout.RegisterAsVoltageSource(this, 0.0);
		}
	}

	public override void sweepPins(double elapsedTime)
	{
		if (vin != null) {
			if (vout != null) {
				vout.Voltage = vin.Voltage;
			}
		    // dirty is set on every sweep while vin is wired, so draw refreshes whenever it is
		    // called, not only when the voltage changes.
		    dirty = true;
		    v = vin.Voltage;
		}


	}

	public override int PinCount {
		get {
			return 2;
		}

	}

	public override void initialise()
	{
		initialised = true;

		ptyMode = Properties.createProperty("Mode");
		ptyMode.Description = "Mode of operation";
		ptyMode.Value = "Value";
		ptyMode.Options.AddItem("Volts");
		ptyMode.Options.AddItem("Value");
		Properties.add(ptyMode);

		ptyLinkedTo = Properties.createProperty("LinkedTo");
		ptyLinkedTo.Description = "Color To Match";
		ptyLinkedTo.Value = "lime";
		ptyLinkedTo.Options.AddItem("brown");
		ptyLinkedTo.Options.AddItem("gold");
		ptyLinkedTo.Options.AddItem("red");
		ptyLinkedTo.Options.AddItem("green");
		ptyLinkedTo.Options.AddItem("orange");
		ptyLinkedTo.Options.AddItem("blue");
		ptyLinkedTo.Options.AddItem("pink");
		ptyLinkedTo.Options.AddItem("grey");
		ptyLinkedTo.Options.AddItem("purple");
		ptyLinkedTo.Options.AddItem("magenta");
		ptyLinkedTo.Options.AddItem("lime");
		Properties.add(ptyLinkedTo);
	}

	private void setSlider()
	{
		if (slider != null) {

			if (string.Equals(ptyMode.Value, "Value")) {
				slider.translate(60f, -5f);
			} else {
				slider.translate(60f, 10f);
			}
		}
	}

	public override void propertyChanged()
	{
		if (initialised) {
			setSlider();
			// Only a colour change rebuilds the whole graphic, including new Seg7 digits; a mode
			// change just moves the slider.
			if (matchedColor != ptyLinkedTo.Value) {
				initSVGRenderer();
			}
		}
	}

	public override void mouseClicked(MouseEvent e)
	{
		if (string.Equals(ptyMode.Value, "Value")) {
			ptyMode.Value = "Volts";
		} else {
			ptyMode.Value = "Value";
		}
		setSlider();
		dirty = true;
	}

	public override bool draw()
	{

		if (dirty) {
			dirty = false;
			int val = 0;
			if (string.Equals(ptyMode.Value, "Value")) {
				// Value mode multiplies by 99, so 0.5 V shows 49. Volts mode multiplies by 50, so
				// 0.5 V shows 25 and 1.98 V shows 99.
				val = (int)(99d * v);
			} else {
				val = (int)(50d * v);
			}
		    // Clamping keeps the number to two digits, so each index into the decoder table is
		    // 0–9; negative voltages show 00 and large ones show 99.
		    val = Math.Min(val, 99);
		    val = Math.Max(val, 0);

            // Fills the ones digit first, then the tens; for 49, digits[1] gets 9 and digits[0]
            // gets 4.
            for (int i = 1; i >= 0; i--) {
                digits[i].Segments = MAX7219.DECODER[val % 10];
                val /= 10;
            }
		    // Returns true only when the digits were updated on this call.
		    return true;
		}
		return false;

	}

}

}
