/*
 * Defines small digital parts for the simulator: fixed-size AND gates built on the Logic base
 * class, and two-pin buffer and inverter parts plus D and JK flip-flops built on
 * OpenBELNONORComponent. Each two-pin part and flip-flop stores its pins in wirePins, registering
 * inputs as voltage sinks and outputs as voltage sources, and sweepPins then computes the outputs
 * from those stored pins on each sweep. initSVGRenderer picks the drawing, either a named group
 * from Logic.svg or a chip outline built with PassiveChip.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;
namespace com.solvaria.sim.components.Logic {
	[ComVisible(true)]
	public class AND2 : Logic {
		/// <summary>
		/// Passes 2 and 1 to the Logic constructor; AND4 and AND8 differ only in the first value.
		/// </summary>
		public AND2() : base(2,1) {}		
	}
    [ComVisible(true)]
    public class AND4 : Logic
    {
        public AND4() : base(4, 1) { }
    }
    [ComVisible(true)]
	public class AND8: Logic {
		public AND8() : base(8,1) {}
	}
	[ComVisible(true)]
	public class Buffer: OpenBELNONORComponent {
		/// <summary>
		/// Pin 1 and pin 2 of the port interface, set by wirePins and read by sweepPins.
		/// </summary>
		protected IOpenBELNONORVoltage myInputPin, myOutputPin;
		protected IopenBELNONORXmlNode myPinout;
		
		public Buffer() {}

		public override void initSVGRenderer() {
			IopenVBBSVG s = this.SVG;
			
			myPinout = s.createGroup("Logic.svg", "LOGIC_BUFFER");
			s.SetActiveGraphic(myPinout);
		}

		public override void sweepPins(double elapsedTime)
		{
			// Copies the input's boolean level to the output on every sweep, with no state kept
			// between sweeps.
			myOutputPin.BooleanVoltage = myInputPin.BooleanVoltage;
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			myInputPin = portInterface.getPin(1);
			myOutputPin = portInterface.getPin(2); 
			// Registration happens only when both pins were found; if either is missing, neither
			// is registered.
			if( myInputPin!=null & myOutputPin!=null) { //if both pins are connected
				myInputPin.RegisterAsVoltageSink(this); //inputPin is an input for this gate
				myOutputPin.RegisterAsVoltageSource(this,0.00); //outputPin is an output for this gate
			}
		}
		override public int PinCount {
			get { return 2;}
		}
	}
	//--class Buffer

	[ComVisible(true)]
	public class DFlipFlop: OpenBELNONORComponent {
		/// <summary>
		/// D and CLK are required; Q and /Q may be left unconnected, so they are null-checked
		/// wherever they are used.
		/// </summary>
		protected IOpenBELNONORVoltage myDPin, myCLKPin, myQPin, myNQPin;
		protected IopenBELNONORXmlNode myPinout;
		private IopenVBBSVGFrame frame;
		private bool wired = false;
		
		public override void initSVGRenderer() {
			PassiveChip chip = new PassiveChip();
			chip.beginSVG("DFLIPFLOP", 2, 5, 6, 6, 3, 4);
			// The last argument of each addPin matches the index wirePins reads: D 1, CLK 2, Q 3,
			// /Q 4.
			chip.addPin("D", 2, 1, 1);
			chip.addPin("CLK",2,2, 2);
			chip.addPin("Q",  1, 1, 3);
			chip.addPin("/Q", 1, 2, 4);
			chip.SubmitSVG(SVG);
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			myDPin = portInterface.getPin(1);
			myCLKPin = portInterface.getPin(2);
            myQPin = portInterface.getPin(3);
            myNQPin = portInterface.getPin(4);
			// wired is true only when both inputs are connected, and only then are any pins
			// registered.
			wired = (myDPin!=null&&myCLKPin!=null);
			if(wired) {
				myCLKPin.RegisterAsVoltageSink(this);
				myDPin.RegisterAsVoltageSink(this);
				// Q registers with 0.0 and /Q with 1.0, so the two outputs start out
				// complementary.
				if (myQPin != null)
				    myQPin.RegisterAsVoltageSource(this, 0.0);
				if (myNQPin != null)
				    myNQPin.RegisterAsVoltageSource(this, 1.0);
			}
		}

		public override void propertyChanged() { }

		public override void sweepPins(double elapsedTime)
		{
		    bool q;
			// D is sampled only on a rising clock edge; at every other sweep Q and /Q keep their
			// last values.
			if (myCLKPin.RisingEdge)
			{
				q = myDPin.isHigh();
				if (myQPin != null)
				    myQPin.BooleanVoltage = q;
				if (myNQPin != null)
				    myNQPin.BooleanVoltage = !q;
			}
		}

		public override void initialise() { }
		override public int PinCount {
			get { return 4;}
		}

	}

	[ComVisible(true)]
	public class Inverter: OpenBELNONORComponent {
		protected IOpenBELNONORVoltage myInputPin, myOutputPin;
		protected IopenBELNONORXmlNode myPinout;
		
		public Inverter() {}

		public override void initSVGRenderer() {
			IopenVBBSVG s = this.SVG;
			
			myPinout = s.createGroup("Logic.svg", "INVERT");
			s.SetActiveGraphic(myPinout);
		}

		public override void sweepPins(double elapsedTime)
		{
			// Drives the opposite of the input, so a high input gives a low output.
			myOutputPin.BooleanVoltage = !myInputPin.BooleanVoltage;
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			myInputPin = portInterface.getPin(1);
			myOutputPin = portInterface.getPin(2); 
			if( myInputPin!=null & myOutputPin!=null) { //if both pins are connected
				myInputPin.RegisterAsVoltageSink(this); //inputPin is an input for this gate
				myOutputPin.RegisterAsVoltageSource(this,0.00); //outputPin is an output for this gate
			}
		}
		override public int PinCount {
			get { return 2;}
		}
	}
	//--class Inverter

	[ComVisible(true)]
	public class IOBuffer: OpenBELNONORComponent {
		protected IOpenBELNONORVoltage myInputPin, myOutputPin;
		protected IopenBELNONORXmlNode myPinout;
		
		public IOBuffer() {}

		public override void initSVGRenderer() {
			IopenVBBSVG s = this.SVG;
			
			myPinout = s.createGroup("Logic.svg", "IO_BUFFER");
			s.SetActiveGraphic(myPinout);
		}

		public override void sweepPins(double elapsedTime)
		{
			myOutputPin.BooleanVoltage = myInputPin.BooleanVoltage;
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			myInputPin = portInterface.getPin(1);
			myOutputPin = portInterface.getPin(2); 
			if( myInputPin!=null & myOutputPin!=null) { //if both pins are connected
				myInputPin.RegisterAsVoltageSink(this); //inputPin is an input for this gate
				myOutputPin.RegisterAsVoltageSource(this,0.00); //outputPin is an output for this gate
			}
		}
		override public int PinCount {
			get { return 2;}
		}
	}

	[ComVisible(true)]
	public class JKFlipFlop: OpenBELNONORComponent {
		protected IOpenBELNONORVoltage myJPin, myCLKPin, myKPin, myQPin, myNQPin;
		protected IopenBELNONORXmlNode myPinout;
		private IopenVBBSVGFrame frame;
		/// <summary>
		/// state holds Q between clock edges; it starts false, matching Q being registered with
		/// 0.0.
		/// </summary>
		private bool wired = false, state;
		
		public override void initSVGRenderer() {
			PassiveChip chip = new PassiveChip();
			chip.beginSVG("JKFLIPFLOP", 2, 5, 6, 6, 4, 4);
			chip.addPin("J", 2, 1, 1);
			chip.addPin("CLK",2,2, 2);
			chip.addPin("K", 2, 3, 3);
			chip.addPin("Q",  1, 1, 4);
			chip.addPin("/Q", 1, 2, 5);
			chip.SubmitSVG(SVG);
		}

		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors) {
			myJPin = portInterface.getPin(1);
			myCLKPin = portInterface.getPin(2);
			myKPin = portInterface.getPin(3);
			myQPin = portInterface.getPin(4);
			myNQPin = portInterface.getPin(5);
			// J, CLK and K must all be connected before anything is registered.
			wired = (myJPin!=null&&myCLKPin!=null&&myKPin!=null);
			if(wired) {
				myCLKPin.RegisterAsVoltageSink(this);
				myJPin.RegisterAsVoltageSink(this);
				myKPin.RegisterAsVoltageSink(this);
				if (myQPin != null)
					myQPin.RegisterAsVoltageSource(this, 0.0);
				if (myNQPin != null)
					myNQPin.RegisterAsVoltageSource(this, 1.0);
			}
		}

		public override void propertyChanged() { }

		public override void sweepPins(double elapsedTime)
		{
			// On a rising edge, J and K both high toggles state, J high alone sets it, K high
			// alone clears it, and both low leave it unchanged; for example, state false with J=1
			// and K=1 becomes true.
			if (myCLKPin.RisingEdge){
				if (myJPin.isHigh()) {
					if (myKPin.isHigh())
						state = !state;
					else
						state = true;
				} else {
					if (myKPin.isHigh())
						state = false;
				}
				// Outputs are rewritten only on an edge, always as complements of state.
				if (myQPin != null)
					myQPin.BooleanVoltage = state;
				if (myNQPin != null)
					myNQPin.BooleanVoltage = !state;
			}
		}

		public override void initialise() { }
		override public int PinCount {
			get { return 5;}
		}
		
	}
}
//--namespace com.solvaria.sim.components.Logic
