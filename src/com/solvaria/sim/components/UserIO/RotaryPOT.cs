/*
 * Models a rotary selector with a fixed number of detents that outputs position / positions as a
 * voltage on its only pin. propertyChanged parses the Positions and Position properties, and
 * wirePins calls it before registering the pin so that the first voltage uses them. Presses and
 * drags within a 45-unit radius turn the needle to the detent at or below the pointer and set
 * position. draw pushes the voltage when dirty, and mouseReleased writes position back to the
 * Position property.
 */
namespace com.solvaria.sim.components.userio
{
	using System;
	using com.solvaria;
	using com.solvaria.interfaces;
	using com.solvaria.svg.events;
	using System.Runtime.InteropServices;
	
	[ComVisible(true)]
	public class RotaryPOT : OpenBELNONORComponent
	{
		
		private bool isFirst = true;
        internal IopenVBBSVGFrame myStopWatch;
        internal IopenVBBSVGFrame mySecondsNeedle;

		
		private const int CENTER_STOPWATCH_X = 35;
		private const int CENTER_STOPWATCH_Y = 45;
		
		private bool previousX;
		
		/// <summary>
		/// Angle recorded at the last mouse press; drags are compared against it.
		/// </summary>
		private int previousAngle;
		
		internal IopenNorroTo properties;
		
		internal IopenBELNONORXmlNode myPinout;
		
		internal IopenBELNONORProperty ptyPositions;
		
		internal IopenBELNONORProperty ptyPosition;
		
		internal int positions;
		internal int position;
		/// <summary>
		/// Starts true so that the first draw pushes the voltage.
		/// </summary>
		internal bool dirty = true;
		internal int positionAngle;
		
		internal IOpenBELNONORVoltage myOutputPin;
		
		internal IopenBELNONORXmlNode myText;
		/// <summary>
		/// Sink count last seen on the output pin. A change in it makes draw resend the voltage.
		/// </summary>
		internal int listenerCount = 0;
		
		
		public override int PinCount
		{
			get
			{
				return 1;
			}
			
		}
		
		public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			propertyChanged();
			
			myOutputPin = portInterface.getPin(1);
			
			listenerCount = 0;
			if (myOutputPin != null)
			{
				// Example: position 3 of 12 gives 0.25.
				myOutputPin.RegisterAsVoltageSource(this, (position / (double) positions));
				dirty = true;
			}
		}
		
		/// <summary>
		/// Integer degrees for the current detent, so position 3 of 12 gives 90. Returns 0 before
		/// initialise has created the properties.
		/// </summary>
		private int Angle
		{
			get
			{
				if (ptyPosition != null)
					return 360 * position / positions;
				else
					return 0;
			}
			
		}
		
		public override bool draw()
		{
			
			if (myOutputPin != null)
			{
				// A change in the number of sinks forces a redraw, which resends the current
				// voltage to sinks connected since the last draw.
				if (myOutputPin.SinkCount != listenerCount)
				{
					listenerCount = myOutputPin.SinkCount;
					dirty = true;
				}
			}
			
			if (dirty)
			{
				if (myOutputPin != null)
				{
					myOutputPin.Voltage = (position / (double) positions);
				}
				dirty = false;
				return true;
			}
			else
			{
				return false;
			}
		}
		
		public override void  initialise()
		{
			ptyPositions = Properties.createProperty("Positions");
			ptyPositions.Value = "12";
			ptyPositions.Description = "Number of Positions";
			ptyPositions.Options.AddItem("10");
			ptyPositions.Options.AddItem("12");
			ptyPositions.Options.AddItem("24");
			ptyPositions.Options.AddItem("100");
			Properties.add(ptyPositions);
			
			ptyPosition = Properties.createProperty("Position");
			ptyPosition.Value = "0";
			Properties.add(ptyPosition);
		}
		
		public override void  propertyChanged()
		{
			// Does nothing until initialise has created the properties. A non-numeric value makes
			// int.Parse throw.
			if (ptyPositions != null)
			{
				position = int.Parse(ptyPosition.Value);
				
				positions = int.Parse(ptyPositions.Value);
			}
		}
		
		public override void  initSVGRenderer()
		{
            IopenVBBSVG mySvg = this.SVG;

            try
            {
                myPinout = mySvg.createGroup();
                // The dial image is centred on the origin, with the pin below it at (0, 42) and
                // the position label above.
                IopenBELNONORXmlNode svgClockImage = mySvg.createImage(PlatformToolkit.GetImage64Resource("RotaryDial.bmp"), - 35, - 35, 70, 70);

                myPinout.AppendChild(svgClockImage);
                myPinout.AppendChild(mySvg.createPinCircle(0, 42, 2, 1));
                myText = mySvg.createText(0, - 35, "courier new", 8, "grey", "0");
                myPinout.AppendChild(myText);
                mySvg.SetActiveGraphic(myPinout);

                mySecondsNeedle = mySvg.createFrame();
                mySecondsNeedle.append(mySvg.createCircle(0, 0, 20, "black"));
                mySecondsNeedle.append(mySvg.createLine(0, 0, 0, - 20, 4, "red"));
                mySecondsNeedle.rotate(Angle);
            }
            catch (System.Exception)
            {
                // If any step in building the graphic fails, an error text group becomes the
                // active graphic instead.
                mySvg.SetActiveGraphic(mySvg.createGroup(
                    "<g id=\"PanelMeter\"><text>Error Loading PanelMeter Tutorial... files not found?</text></g>"));
            }
		}
		
		private double distance(MouseEvent e, int x, int y)
		{
			int dx = x - e.X;
			int dy = y - e.Y;
			return System.Math.Sqrt(dx * dx + dy * dy);
		}
		
		private bool isInSeconds(MouseEvent e)
		{
			return (distance(e, CENTER_STOPWATCH_X, CENTER_STOPWATCH_Y) < 20);
		}
		
		private bool isInWatch(MouseEvent e)
		{
			// The clickable area for turning the dial is a radius of 45 around (35, 45).
			return (distance(e, CENTER_STOPWATCH_X, CENTER_STOPWATCH_Y) < 45);
		}
		
		public override bool mousePressed(MouseEvent e)
		{
			bool tellSimulator = false;
			// A press outside the radius returns false and changes nothing.
			if (isInWatch(e))
			{
				previousAngle = computeAngle(e, CENTER_STOPWATCH_X, CENTER_STOPWATCH_Y);
				positionAngle = previousAngle;
				mySecondsNeedle.rotate(clipDivisions(positionAngle));
				previousX = signRotation(e);
				tellSimulator = true;
				dirty = true;
			}
			return tellSimulator;
		}
		
		/// <summary>
		/// Returns 0 to 359 degrees, measured clockwise on screen from straight up with y growing
		/// downward: above gives 0, right 90, below 180, left 270. Example: c1 10 and c2 -10 give
		/// an atan of -45, so 360 + 45 = 405, and 405 % 360 = 45.
		/// </summary>
		private int computeAngle(MouseEvent e, int x, int y)
		{
			double c1 = e.X - x;
			double c2 = e.Y - y;
			int angle;
			if (c2 == 0)
			{ //hypothenus is vertical.
				if (c1 > 0)
				{
					angle = 90;
				}
				else
				{
					angle = 270;
				}
			}
			else
			{
				angle = (int) (180 * System.Math.Atan(c1 / c2) / System.Math.PI);
				// Below the centre the atan result is measured from straight down, so it is
				// mirrored around 180.
				if (c2 > 0)
				{
					angle = 180 - angle;
				}
				else
				{
					angle = 360 - angle;
				}
				angle = angle % 360;
			}
			return angle;
		}
		
		private bool signRotation(MouseEvent e)
		{
			return ((CENTER_STOPWATCH_X - e.X) > 0);
		}
		
		/// <summary>
		/// Sets position to the detent at or below the angle as a side effect. Example: with 12
		/// positions, angle 100 gives position 3 and returns 90. With zero positions it returns 0
		/// and leaves position unchanged.
		/// </summary>
		private int clipDivisions(int angle)
		{
			if (positions == 0)
			{
				return 0;
			}
			else
			{
				if (angle < 0)
				{
					angle = 0;
				}
				if (angle > 360)
				{
					angle = 360;
				}
				position = (positions * angle / 360);
				return 360 * position / positions;
			}
		}
		
		public override void  ripUp()
		{
			base.ripUp();
			// Drops the pin so that draw stops writing a voltage after the part is unwired.
			myOutputPin = null;
		}
		
		public override void mouseDragged(MouseEvent e)
		{
			int angle = computeAngle(e, CENTER_STOPWATCH_X, CENTER_STOPWATCH_Y);
			// previousAngle is set only on press, so any drag angle that differs from the press
			// angle moves the needle.
			if (angle != previousAngle)
			{
				mySecondsNeedle.rotate(clipDivisions(angle));
				myText.Value = System.Convert.ToString(position);
				dirty = true;
			}
		}
		
		public override void  mouseReleased(MouseEvent e)
		{
			// Commits the dragged position so that propertyChanged and a later wirePins reuse it.
			// This runs even when the press fell outside the dial.
			ptyPosition.Value = System.Convert.ToString(position);
			myText.Value = System.Convert.ToString(position);
		}

        public override void mouseMoved(MouseEvent e) { }
        public override void mouseClicked(MouseEvent e) { }
        public override void mouseEntered(MouseEvent e) { }

        public override void mouseExited(MouseEvent e) { }
	}
}
