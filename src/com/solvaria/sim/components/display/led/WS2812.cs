using System;
using com.solvaria;

namespace com.solvaria.sim.components.display.led
{
	//-------------------------------------------------------------------------


	[System.Runtime.InteropServices.ComVisible(true)]
	public class WS2812 : OpenBELNONORComponent
	{
        WS2812 child = null;

		private global::com.solvaria.interfaces.IOpenBELNONORVoltage mDATIN = null;
		private global::com.solvaria.interfaces.IOpenBELNONORVoltage mDATOUT = null;
		private global::com.solvaria.interfaces.IopenBELNONORXmlNode myPinout = null;
		private bool dirty = false;
		private global::com.solvaria.interfaces.IopenBELNONORProperty ptyPinStyle = null;
		private global::com.solvaria.interfaces.IopenBELNONORProperty ptyPinOffset = null;
		private int xOffset = 0;
		private int yOffset = 0;
		private long myLastColor = -1;
		private long myColor = -1;
		public int pin;

		private global::com.solvaria.interfaces.IBrush glow = null;
		private global::com.solvaria.interfaces.IBrush bulbBrush = null;
		private global::com.solvaria.interfaces.IBrush whiteHotBrush = null;
		//-------------------------------------------------------------------------

		public override void initSVGRenderer()
		{
			// The IopenVBBSVG interface provides many
			// common ways to draw vector graphics.
			global::com.solvaria.interfaces.IopenVBBSVG mySVG = this.SVG;
			// The style is remembered here because wirePins chooses its pin numbers from it. This
			// means wirePins depends on this method having run first.
			styleMode = ptyPinStyle.Value;
			if (styleMode == "Breadboard")
			{
				// Here we are creating a group of vector graphics by loading in
				// some xml which defines the graphics. This method allows us to
				// define harder to draw graphics, and then manipulate the groups.
				string myHull = PlatformToolkit.GetStringResource("WS2812-BB.XML");
				// These are arbitary values which allow us to draw the LED outline in the centre.
				xOffset = 14;// (28+28+4) * 1/2
				yOffset = 21+0;
				myPinout = SVG.createGroup(myHull);
				// we draw this rectange so that the nodes get the correct placement.
				myPinout.AppendChild(mySVG.createRectangle((-42 + xOffset), (-42 + yOffset), 84, 84, "none", "none"));
				// The outline of the LED
				myPinout.AppendChild(mySVG.createRectangle((-14 + xOffset), (-14 + yOffset), 28, 28, "grey", "grey"));
				// The LED "Lens" used later on.
				myPinout.AppendChild(mySVG.createCircle((xOffset), (yOffset), 12, "white", "white"));
				// The marker for which way is the Anode and Cathode
				myPinout.AppendChild(mySVG.createCircle((-11 + xOffset), (-11+ yOffset), 2, "darkgrey", "darkgrey"));

				// The following defines which group should be drawn. This is important for OpenBELNONOR
				// as old apps stay in the design until they are ripped up. Its important to know which
				// to draw when.
				mySVG.SetActiveGraphic(myPinout);
			}
			else
			{
				// alternatively we will create the LED using simple primitives.
				myPinout = mySVG.createGroup();
				// The pins - zero offset
				myPinout.AppendChild(mySVG.createPinCircle(-14, 0, 3, 1));
				// The output - with Daisy chain feature
				myPinout.AppendChild(mySVG.createPinCircle(14 + 14 * PinOffset(), 0, 3, 2));
				// All the rest is relative to the half way point between the pins
				int x= 7*PinOffset();
				myPinout.AppendChild(mySVG.createRectangle(-21+x, -21, 42, 42, "none", "none"));
				myPinout.AppendChild(mySVG.createRectangle(-14+x, -14, 28, 28, "grey", "grey"));
				myPinout.AppendChild(mySVG.createCircle((x), 0, 12, "white", "white"));
				myPinout.AppendChild(mySVG.createCircle((-11 +x), -11, 2, "darkgrey", "darkgrey"));
				mySVG.SetActiveGraphic(myPinout);
			}
		}

		//-------------------------------------------------------------------------

		int PinOffset()
		{
			// Any unparsable or empty value falls back to an offset of 0 instead of failing the
			// redraw.
			try
			{
				return int.Parse(ptyPinOffset.Value);
			}
			catch (Exception e)
			{ }
			return 0;
		}
		//-------------------------------------------------------------------------
		public override void propertyChanged()
		{
			// initSVGRenderer reads ptyPinStyle, so it may only run after initialise has created
			// the properties.
			if (initialised)
				initSVGRenderer();
		}

		private bool initialised=false;

		//-------------------------------------------------------------------------

		public override void initialise()
		{
			initialised = true;
			// This is where we define any properties for the component.
			// The "Style" property is where we can choose between the two styles. We could add more styles.
			ptyPinStyle = Properties.createProperty("Footprint");
			ptyPinStyle.Description = "Number of Columns";
			// Two value to choose between.
			ptyPinStyle.Options.AddItem("Module");
			ptyPinStyle.Options.AddItem("Breadboard");
			// This default must match one of the two options above; initSVGRenderer compares the
			// value against "Breadboard" exactly.
			ptyPinStyle.Value = "Breadboard";
			// We then add is as part of the component.
			Properties.add(ptyPinStyle);

			// And then repeat for the Daisy Chain offset.
			ptyPinOffset = Properties.createProperty("Pin Offset");
			ptyPinOffset.Description = "Offset of Daisy Chain Pin";
			ptyPinOffset.Options.AddItem("0");
			ptyPinOffset.Options.AddItem("1");
			ptyPinOffset.Options.AddItem("2");
			ptyPinOffset.Value = "0";
			Properties.add(ptyPinOffset);
		}
        int npos = 0;
        //-------------------------------------------------------------------------
        public void show(long[] pixels, int n)
		{
            // The chain stops here when the index runs past the pixel array. This also ends the
            // recursion: with 3 pixels, the fourth LED in a chain gets n == 3 and returns without
            // changing its colour.
            if (n >= pixels.Length)
                return;
            npos = n;
			// Each LED takes exactly one entry, the one at its position in the chain, and passes n
			// + 1 on to the next LED.
			myColor = pixels[n];

            if (child == null && mDATOUT != null)
                child = (WS2812)(mDATOUT.GetTypedSink(GetType()));
            if (child != null)
                child.show (pixels, n + 1);
			// Marking dirty last means draw() reports a change once for this update, after the
			// whole downstream chain has been updated.
			dirty = true;
		}


		//-------------------------------------------------------------------------

		string styleMode;

		public override void wirePins(global::com.solvaria.interfaces.IopenBELNONORPortInterface portInterface, global::com.solvaria.interfaces.IopenBELNONORWiringErrors errors)
		{

			// The pin numbers follow the footprint: the breadboard graphic puts data in and out on
			// pins 3 and 4, and the module graphic on pins 1 and 2.
			if (styleMode == "Breadboard")
			{
				// using getPin allows access of any Pin in the pinout, not just the edge pins.
				mDATIN = portInterface.getPin(3);
				if (mDATIN != null)
					mDATIN.RegisterAsVoltageSink(this);
				// Data out is only held, never registered as a sink; it is used to find the next
				// LED in show().
				mDATOUT = portInterface.getPin(4);
				wired = true;
			}
			else
			{
				mDATIN = portInterface.getPin(1);
				if (mDATIN != null)
					mDATIN.RegisterAsVoltageSink(this);
				mDATOUT = portInterface.getPin(2);
				wired = true;
			}
		}

		//-------------------------------------------------------------------------

		public override bool draw()
		{
			// As a sink we will be drawn around 50% of the time, its cheaper to only draw
			// the component when something happens.
			if (!dirty)
				return false;
			// Clearing the flag here means each show() causes at most one redraw.
			dirty = false;
			return true;
		}

		//-------------------------------------------------------------------------

		public override int PinCount
		{
			get
			{
				return 6;
			}
		}

		//-------------------------------------------------------------------------
		private bool wired = false;

		public override void ripUp()
		{
			base.ripUp();
			wired = false;
			child = null;
            // We can simply free them up, and rebuild when required
            glow = null;
            // Resetting both colours to -1 makes the next draw show the unlit square. It also
            // forces the brushes to be rebuilt once a colour arrives after rewiring.
            myColor = -1;
            myLastColor = -1;
        }

		//-------------------------------------------------------------------------

		public override bool drawDirect(global::com.solvaria.interfaces.IGraphics g, double zoom, int orientation, int xOrigin, int yOrigin, int w, int h)
		{
			// Draw LED
			if (-1 == myColor || !wired)
			{
				// An unlit or unwired LED shows only a small tan square in the centre.
				g.FillRectangle(g.BrushesTan, w / 2 - 3, h / 2 - 3, 6, 6);
			}
			else
			{
                // Brushes are rebuilt only when the colour changes, and the old ones are disposed
                // first so each colour change does not leak graphics handles.
                if (myLastColor != myColor)
                {
                    if (glow!=null)
                        glow.Dispose();
                    if (bulbBrush != null)
                        bulbBrush.Dispose();
                    if (whiteHotBrush != null)
                        whiteHotBrush.Dispose();
                    int r, gg, b;
                    // The colour is packed as 0xRRGGBB in the low 24 bits. For example, 0xFF8000
                    // gives r = 255, gg = 128 and b = 0. Anything above bit 23 is masked off.
                    r = unchecked((int)(myColor >> 16)) & 0xFF;
                    gg = unchecked((int)(myColor >> 8)) & 0xFF;
                    b = unchecked((int)myColor) & 0xFF;

                    // The same colour is used at three alpha levels (64, 192 and 255) to draw a
                    // faint halo, a body and a bright core.
                    glow = g.createSolidBrush(g.FromArgb(64, r, gg, b));
                    bulbBrush = g.createSolidBrush(g.FromArgb(192, r, gg, b));
                    whiteHotBrush = g.createSolidBrush(g.FromArgb(255, r, gg, b));
                    myLastColor = myColor;
                }

                {
                    // These are three concentric circles 40, 30 and 20 units wide, scaled by zoom
                    // and centred in the w by h area. At zoom 1 with w = 60, the outer circle
                    // starts at x = 10 and the inner one at x = 20.
                    double width = 40 * zoom;
                    double x = (w - width) / 2;
                    double y = (h - width) / 2;
                    g.FillEllipse(glow, (int)x, (int)y, (int)width, (int)width);
                    width = 30 * zoom;
                    x = (w - width) / 2;
                    y = (h - width) / 2;
                    g.FillEllipse(bulbBrush, (int)x, (int)y, (int)width, (int)width);
                    width = 20 * zoom;
                    x = (w - width) / 2;
                    y = (h - width) / 2;
                    g.FillEllipse(whiteHotBrush, (int)x, (int)y, (int)width, (int)width);
                }
			}
			return true;
		}

	}
}
