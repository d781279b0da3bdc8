/*
 * Simulates a changeover relay with four pins. Pin 1 is common and is joined to pin 2 while input
 * pin 4 is high, and to pin 3 while it is low. wirePins registers as a sink on the input only when
 * common, the input and at least one contact are present. sweepPins moves the join and turns a red
 * needle by 15 degrees, and draw reports one redraw per switch.
 */
namespace com.solvaria.sim.components.Switches
{
	using com.solvaria.interfaces;
	using System.Runtime.InteropServices;

	[ComVisibleAttribute(true)]
	public class Relay : OpenBELNONORComponent
	{
		protected IOpenBELNONORVoltage myInputPin;
		protected IOpenBELNONORVoltage myPin1;
		protected IOpenBELNONORVoltage myCommon;
		protected IOpenBELNONORVoltage myPin2;
		protected IopenBELNONORXmlNode myPinout;
		private bool myWired;
		/// <summary>
		/// The contact currently joined to common, or null before the first sweep. sweepPins
		/// returns early when this already matches the input state, so the needle does not rotate
		/// again.
		/// </summary>
		private IOpenBELNONORVoltage made;
		private IopenVBBSVGFrame needle;
		private bool dirty;
		public override void initSVGRenderer()
		{
			IopenVBBSVG svg = SVG;
			myPinout = svg.createGroup("Schematics.svg", "RELAY-BASE");
			svg.SetActiveGraphic(myPinout);
			needle = svg.createFrame();
			needle.append(svg.createLine(-30, 0, 0, 0, 1, "red"));
			needle.translate(40, 14);
			needle.Visible = true;
		}
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			myCommon = portInterface.getPin(1);
			myPin1 = portInterface.getPin(2);
			myPin2 = portInterface.getPin(3);
			myInputPin = portInterface.getPin(4);
			if (myCommon != null)
			{
				if (myPin1 != null || myPin2 != null)
				{
					if (myInputPin != null)
					{
						myInputPin.RegisterAsVoltageSink(this);
					}
				}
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
		public override void sweepPins(double elapsedTime)
		{
			if (myInputPin.isHigh())
			{
				if (made == myPin1)
				{
					return;
				}
				if (made == myPin2)
				{
					myCommon.breakJoin(myPin2, this);
				}
				myCommon.makeJoin(myPin1, this);
				made = myPin1;
				needle.rotate(15);
				dirty = true;
			}
			else
			{
				if (made == myPin2)
				{
					return;
				}
				if (made == myPin1)
				{
					myCommon.breakJoin(myPin1, this);
				}
				myCommon.makeJoin(myPin2, this);
				made = myPin2;
				needle.rotate(-15);
				dirty = true;
			}
		}
		public override int PinCount
		{
			get
			{
				return 4;
			}
		}
	}
}
