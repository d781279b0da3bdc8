/*
 * Shows the voltage on a single input pin as a needle angle. The input is read either as a plain
 * analog level or as a digital pulse train whose duty fraction comes from edge timing. sweepPins
 * decides the reading and sets dirty, and draw then turns the needle and its shadow to 120 + v *
 * 120 degrees. wirePins resets the measurement state, and initSVGRenderer must have built the
 * needle frames before draw runs with dirty set.
 */
namespace com.solvaria.sim.components.userio
{
	using System;
	using com.solvaria;
	using com.solvaria.interfaces;
	using System.Runtime.InteropServices;
	
	
	[ComVisible(true)]
	public class PanelMeter : OpenBELNONORComponent
	{
		
		private IOpenBELNONORVoltage myAnalogInput;
		
		private int myAngle = - 15;

        private IopenVBBSVGFrame myNeedle;
        private IopenVBBSVGFrame myNeedleShadow;
		
		private IopenBELNONORXmlNode myMaxTag;
		
		private IopenBELNONORXmlNode myMinTag;
		
		private IopenBELNONORXmlNode myPinout;
		
		private bool initialised;
		
		private string currentShape = "Square";
		
		private IopenBELNONORProperty ptyShape;
		
		/// <summary>
		/// Latches true once any voltage strictly between 0 and 1 is seen, and stays true until
		/// wirePins resets it.
		/// </summary>
		private bool isAnalog;

		private double previousHighPeriod;
		private double previousLowPeriod;

		private double lastFallTime;
		private double lastRiseTime;

		private double currentHighPeriod;
		private double currentLowPeriod;
		
		/// <summary>
		/// Latches once a stable pulse period has been found. From then on, edges that do not match
		/// leave the needle where it is instead of showing the raw level.
		/// </summary>
		private bool isPWM;
		
		private bool dirty;
		private double vPrevious;
		private double totalElapsed;
		
		public override int PinCount
		{
			get
			{
				return (1);
			}
			
		}
		public override void  initialise()
		{
			ptyShape = Properties.createProperty("Shape");
			ptyShape.Description = "The Shape of the Panel";
			ptyShape.Options.AddItem("Square");
			ptyShape.Options.AddItem("Round");
			ptyShape.Value = "Square";
			Properties.add(ptyShape);
			initialised = true;
		}
		
		/// <summary>
		/// Rebuilds the graphic only when the Shape value differs from the one last rendered.
		/// </summary>
		public override void  propertyChanged()
		{
			System.String or = Properties.getNamedProperty("orientation").Value;
			if (initialised)
			{
				if (ptyShape.Value != currentShape)
				{
					currentShape = ptyShape.Value;
					initSVGRenderer();
				}
			}
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			isAnalog = false;
			// Sentinel values, so the first sweep does not compare against periods carried over
			// from an earlier wiring.
			previousHighPeriod = - 1;
			previousLowPeriod = - 1;
			myAnalogInput = portInterface.getPin(1);
			
			if (myAnalogInput != null)
			{
				myAnalogInput.RegisterAsVoltageSink(this);
			}
		}
		
		public override void  initSVGRenderer()
		{
            IopenVBBSVG mySvg = this.SVG;

            myPinout = mySvg.createGroup();
			myPinout.AppendChild(mySvg.createPinCircle(0, 70, 2, 1));
            mySvg.SetActiveGraphic(myPinout);
			
			currentShape = ptyShape.Value;
            IopenVBBSVGFrame background = mySvg.createFrame();
            background.append(mySvg.createImage(PlatformToolkit.GetImage64Resource("PanelMeter" + currentShape + ".png"), 0, 0, 128, 128));
            background.translate(- 64, - 64); // To compensate for image size

            myNeedleShadow = mySvg.createFrame();
            float width = 2;
			// The needle polygon runs from 12 units behind the pivot to a point 45 units ahead.
			// The shadow uses the same polygon placed 4 units lower.
			myNeedleShadow.append(mySvg.createPolygon(new float[]{- width, - 12, - width, 42, 0, 45, width, 42, width, - 12, - width, - 12}, "darkred", 1, "rgb(128,128,128)"));
            myNeedleShadow.translate(0, 18);
            // 120 degrees is the needle position for a reading of 0, matching draw.
            myNeedleShadow.rotate(120);

            myNeedle = mySvg.createFrame();
			myNeedle.append(mySvg.createPolygon(new float[]{- width, - 12, - width, 42, 0, 45, width, 42, width, - 12, - width, - 12}, "darkred", 1, "rgb(239,98,68)"));
            myNeedle.translate(0, 14);
            myNeedle.rotate(120);
			
            IopenVBBSVGFrame knob = mySvg.createFrame();
            knob.append(mySvg.createImage(PlatformToolkit.GetImage64Resource("PanelMeterKnob.png"), 0, 0, 21, 21));
            knob.translate(- 10.5f, 3.5f);// To compensate for image size
		}
		
		public override bool draw()
		{
			if (dirty)
			{
                // Example: v 0.5 turns the needle to 180 degrees and v 1 to 240. The angle is
                // truncated to an int.
                myNeedle.rotate((int)(120 + vPrevious * 120));
                myNeedleShadow.rotate((int)(120 + vPrevious * 120));
				dirty = false;
				return true;
			}
			return false;
		}
		
		public override void  sweepPins(double elapsedTime)
		{
			double v = myAnalogInput.Voltage;
			// Analog mode is latched, so a later reading of exactly 0 or 1 is shown directly
			// rather than starting edge timing.
			if (isAnalog || (v > 0 && v < 1.0))
			{ // treat as analog
				isAnalog = true;
				dirty = dirty || vPrevious != v;
				vPrevious = v;
			}
			else
			{
				if (myAnalogInput.RisingEdge)
				{
					// Time since the previous fall, which is how long the input stayed low before
					// this rise.
					currentHighPeriod = elapsedTime - lastFallTime;
					lastRiseTime = elapsedTime;
				}
				else if (myAnalogInput.FallingEdge)
				{
					// Time since the previous rise, which is how long the input stayed high.
					currentLowPeriod = elapsedTime - lastRiseTime;
					lastFallTime = elapsedTime;
				}
				
				double period = currentHighPeriod + currentLowPeriod;
				// Each edge updates one interval, and the reading is accepted only when that new
				// interval exactly equals its value from the previous sweep. Example: a rise at 0,
				// a fall at 3 and a rise at 10 give v = 3 / 10 = 0.3, the fraction of each period
				// spent high.
				if ((myAnalogInput.RisingEdge || myAnalogInput.FallingEdge) && period != 0 && previousHighPeriod == currentHighPeriod && previousLowPeriod == currentLowPeriod)
				{
					v = currentLowPeriod / period; // v/1 = currentLowPeriod/period
					isPWM = true;
					dirty = dirty || vPrevious != v;
					vPrevious = v;
				}
				else if (!isPWM)
				{
					dirty = dirty || vPrevious != v;
					vPrevious = v;
				}
				
				// Updated on every sweep, not only on edges, so the comparison is always against
				// the previous sweep's values.
				previousHighPeriod = currentHighPeriod;
				previousLowPeriod = currentLowPeriod;
			}
		}
		
		public override double step(double stepTime, IopenBELNONORStepInfo info)
		{
			totalElapsed += stepTime;
			// totalElapsed stays 0 only while every step so far had zero length. This samples the
			// input before the clock has advanced.
			if (totalElapsed == 0 && myAnalogInput != null)
			{
				sweepPins(0); // no useful time for the first call, as the clock isn't running yet
			}
			return base.step(stepTime, info);
		}
	}
}
