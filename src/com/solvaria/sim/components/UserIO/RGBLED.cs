/*
 * Simulates a four-pin RGB LED. wirePins binds colour pins 1–3 and pin 4 only when all four are
 * wired. sweepPins just flags a change, and draw turns the pin voltages into a fill colour,
 * rebuilding the SVG graphic when that colour differs from the last one. The colour fields are
 * shared between draw and initSVGRenderer, so the renderer paints whatever draw last stored.
 */
using System;

using com.solvaria;
using com.solvaria.sim.components;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.userio
{
    [ComVisible(true)]
    public class RGBLED : OpenBELNONORComponent
	{
		internal com.solvaria.interfaces.IopenBELNONORXmlNode myPinout;
		internal com.solvaria.interfaces.IOpenBELNONORVoltage myRPin, myGPin, myBPin, myGroundPin;
		internal int colorR,colorG,colorB;
		internal bool isWired;
		internal bool LedChanged;
		private int myX = 0;
		private int myY = 0;
		
		public override int PinCount
		{
			get
			{
				return 4;
			}
		}
		
		public RGBLED()
		{
		}

		public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			
			if (portInterface.isAllWiredPins(new int[]{1, 2, 3, 4}))
			{
				myRPin = portInterface.getPin(1);
				myGPin = portInterface.getPin(2);
				myBPin = portInterface.getPin(3);
				myGroundPin = portInterface.getPin(4);
				isWired = true;
				
				myRPin.RegisterAsVoltageSink(this);
				myGPin.RegisterAsVoltageSink(this);
				myBPin.RegisterAsVoltageSink(this);
				myGroundPin.RegisterAsVoltageSink(this);
				// Start each channel at -1, outside the 0..254 range draw produces for voltages in
				// 0..1, so the first draw after wiring rebuilds the graphic.
				colorR = -1;
				colorG = -1;
				colorB = -1;
			}
			else
			{
				isWired = false;
			}
		}
		
		public override bool draw()
		{
			bool result;
			if (!isWired)
			{
				result = false;
			}
			else
			{
				if (!LedChanged)
				{
					result = false;
				}
				else
				{
					// Clear the flag first; every flagged call returns true even when the colour
					// turns out unchanged.
					LedChanged = false;
					int newColorR = 0;
					int newColorG = 0;
					int newColorB = 0;
				
					// With myGroundPin at or below 0.5 all channels stay 0, giving rgb(0,0,0).
					if (myGroundPin.Voltage > 0.5)
					{
						// Higher pin voltage gives a darker channel: 0 gives 254, 0.5 gives 254 -
						// 127 = 127, 1.0 gives 0; the int cast truncates toward zero.
						newColorR = 254 - (int) (254d * myRPin.Voltage);
						newColorG = 254 - (int) (254d * myGPin.Voltage);
						newColorB = 254 - (int) (254d * myBPin.Voltage);
					}
				
					if (!((newColorR == colorR && newColorG == colorG &&
						newColorB == colorB)))
					{
						colorR = newColorR;
						colorG = newColorG;
						colorB = newColorB;
                        // The whole graphic is rebuilt rather than refilled, because the colour is
                        // built into the inner rectangle's fill string.
                        this.initSVGRenderer();
					}
			
					result = true;
				}
			}
			return result;
		}
		
		public override void initSVGRenderer()
		{
            com.solvaria.interfaces.IopenVBBSVG root = this.SVG;
            myPinout = root.createGroup();
            // Pins 1–3 (R, G, B) sit 14 units apart below the origin, and pin 4 sits above the
            // body, which spans y = -56 to 0.
            myPinout.AppendChild(root.createPinLine((float)myX - 14, (float)myY + 14, (float)myX - 14, (float)myY, 1));
            myPinout.AppendChild(root.createPinLine((float)myX, (float)myY + 14, (float)myX, (float)myY, 2));
            myPinout.AppendChild(root.createPinLine((float)myX + 14, (float)myY + 14, (float)myX + 14, (float)myY, 3));
            myPinout.AppendChild(root.createPinLine((float)myX, (float)myY - 70, (float)myX, (float)myY - 56, 4));
            myPinout.AppendChild(root.createRectangle(myX - 21, (float)myY - 56, 42, 56, "black", "black"));
            myPinout.AppendChild(root.createRectangle((float)myX - 14, (float)myY - 42, 28, 28, "black", "rgb(" + System.Convert.ToString(this.colorR) + "," + System.Convert.ToString(this.colorG) + "," + System.Convert.ToString(this.colorB) + ")"));
            myPinout.AppendChild(root.createText(myX - 18.2f, (float)myY - 7, "Arial", 7, "red", "R"));
            myPinout.AppendChild(root.createText(myX - 4.2f, (float)myY - 7, "Arial", 7, "lime", "G"));
            myPinout.AppendChild(root.createText(myX + 9.8f, (float)myY - 7, "Arial", 7, "aliceblue", "B"));
            root.SetActiveGraphic(myPinout);
		}

		public override void sweepPins(System.Double elapsedTime)
		{
			// Only marks the LED for re-evaluation; the voltages are read later in draw.
			this.LedChanged = true;
		}
	}
}
