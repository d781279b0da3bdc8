/*
 * Simulates a two-pin switch that joins pin 1 and pin 2 while on and separates them while off. The
 * "Switch" property sets the state at wiring and after ripUp. A mouse press flips the state in the
 * graphic at once, while step applies the join or break on its next call through the doToggle
 * flag. Two SVG frames hold the on and off images, taken from embedded bitmaps unless both the
 * "Bitmap On" and "Bitmap Off" properties supply replacements, and setGraphic shows whichever
 * matches onOff.
 */
using System;
using System.Drawing;

using com.solvaria;
using com.solvaria.sim.components;

using System.Drawing.Imaging;
using com.solvaria.svg.events;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.userio
{
    [ComVisible(true)]
    public class ToggleSwitch : OpenBELNONORComponent
	{
		internal com.solvaria.interfaces.IOpenBELNONORVoltage pinA, pinB;
		internal com.solvaria.interfaces.IopenVBBSVGFrame myON, myOFF;
		internal com.solvaria.interfaces.IopenBELNONORXmlNode myPinout;
		/// <summary>
		/// Set whenever the state changes so draw reports one redraw.
		/// </summary>
		private bool dirty = false;
		/// <summary>
		/// Pending join or break for step, set by mousePressed.
		/// </summary>
		private bool doToggle = false;
		private bool onOff;
		private bool isWired = false;
		internal com.solvaria.interfaces.IopenVBBSVGFrame _DynamicFrame;
		internal com.solvaria.interfaces.IopenBELNONORXmlNode _DynamicImage;
		internal com.solvaria.interfaces.IopenBELNONORProperty switchValue;
		internal bool initialised;
        private string bitmapON = "";
        private string bitmapOFF = "";
        public override int PinCount
		{
			get
			{
				return 2;
			}
		}
		
		public override void wirePins(com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{
			
			
			// Both pins must be wired; otherwise the pins stay unset and isWired keeps its earlier
			// value.
			if (portInterface.isAWiredPin(1) && portInterface.isAWiredPin(2))
			{
				pinA = portInterface.getPin(1);
				pinB = portInterface.getPin(2);
				// Options read "1. On" or "2. Off", so a leading 1 means on, and an on switch is
				// joined right away.
				this.onOff = switchValue.Value.StartsWith("1");
				if (onOff)
				{
					pinA.makeJoin(pinB, this);
				}
				isWired = true;
			}
		}
		
		public override void initSVGRenderer()
		{
            com.solvaria.interfaces.IopenVBBSVG root = base.SVG;

            // Images are loaded as base64 once and reused unless the properties replace them.
            if (bitmapON.Equals(""))
                bitmapON = PlatformToolkit.GetImage64Resource("ToggleOn.bmp");

            if (bitmapOFF.Equals(""))
                bitmapOFF = PlatformToolkit.GetImage64Resource("ToggleOff.bmp");

            com.solvaria.interfaces.IBitmap bitmap = SVG.GetGraphics.createB64Image(bitmapON);

            myPinout = root.createGroup();
            myPinout.AppendChild(root.createPinCircle(-14, 14, 3, 1));
            myPinout.AppendChild(root.createPinCircle(14, 14, 3, 2));
            root.SetActiveGraphic(myPinout);
            myON = root.createFrame();
            // Each image is centred horizontally over the origin and sits above it, sized to its
            // own bitmap.
            myON.append(root.createImage(bitmapON, -bitmap.Width / 2, -bitmap.Height, bitmap.Width, bitmap.Height, 0));
            myON.Visible = false;
            
            myOFF = root.createFrame();

            bitmap = SVG.GetGraphics.createB64Image(bitmapOFF);
            myOFF.append(root.createImage(bitmapOFF, -bitmap.Width / 2, -bitmap.Height, bitmap.Width, bitmap.Height, 0f));
            // New frames start on the off image; propertyChanged calls setGraphic after rebuilding
            // so they match onOff.
            myOFF.Visible = true;
		}
		
		public override void initialise()
		{
            switchValue = base.Properties.createProperty("Switch");
            switchValue.Value = "2. Off";
            switchValue.Description = "Identifies the state when the simulation starts";
            switchValue.Options.AddItem("1. On");
            switchValue.Options.AddItem("2. Off");
            base.Properties.add(switchValue);

            com.solvaria.interfaces.IopenBELNONORProperty p = Properties.createProperty("Bitmap On");
            p.Value = "";
            p.setCustomEditor("b64", "");

            this.Properties.add(p);

            p = Properties.createProperty("Bitmap Off");
            p.Value = "";
            p.setCustomEditor("b64", "");
            this.Properties.add(p);
            initialised = true;
		}
		
		public override void propertyChanged()
		{
			// onOff is true only when the Switch property reads as integer 1.
			this.onOff = getPropertyValueInteger("Switch", 1) == 1 ? true : false;
			
			string on = getPropertyValueString("Bitmap On", "");
			string off = getPropertyValueString("Bitmap Off", "");
			// Custom bitmaps take effect only after initialise and only when both are non-empty; a
			// change in either one rebuilds both frames.
			if (initialised && !(on == "") && !(off == ""))
			{
				if (!on.Equals(bitmapON) || !off.Equals(bitmapOFF))
				{
					bitmapON = on;
					bitmapOFF = off;
					this.initSVGRenderer();
				}
			}

            setGraphic();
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
		
		private void setGraphic()
		{
            if (myON != null && myOFF != null)
            {
				
                if (onOff)
                {
                    myON.Visible = true;
                    myOFF.Visible = false;
                }
                else
                {
                    myON.Visible = false;
                    myOFF.Visible = true;
                }
			}
		}
		
		public override bool mousePressed(com.solvaria.svg.events.MouseEvent e)
		{
			doToggle = true;
			// The graphic flips immediately, but the electrical join waits for step.
			onOff = ! onOff;
			setGraphic();
			// Unwired, the click also changes the starting state saved in the property; wired, the
			// property is left alone so ripUp can restore it.
			if (!isWired)
			{
				if (onOff)
				{
					switchValue.Value = "1. On";
				}
				else
				{
					switchValue.Value = "2. Off";
				}
			}
			dirty = true;
			
			return true;
		}
		
		public override double step(double stepTime, com.solvaria.interfaces.IopenBELNONORStepInfo info)
		{
			if (!isWired)
			{
				// With nothing to join, the step info is told this part never changes.
				info.notifyNeverChanges();
			}
			if (doToggle)
			{
				doToggle = false;
				if (isWired)
				{
					if (onOff)
					{
						pinA.makeJoin(pinB, this);
					}
					else
					{
						pinA.breakJoin(pinB, this);
					}
				}
				dirty = true;
				// Returns 0 after applying a toggle and 0.1 otherwise.
				return 0;
			}
			else
			{
				return 0.1;
			}
		}
		
		public override void ripUp()
		{
			base.ripUp();
			pinA = null;
			pinB = null;
			isWired = false;
			// Rip-up drops the pins and returns the switch and its graphic to the property's
			// starting state, discarding clicks made while wired.
			onOff = switchValue.Value.StartsWith("1");
			setGraphic();
			
		}
	}
}
