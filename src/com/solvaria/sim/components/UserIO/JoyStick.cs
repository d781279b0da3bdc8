/*
 * Simulates a thumb joystick with analogue X and Y outputs and a push button. wirePins makes the
 * component a source on pins 1 and 2 at 0.5, only when both are wired, and on pin 3 at 1. Mouse
 * movement clamps the pointer to a 60-unit square, moves the knob image there, and sets X and Y
 * from 0 to 1. Pressing pulls the button low and releasing sets it high. draw reports one redraw
 * per change.
 */
namespace com.solvaria.sim.components.UserIO
{
	using com.solvaria.interfaces;
	using com.solvaria.svg.events;
	using System;
	using System.Runtime.InteropServices;

	[ComVisibleAttribute(true)]
	public class JoyStick : OpenBELNONORComponent
	{
		protected IOpenBELNONORVoltage myInputPin;
		protected IopenBELNONORXmlNode myPinout;
		private IopenBELNONORXmlNode background;
		private IopenVBBSVGFrame knob;
		private bool myChanged;
		private IOpenBELNONORVoltage myXPin;
		private IOpenBELNONORVoltage myYPin;
		private IOpenBELNONORVoltage myButton;
		private bool changed;
		private bool dirty;
		private int x;
		private int y;
		public override void initSVGRenderer()
		{
			IopenVBBSVG svg = SVG;
			background = svg.createGroup();
			background.AppendChild(svg.createImage(PlatformToolkit.GetImage64Resource("JoyStickBase.png"), 0, 0, 140, 140));
			background.AppendChild(svg.createPinCircle(56, 154, 3, 1));
			background.AppendChild(svg.createPinCircle(70, 154, 3, 3));
			background.AppendChild(svg.createPinCircle(84, 154, 3, 2));
			background.AppendChild(svg.createText(51, 150, "Arial", 10, "black", "X"));
			background.AppendChild(svg.createText(65, 150, "Arial", 10, "black", "B"));
			background.AppendChild(svg.createText(79, 150, "Arial", 10, "black", "Y"));
			svg.SetActiveGraphic(background);
			knob = svg.createFrame();
			knob.append(svg.createImage(PlatformToolkit.GetImage64Resource("JoyStickKnob.png"), -40, -40, 81, 81));
			// The knob is centred on the 140-by-140 base at (70, 70), which is the midpoint of the
			// 40 to 100 travel.
			knob.translate(70, 70);
		}
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			myChanged = true;
			if (portInterface.isAWiredPin(1) && portInterface.isAWiredPin(2))
			{
				myXPin = portInterface.getPin(1);
				myYPin = portInterface.getPin(2);
				if (myXPin != null)
				{
					myXPin.RegisterAsVoltageSource(this, 0.5);
				}
				if (myYPin != null)
				{
					myYPin.RegisterAsVoltageSource(this, 0.5);
				}
			}
			if (portInterface.isAWiredPin(3))
			{
				myButton = portInterface.getPin(3);
				myButton.RegisterAsVoltageSource(this, 1);
			}
		}
		public override bool draw()
		{
			if (dirty)
			{
				dirty = false;
				return true;
			}
			else
			{
				return false;
			}
		}
		public override double step(double elapsed, IopenBELNONORStepInfo info)
		{
			// wirePins sets myChanged, so the first step after wiring calls sweepPins once. step
			// always asks to be called again after 0.1.
			if (myChanged)
			{
				myChanged = false;
				sweepPins(elapsed);
			}
			return 0.1;
		}
		public override int PinCount
		{
			get
			{
				return 3;
			}
		}
		/// <summary>
		/// Returns true only when the button pin is wired. Otherwise the press is reported as not
		/// handled.
		/// </summary>
		public override bool mousePressed(MouseEvent e)
		{
			if (myButton != null)
			{
				myButton.setLow();
				changed = true;
				dirty = true;
				return true;
			}
			else
			{
				return false;
			}
		}
		public override void mouseReleased(MouseEvent e)
		{
			if (myButton != null)
			{
				myButton.setHigh();
				changed = true;
				dirty = true;
			}
		}
		public override void mouseDragged(MouseEvent e)
		{
			mouseMoved(e);
		}
		public override void mouseMoved(MouseEvent e)
		{
			// The pointer is clamped to 40 to 100. For example, e.X = 130 gives 100, and the X
			// voltage becomes (100 - 40) / 60 = 1; e.X = 70 gives 0.5.
			int x = Math.Min(Math.Max(e.X, 40), 100);
			int y = Math.Min(Math.Max(e.Y, 40), 100);
			knob.translate(x, y);
			changed = true;
			dirty = true;
			if (myXPin != null)
			{
				myXPin.Voltage = (x - 40.0) / 60.0;
			}
			if (myYPin != null)
			{
				myYPin.Voltage = (y - 40.0) / 60.0;
			}
		}
	}
}
