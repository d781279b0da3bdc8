namespace com.solvaria.sim.components.Motors
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Servo : OpenBELNONORComponent
	{
		// Pins
		protected com.solvaria.interfaces.IOpenBELNONORVoltage myInputPin;
		protected com.solvaria.interfaces.IOpenBELNONORVoltage myPowerPin;
		protected com.solvaria.interfaces.IOpenBELNONORVoltage myGroundPin;
		protected com.solvaria.interfaces.IopenBELNONORXmlNode myPinout;
		protected com.solvaria.interfaces.IopenVBBSVGFrame myFitting;

		//Properties
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyMinTime;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyMaxTime;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyMinAngle;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyMaxAngle;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptySpeed;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyMode;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyFittingColor;

		private bool recordingTime = false;
		private double pulseLen;

		private int target;
		private int currentPos;
		private double currentAngle;
		private double stepTime;
		private bool updatePosition;


		// User Controllable Properties
		private double minPulse;
		private double maxPulse;
		private double minAngle;
		private double maxAngle;
		private double speed;

		private bool isWired;
		private string color;
		private bool isServoMode = false;

		/// <summary>
		/// Set up our initial appearance (draws the motor shaft )
		/// </summary>
		public override void initSVGRenderer()
		{
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			string pinout = PlatformToolkit.GetStringResource("Servo.XML");

			myPinout = drw.createGroup(pinout);
			drw.SetActiveGraphic(myPinout);

			myFitting = drw.createFrame();

			string fitting = PlatformToolkit.GetStringResource("ServoFitting.XML");
			color = ptyFittingColor.Value;

			fitting = fitting.Replace("@COLOR", ptyFittingColor.Value);
			myFitting.append(drw.createGroup(fitting));

			myFitting.Visible = true;
		}

		public override void propertyChanged()
		{
			// A colour change rebuilds the whole drawing. The check for null guards calls made
			// before initialise has created the property.
			if (ptyFittingColor != null)
				if (ptyFittingColor.Value != color)
				{
					initSVGRenderer();
				}
		}

		/// <summary>
		/// Configure our properties - these will appear in the property tool box
		/// </summary>
		public override void initialise()
		{
			com.solvaria.interfaces.IopenNorroTo myProperties = this.Properties;

			this.ptyMinTime = myProperties.createProperty("MinTime(us)");
			this.ptyMinTime.Description = "Minimum Pulse width microseconds";
			this.ptyMinTime.Value = "500";
			myProperties.add(this.ptyMinTime);

			this.ptyMaxTime = myProperties.createProperty("MaxTimeus)");
			this.ptyMaxTime.Description = "Maximum Pulse width microseconds";
			this.ptyMaxTime.Value = "2500";
			myProperties.add(this.ptyMaxTime);

			this.ptyMinAngle = myProperties.createProperty("MinAngle(deg)");
			this.ptyMinAngle.Description = "Minimum angle of rotation in degrees";
			this.ptyMinAngle.Value = "0";
			myProperties.add(this.ptyMinAngle);

			this.ptyMaxAngle = myProperties.createProperty("MaxAngle(deg)");
			this.ptyMaxAngle.Description = "Maximum angle rotation in degrees";
			this.ptyMaxAngle.Value = "180";
			myProperties.add(this.ptyMaxAngle);


			this.ptySpeed = myProperties.createProperty("Speed");
			this.ptySpeed.Description = "Speed of rotation in degrees per second";
			this.ptySpeed.Value = "720";
			myProperties.add(this.ptySpeed);


			this.ptyFittingColor = myProperties.createProperty("Color");
			this.ptyFittingColor.Description = "Color of the fitting";
			this.ptyFittingColor.Value = "darkvbb";
			myProperties.add(this.ptyFittingColor);
			ptyFittingColor.Options.AddItem("darkvbb");
			ptyFittingColor.Options.AddItem("yellow");
			ptyFittingColor.Options.AddItem("red");
			ptyFittingColor.Options.AddItem("green");
			ptyFittingColor.Options.AddItem("blue");
			ptyFittingColor.Options.AddItem("orange");


			this.ptyMode = myProperties.createProperty("ServoMode");
			this.ptyMode.Description = "servo varies angles, continuous varies speed";
			this.ptyMode.Value = "servo";
			this.ptyMode.Options.AddItem("servo");
			this.ptyMode.Options.AddItem("continuous");
			myProperties.add(this.ptyMode);

		}

		/// <summary>
		/// Wire our pins to interfaces.
		///  Register ourselves as a voltage sink from our input pins
		/// </summary>
		public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			// Our standard say Fitting pins are 1,2,3,4. Given our wiring the inputpins will be 1,2,3
			if ((portInterface.isAWiredPin(1)) & (portInterface.isAWiredPin(2)) & (portInterface.isAWiredPin(3)))
			{
				myInputPin = portInterface.getPin(1);
				myPowerPin = portInterface.getPin(2);
				myGroundPin = portInterface.getPin(3);

				// The mode is read only at wiring time, so changing ServoMode takes effect the
				// next time pins are wired.
				isServoMode = (ptyMode.Value == "servo");

				if ((myInputPin != null))
				{
					myInputPin.RegisterAsVoltageSink(this);
				}

				if ((myPowerPin != null))
				{
					myPowerPin.RegisterAsVoltageSink(this);
				}

				if ((myGroundPin != null))
				{
					myGroundPin.RegisterAsVoltageSink(this);
				}
				isWired = true;

				minPulse = System.Convert.ToDouble(ptyMinTime.Value) / (double) 1000000;
				maxPulse = System.Convert.ToDouble(ptyMaxTime.Value) / (double) 1000000;
				minAngle = System.Convert.ToDouble(ptyMinAngle.Value);
				maxAngle = System.Convert.ToDouble(ptyMaxAngle.Value);
				speed = System.Convert.ToDouble(ptySpeed.Value);
			}
		}

		/// <summary>
		/// Called approximately every 100ms to refresh the display
		/// </summary>
		public override bool draw()
		{
			// Reports a redraw only once per position change: the flag is read and then cleared.
			bool drawn = updatePosition;
			updatePosition = false;
			return drawn;
		}

		/// <summary>
		/// This method is a time based entry point for the component
		/// </summary>
		/// <param name="elapsed">The amount of simulation time that has elapsed
		/// (in seconds)</param>
		/// <param name="info">Step information supplied by the simulator</param>
		public override double step(double elapsed, com.solvaria.interfaces.IopenBELNONORStepInfo info)
		{
			// stepTime counts down to the next 0.1 s animation tick, and step returns it as the
			// time until the next call is wanted. It can go negative when elapsed overshoots, but
			// it is reset to 0.1 once it reaches zero.
			stepTime -= elapsed;
			if (!isServoMode)
			{
				// In continuous mode the pulse-derived target sets a speed rather than a position.
				// With the defaults 0..180 the mid angle is 90, so a target of 180 gives error 0.5
				// and, at speed 720, 360 degrees per second; a target of 90 stops the shaft. A
				// zero angle range divides by zero here.
				double rangeAngle = maxAngle - minAngle;
				double midAngle = minAngle + rangeAngle / 2.0;
				double error = (this.target - midAngle) / rangeAngle;
				currentAngle = currentAngle + error * speed * elapsed;
			}
			if (stepTime <= 0)
			{
				if (isServoMode)
				{
					int distToTravel = System.Math.Abs(target - currentPos);
					if (distToTravel != 0)
					{
						// Each 0.1 s tick moves at most speed*0.1 degrees (72 at the default 720)
						// and never past the target. The cast truncates, so a speed under 10 gives
						// a step of 0 and the shaft never moves.
						int stepSize = (int) System.Math.Min(speed * 0.1, distToTravel);
						if (target > currentPos)
						{
							currentPos = currentPos + stepSize;
						}
						else
						{
							currentPos = currentPos - stepSize;
						}
						updatePosition = true;
						myFitting.rotate(currentPos);
					}
				}
				else
				{
					updatePosition = true;
					myFitting.rotate((int) currentAngle);
				}

				// The 0.1 s tick runs even when the shaft does not move, which holds the rotation
				// rate tied to simulation time rather than to how often step is called.
				stepTime = 0.1;
			}
			return stepTime;
		}

		/// <summary>
		/// Samples all of the pins that registered as a voltage sink
		/// It is importent that all pins are sampled in the same
		/// simulation increment
		/// </summary>
		/// <param name="elapsedTime">The total amount of simulation time
		/// that has elapsed (in seconds)</param>
		public override void sweepPins(double elapsedTime)
		{
			if (isWired)
			{
				if (this.recordingTime)
				{
					// A pulse is measured from the last rising edge to this falling edge. It is
					// only turned into a target while ground is low and power is above zero, so an
					// unpowered servo keeps its last target.
					if (myInputPin.FallingEdge)
					{
						if ((myGroundPin.isLow()) & (myPowerPin.Voltage > 0))
						{
							// pulseLen held the rising-edge time and now becomes the width in
							// seconds. Example with the defaults (0.0005..0.0025 s, 0..180 deg): a
							// 0.0015 s pulse maps to 90 degrees, and anything outside the window
							// clamps to the end angle.
							pulseLen = elapsedTime - pulseLen;
							if (pulseLen < minPulse)
							{
								target = (int) minAngle;
							}
							else if (pulseLen > maxPulse)
							{
								target = (int) maxAngle;
							}
							else
							{
								target = (int) (minAngle + ((maxAngle - minAngle) * (pulseLen - minPulse) / (maxPulse - minPulse)));
							}
						}
					}
				}

				// The rising edge is checked after the falling edge, so a new measurement only
				// starts once the previous pulse has been handled. Until the first rising edge,
				// recordingTime stays false and falling edges are ignored.
				if (myInputPin.RisingEdge)
				{
					pulseLen = elapsedTime;
					recordingTime = true;
				}
			}
		}

		/// <summary>
		/// Override the Pincount property form OpenBELNONORInterface. Tells the simulator
		/// how many connection port pins are on this component.
		/// </summary>
		public override int PinCount
		{
			get
			{
				return 3;
			}
		}
	}


	[System.Runtime.InteropServices.ComVisible(true)]
	public class Stepper : OpenBELNONORComponent
	{
		// The microstep values for the two sets of coils
		private int[] phase = new int[]{0x5, 0x9, 0xa, 0x6};
		/// <summary>
		/// Arrays are indexed from 1 to match pin numbers, so element 0 is never used.
		/// </summary>
		protected com.solvaria.interfaces.IOpenBELNONORVoltage[] myCoils = new com.solvaria.interfaces.IOpenBELNONORVoltage[5];
		protected com.solvaria.interfaces.IOpenBELNONORVoltage[] myPosition = new com.solvaria.interfaces.IOpenBELNONORVoltage[9];

		private com.solvaria.interfaces.IopenBELNONORProperty ptyStepSize;
		private com.solvaria.interfaces.IopenBELNONORProperty ptyStartPos;
		private com.solvaria.interfaces.IopenBELNONORProperty ptyStepperType;
		private com.solvaria.interfaces.IopenBELNONORProperty ptyCoil;

		protected com.solvaria.interfaces.IopenBELNONORXmlNode myPinout;
		protected com.solvaria.interfaces.IopenVBBSVGFrame myFitting;

		private com.solvaria.interfaces.IOpenBELNONORVoltage mTap;

		private bool updatePosition;

		// Current microstep state
		private int previousCoilState = 0;
		// We want to count a position between 0 and 255 (8 persicion pins)
		private int position = 0;
		// steps per rotation
		private int stepsPerRotation;
		// Only regenerate the image if our position has changed
		private bool dirty = false;

		private bool biPolar;

		/// <summary>
		/// Set up our initial appearance (draws the motor shaft and coil sets)
		/// </summary>
		public override void initSVGRenderer()
		{
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;
			this.myPinout = drw.createGroup("Motors.svg","Stepper");

			biPolar = !ptyStepperType.Value.Equals("UniPolar");

			if (!biPolar) // display "tap" on unipolar
			{
				myPinout.AppendChild(drw.createPinLine(-70, 0, -42, 0, 13));
				myPinout.AppendChild(drw.createText(-70, 0, "courier new", 8, "black", "center"));
				myPinout.AppendChild(drw.createText(-70, 14f, "courier new", 8, "black", "tap"));
			}

			drw.SetActiveGraphic(myPinout);

			myFitting = drw.createFrame();

			myFitting.append(drw.createGroup("Motors.svg", "StepperShaft"));

			myFitting.Visible = true;
		}

		/// <summary>
		/// Notification that the properties have changed
		/// Called by the base class to tell u that a property has changed.
		/// We need to redraw ayway if the property changes though
		/// </summary>
		public override void propertyChanged()
		{
			// Any property edit also resets position to StartPos, not just changes to the start
			// value itself.
			this.stepsPerRotation = com.solvaria.openBELNONOR.common.BELNONORConverter.ToInt32(ptyStepSize.Value);
			this.position = com.solvaria.openBELNONOR.common.BELNONORConverter.ToInt32(ptyStartPos.Value);

			// myPinout is null before the first render, which skips the redraw check at that
			// point.
			if (myPinout != null)
			{
				bool newBiPolar = !(ptyStepperType.Value.Equals("UniPolar"));
				if (!((newBiPolar == this.biPolar)))
				{
					this.biPolar = newBiPolar;
					initSVGRenderer();
				}
			}
		}

		/// <summary>
		/// Property Initialiser - add properties to properties list and configure any default values etc
		/// </summary>
		public override void initialise()
		{
			ptyStepSize = this.Properties.createProperty("Steps per rotation");
			ptyStepSize.Value = "200";
			this.ptyStepSize.Options.AddItem("48");
			this.ptyStepSize.Options.AddItem("100");
			this.ptyStepSize.Options.AddItem("200");

			this.Properties.add(ptyStepSize);

			ptyStartPos = this.Properties.createProperty("StartPos");
			ptyStartPos.Value = "0";
			this.Properties.add(ptyStartPos);

			ptyStepperType = this.Properties.createProperty("Stepper Type");
			ptyStepperType.Value = "UniPolar";
			this.ptyStepperType.Options.AddItem("BiPolar");
			this.ptyStepperType.Options.AddItem("UniPolar");

			this.Properties.add(ptyStepperType);
		}

		/// <summary>
		/// Wire pins accessor method.
		/// Allows the simulator to pass you an interface to use to access the pins for this component
		/// </summary>
		/// <param name="portInterface">
		/// A special interface into the backplane port with methods to make
		/// accessing the backplane pins easier/simpler
		/// </param>
		/// <param name="errors">
		/// A place for you to complain about wiring errors
		/// </param>
		public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			// biPolar is set in initSVGRenderer and propertyChanged, so the renderer must have run
			// before wiring picks the pin set. Unipolar also needs the tap on pin 13.
			if (this.biPolar)
			{
				if (portInterface.isAllWiredPins(new int[]{1, 2, 3, 4}))
				{
					for (int i = 1; (i <= 4); i++)
					{
						myCoils[i] = portInterface.getPin(i);
						myCoils[i].RegisterAsVoltageSink(this);
					}
					this.position = com.solvaria.openBELNONOR.common.BELNONORConverter.ToInt32(ptyStartPos.Value);
					this.previousCoilState = 0;
				}
			}
			else
			{
				if (portInterface.isAllWiredPins(new int[]{1, 2, 3, 4, 13}))
				{
					mTap = portInterface.getPin(13);
					mTap.RegisterAsVoltageSink(this);
					for (int i = 1; (i <= 4); i++)
					{
						myCoils[i] = portInterface.getPin(i);
						myCoils[i].RegisterAsVoltageSink(this);
					}
					this.position = com.solvaria.openBELNONOR.common.BELNONORConverter.ToInt32(ptyStartPos.Value);
					this.previousCoilState = 0;
				}
			}

			// Set up our positional outputs. feel free to use them, they are set ups as digital outpus and are HI or LO
			for (int i = 1; (i <= 8); i++)
			{
				if (portInterface.isAWiredPin(4 + i))
				{
					myPosition[i] = portInterface.getPin(4 + i);
					myPosition[i].RegisterAsVoltageSource(this, 0);
				}
			}
			// Writes the outputs immediately so the pins show the start position before any step
			// occurs.
			writeOutputPosition();

		}

		/// <summary>
		/// Called approximately every 100ms to refresh the display (so we can animate if we want)
		/// </summary>
		public override bool draw()
		{
			if (this.dirty)
			{
				// Rotate the motor fitting, note we give our angle in Degrees!
				myFitting.rotate((360 * position / this.stepsPerRotation));
				this.dirty = false;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Write the output position value to the output pins
		/// </summary>
		private void writeOutputPosition()
		{
			// Writes bits 7..0 of position MSB first onto pins 5..12, skipping unwired pins. For
			// example, position 5 sets only the last two of the eight output pins.
			int positionCopy = position;
			for (int i = 1; (i <= 8); i++)
			{
				com.solvaria.interfaces.IOpenBELNONORVoltage pin = myPosition[i];
				if ((pin != null))
				{
					pin.BooleanVoltage = (positionCopy & 0x80) == 0x80;
				}
				positionCopy = positionCopy << 1; // Shift left to read MSB
			}
		}


		/// <summary>
		/// Samples all of the pins that registered as a voltage sink
		/// It is importent that all pins are sampled in the same
		/// simulation increment
		/// </summary>
		/// <param name="elapsedTime">The total amount of simulation time
		/// that has elapsed (in seconds)</param>
		public override void sweepPins(double elapsedTime)
		{
			int newCoilState = 0;
			// Pin 4 is read first and shifted up, so coil i ends up at bit i-1. A reading of -100
			// is treated as not driven and adds no bit.
			for (int i = 4; (i >= 1); i += -1)
			{
				newCoilState = newCoilState << 1; // roll over the next input bit & clear the LSB
				if (this.biPolar)
				{
					double iCoil = myCoils[i].Voltage;
					if (iCoil != -100)
					{
						if (iCoil > 0)
						{
							newCoilState += 1;
						}
					}
				}
				else
				{
					double iCoil = myCoils[i].Voltage;
					if (!(iCoil == -100))
					{
						// A unipolar coil counts as energised when it sits more than 0.5 V below
						// the tap voltage.
						if (mTap.Voltage - iCoil > 0.5)
						{
							newCoilState += 1;
						}
					}
				}
			}

			// We have a new coil state, work over it figure out if we have a move
			int deltaStep = 0;
			// A state outside the ring, such as 0 after wiring, is adopted directly as the
			// reference. A known state is only replaced when a valid step occurs, so an unknown or
			// skipped pattern in between leaves the reference unchanged until a neighbour of it
			// appears.
			switch (previousCoilState)
			{
				case 0x5:
					switch (newCoilState)
					{
						case 0x6:
							deltaStep = -1;
							break;
						case 0x9:
							deltaStep = +1;
							break;
					}
					break;
				case 0x9:
					switch (newCoilState)
					{
						case 0x5:
							deltaStep = -1;
							break;
						case 0xa:
							deltaStep = +1;
							break;
					}
					break;
				case 0xa:
					switch (newCoilState)
					{
						case 0x6:
							deltaStep = +1;
							break;
						case 0x9:
							deltaStep = -1;
							break;
					}
					break;
				case 0x6:
					switch (newCoilState)
					{
						case 0x5:
							deltaStep = +1;
							break;
						case 0xa:
							deltaStep = -1;
							break;
					}
					break;
				default:
					this.previousCoilState = newCoilState;
					break;
			}
			if (deltaStep != 0)
			{
				this.previousCoilState = newCoilState;
				// position is never wrapped. It can go negative or past 255, and the outputs show
				// only its low 8 bits.
				position += deltaStep;
				dirty = true;
				writeOutputPosition();
			}
		}

		/// <summary>
		/// Override the Pincount property form OpenBELNONORInterface. Tells the simulator
		/// how many connection port pins are on this component.
		/// </summary>
		public override int PinCount
		{
			get
			{
				return 13;
			}
		}
	}

}
