/*
 * Simulates a three-pin slide potentiometer whose pin 3 outputs a blend of the voltages on pins 1
 * and 2, weighted by a slide position from 0 to 100. The position comes from the "pot" property or
 * from mouse clicks and drags. sweepPins computes the output, step reruns it after a mouse change,
 * and draw moves the slider frame when the position differs from what was last drawn.
 */
using System;

using com.solvaria;
using com.solvaria.sim.components;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.userio
{
    [ComVisible(true)]
    public class SlidePOT : OpenBELNONORComponent
	{
		internal com.solvaria.interfaces.IopenBELNONORXmlNode myPinout;
		private int myPinCount = 3;
		private int mySlidePosition = 0;
		/// <summary>
		/// -1 lies outside the 0..100 positions, so the first draw with a slider frame moves it.
		/// </summary>
		private int myLastDrawn = -1;
		internal com.solvaria.interfaces.IOpenBELNONORVoltage myOutputPin;
		internal com.solvaria.interfaces.IOpenBELNONORVoltage myVin1;
		internal com.solvaria.interfaces.IOpenBELNONORVoltage myVin2;
		internal com.solvaria.interfaces.IopenVBBSVGFrame mySlider;
		/// <summary>
		/// Set by mouse input so the next step recomputes the output.
		/// </summary>
		private bool myChanged = false;
		
		public override int PinCount
		{
			get
			{
				return myPinCount;
			}
		}
		
		public override void initialise()
		{
			com.solvaria.interfaces.IopenBELNONORProperty Prop = base.Properties.createProperty("pot");
			Prop.Description = "Potentiometer slide position";
			Prop.Options.AddItem("0");
			Prop.Options.AddItem("25");
			Prop.Options.AddItem("50");
			Prop.Options.AddItem("75");
			Prop.Options.AddItem("100");
			Prop.Value = "0";
			base.Properties.add(Prop);
		}
		
		public override void propertyChanged()
		{
			
            // int.Parse throws FormatException for a non-numeric value. A new value is used by the
            // next sweepPins but does not set myChanged, so step does not recompute for it.
            mySlidePosition = int.Parse(base.Properties.getNamedProperty("pot").Value);
		}
		
		public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			
            // If any pin is unwired nothing is registered and the pin fields stay null, which
            // sweepPins checks for.
            if (portInterface.isAllWiredPins(new int[] { 1, 2, 3 }))
            {
                myVin1 = portInterface.getPin(1);
                myVin2 = portInterface.getPin(2);
                myOutputPin = portInterface.getPin(3);
                myOutputPin.RegisterAsVoltageSource(this, 0);
                myVin1.RegisterAsVoltageSink(this);
                myVin2.RegisterAsVoltageSink(this);
            }
            else
            {
                errors.addSuggestion("The POT needs all it's pins to be wired to function correctly");
				
            }
		}
		
		public override bool draw()
		{
			if (mySlider != null && mySlidePosition != myLastDrawn)
			{
				// Maps positions 0..100 to an x offset of -60.2..37.8: position 50 gives -60.2 +
				// 49 = -11.2.
				mySlider.translate((float) (-60.200005f + (((float) mySlidePosition) * 98/100)), -7);
				myLastDrawn = mySlidePosition;
				return true;
            }
			else
			{
				return false;
			}
		}
		
		public override void initSVGRenderer()
		{
            com.solvaria.interfaces.IopenVBBSVG root = this.SVG;
            myPinout = root.createGroup();
            myPinout.AppendChild(root.createRectangle(-70, -14, 140, 28, "black", "grey"));
            myPinout.AppendChild(root.createRectangle(-63, -8.4f, 126, 16.8f, "black", "black"));
            myPinout.AppendChild(root.createPinLine(-84, 0, - 70, 0, 1));
            myPinout.AppendChild(root.createText(-91, -14, "arial", 6, "black", "Vin"));
            myPinout.AppendChild(root.createPinLine(84, 0, 70, 0, 2));
            myPinout.AppendChild(root.createText(77, -14, "arial", 6,"black", "Vin"));
            myPinout.AppendChild(root.createPinLine(0, 28, 0, 14, 3));
            myPinout.AppendChild(root.createText(7, 22.4f, "arial", 6,"black", "Vout"));
            root.SetActiveGraphic(myPinout);
            mySlider = root.createFrame();
            mySlider.append(root.createRectangle(0, 0, 21, 14, "white", "white"));
            mySlider.Visible = true;
            // Places the slider right away, since draw moves it only when myLastDrawn differs.
            draw();
		}
		
		public override void sweepPins(System.Double elapsed)
		{
			if (myVin1 != null && myVin2 != null && myOutputPin != null)
			{
				double pVin1 = myVin1.Voltage;
				double pVin2 = myVin2.Voltage;
				// Linear blend: position 25 with pin 1 at 0 and pin 2 at 5 gives (25 × 5 + 75 × 0)
				// / 100 = 1.25; position 0 outputs pin 1's voltage and 100 outputs pin 2's.
				myOutputPin.Voltage = (mySlidePosition * pVin2 + (100 - mySlidePosition) * pVin1) / 100d;
			}
		}
		
		public override double step(double stepTime, com.solvaria.interfaces.IopenBELNONORStepInfo info)
		{
			if (myChanged)
			{
				sweepPins(stepTime);
				myChanged = false;
			}
			return 0.1;
		}
		
		public override void mouseClicked(com.solvaria.svg.events.MouseEvent e)
		{
			// The x coordinate minus 14 is clamped to 0..140 and scaled to 0..100: X = 84 gives
			// 70, then position 50; the int cast truncates.
			float rx = e.X - 14;
			if (rx < 0)
            {
                rx = 0;
            }
			if (rx > 140)
			{
				rx = 140;
			}
			mySlidePosition = (int) (((float) rx) * 100/140);
			myChanged = true;
		}
		
		public override void mouseDragged(com.solvaria.svg.events.MouseEvent e)
		{
			// Dragging updates exactly like a click, so the slider follows the pointer.
			mouseClicked(e);
		}
	}
}
