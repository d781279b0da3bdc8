/*
 * Drives a row of LED squares from input pins, with an optional second row of cathode pins.
 * Properties set the colour, the cathode mode and the count, and propertyChanged rebuilds the
 * graphic through initSVGRenderer. That method draws the static outline and pin lines, then one
 * lit frame and one dark frame per LED. wirePins caches anode pins 1..n and, in Pin mode, cathode
 * pins n+1..2n; sweepPins marks the LEDs as changed, and draw sets each frame pair from the pin
 * voltages. Clicking an LED requests a write of the opposite level to its pin.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.events;
namespace com.solvaria.sim.components.userio
{
	
	///<summary> *
	/// 8 bit output port  (8 x Light Emitting Diode (LED)) This component has two different types of wiring in the SVG depending on if the cathode is to be connected to ground or a digital pin.
	///*
	/// </summary>
	[ComVisible(true)]
	public class Led8:OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				// In the Pin cathode mode each LED uses two pins, so the count doubles.
				if (showCathode)
				{
					return 2 * myPinCount;
				}
				else
				{
					return myPinCount;
				}
			}
			
		}
		/// <summary>
		/// Colour name taken from the Color property; createDynamicGraphic uses it to choose the
		/// lit and dark RGB values.
		/// </summary>
		private string colorOn = "red";
		internal IopenVBBSVGFrame[] myLedON;
		
		internal IopenVBBSVGFrame[] myLedOff;
		
		internal IopenBELNONORXmlNode myPinout;
		
		internal IOpenBELNONORVoltage[] myInputPin;
		internal IOpenBELNONORVoltage[] myGroundPin;

		/// <summary>
		/// Offsets applied to the whole drawing and to click positions; both are 0 unless set by
		/// the positioned constructor.
		/// </summary>
		private int myX = 0;
		private int myY = 0;
		
		internal int myPinCount = 8;
		
		private bool LedChanged = true;
		
		private bool showCathode;
		
		internal IopenBELNONORProperty ptyColor;
		internal IopenBELNONORProperty ptyCathode;
		internal IopenBELNONORProperty ptyPinCount;
		
		internal string prefix = "R";
		
		
		public Led8(string colOn, string colOff, int x, int y, int pinCount) : base()
		{
			colorOn = colOn;
			myPinCount = pinCount;
			myX = x;
			myY = y;
		}
		
		public Led8():base()
		{
			myPinCount = 8;
		}
		
		/// <param name="pinCount">The number of Led's
		///*
		/// </param>
		public Led8(int pinCount):base()
		{
			myPinCount = pinCount;
		}
		
		public Led8(string portPrefix, int pinCount)
			: base()
		{
			myPinCount = pinCount;
			prefix = portPrefix;
		}
		
		public override void  initialise()
		{
			ptyColor = Properties.createProperty("Color");
			ptyColor.Value = "red";
			ptyColor.Description = "The color of the LED";
			ptyColor.Options.AddItem("red");
			ptyColor.Options.AddItem("green");
			ptyColor.Options.AddItem("blue");
			ptyColor.Options.AddItem("yellow");
			Properties.add(ptyColor);
			
			ptyCathode = Properties.createProperty("Cathode");
			ptyCathode.Value = "Ground";
			ptyCathode.Options.AddItem("Ground");
			ptyCathode.Options.AddItem("Pin");
			Properties.add(ptyCathode);
			
			ptyPinCount = Properties.createProperty("PinCount");
			ptyPinCount.Value = myPinCount.ToString();
			ptyPinCount.Description = "Number of Pins";
			ptyPinCount.SetProperty("IsEditable", "true");
			
			// Offers 1 to 8 as choices, but the property is editable, so other text can still
			// reach propertyChanged.
			for (int i = 1; i < 9; i++)
			{
				ptyPinCount.Options.AddItem(i.ToString());
			}
			Properties.add(ptyPinCount);
		}
		
		
		public override void  propertyChanged()
		{
			string tmpColor = ptyColor.Value;
			bool tmpCathode = ptyCathode.Value.Equals("Pin");
			int tmpPinCount;
			// Text that is not a number keeps the current count.
			if (!System.Int32.TryParse(ptyPinCount.Value, out tmpPinCount))
				tmpPinCount = this.myPinCount;
			
			bool reinit = false;
			if (tmpPinCount != this.myPinCount)
			{
				// A count outside 0..100 falls back to 1, so "250" gives a single LED; 0 is
				// accepted.
				if (tmpPinCount < 0 || tmpPinCount > 100)
				{
					tmpPinCount = 1;
				}
				this.myPinCount = tmpPinCount;
				// The input pin array is replaced by an empty one of the new size; its pins are
				// filled again only by wirePins.
				this.myInputPin = new IOpenBELNONORVoltage[myPinCount];
				reinit = true;
			}
			
			// Rebuilds the graphic when the count changes, when no group has been built yet, or
			// when the colour or cathode mode changes; colour and mode are stored first so that
			// the rebuild uses them.
			if (reinit || myPinout == null || !colorOn.Equals(tmpColor) || tmpCathode != showCathode)
			{
				this.colorOn = tmpColor;
				this.showCathode = tmpCathode;
				this.initSVGRenderer();
			}
			this.colorOn = tmpColor;
			this.showCathode = tmpCathode;
			
		}
		
		public override void  ripUp()
		{
			base.ripUp();
			// Shows every LED as dark when the circuit is taken apart.
			for (int i = 0; i < myPinCount; i++)
			{
				myLedON[i].Visible = false;
				myLedOff[i].Visible = true;
			}
		}
		
		
		private bool isPinHigh(int i)
		{
            bool haveInput = myInputPin != null;
            if(haveInput) haveInput = myInputPin[i] != null;
			
			// Returns false when either the pin array or this pin is missing.
			return haveInput ? myInputPin[i].BooleanVoltage : false;
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			myInputPin = new IOpenBELNONORVoltage[myPinCount];
			for (int i = 1; i <= myPinCount; i++)
			{
				if (portInterface.getPin(i) != null)
				{
					myInputPin[i-1] = portInterface.getPin(i);
					myInputPin[i-1].RegisterAsVoltageSink(this);
				}
			}
			// Cathode pins are fetched only in Pin mode; in Ground mode myGroundPin is left
			// unchanged.
			if (showCathode)
			{
				myGroundPin = new IOpenBELNONORVoltage[myPinCount];
				for (int i = 1; i <= myPinCount; i++)
				{
					if (portInterface.getPin(i + myPinCount) != null)
					{
						myGroundPin[i - 1] = portInterface.getPin(i + myPinCount);
						myGroundPin[i - 1].RegisterAsVoltageSink(this);
					}
				}
			}
			
			// Makes the next draw refresh every LED from the new pins.
			LedChanged = true;
		}
		
		/// <summary>
		/// Sets one LED's lit and dark frames directly, without reading the pin voltages.
		/// </summary>
		public virtual void drawDirect(int index, bool on)
		{
			myLedON[index].Visible = on;
			myLedOff[index].Visible = !on;
		}
		
		public override bool draw()
		{
			if (LedChanged)
			{
				int count = myPinCount;
				for (int i = 0; i < count; i++)
				{
					// In Pin mode an LED lights only when its cathode is driven by some source and
					// is low and its anode reads high; an LED that lacks either pin keeps its
					// current look.
					if (showCathode)
					{
						if (myInputPin != null && myInputPin[i] != null && myGroundPin != null && myGroundPin[i] != null)
						{
							IOpenBELNONORVoltage ground = myGroundPin[i];
							bool on = false;
							if (ground.hasAVoltageSource() && ground.isLow())
							{
								on = myInputPin[i].BooleanVoltage;
							}
							myLedON[i].Visible = on;
							myLedOff[i].Visible = !on;
						}
					}
					else if (myInputPin != null && myInputPin[i] != null)
					{
						myLedON[i].Visible = myInputPin[i].BooleanVoltage;
						myLedOff[i].Visible = !myInputPin[i].BooleanVoltage;
					}
				}
				LedChanged = false;
				return true;
			}
			return false;
		}
		
		///<summary>Implemented so that the Sim Process can access the method for create static components
		///*
		/// </summary>
		/// <param name="svg">
		/// </param>
		/// <param name="pinout">
		/// </param>
		/// <param name="createPins">
		///*
		/// </param>
		public virtual void  createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
		{
			// TOP
			pinout.AppendChild(svg.createRectangle(myX - 7, myY - 14, myPinCount * 14, 14, "black", "black"));
			if (showCathode)
			{
				// If the cathode is on a pin, create the cathode line
				pinout.AppendChild(svg.createLine(myX - 7, myY - 14, myPinCount * 14 - 7, myY - 14, 2, "orange"));
			}
			
			if (createPins)
			{
				// PINS
				for (int i = 0; i < myPinCount; i++)
				{
					float tmp = myX + 14 * i;
					// Anode pin lines hang below the body and are numbered 1..n; cathode lines
					// above the body take n+1..2n.
					pinout.AppendChild(svg.createPinLine(tmp, myY + 14, tmp, 0, i + 1));
					if (showCathode)
					{
						// Create an extra pinline if we need one for the cathode
						pinout.AppendChild(svg.createPinLine(tmp, myY - 28, tmp, myY - 14 , myPinCount + i + 1));
					}
				}
			}
		}
		
		///<summary>Implemented so that the Sim Process can access the method for create the dynamic LED components
		///*
		/// </summary>
		/// <param name="svg">
		///*
		/// </param>
		public virtual void  createDynamicGraphic(IopenVBBSVG svg)
		{
			this.myLedON = new IopenVBBSVGFrame[myPinCount];
            string redLight = "rgb(255,0,0)";
            string redDark = "rgb(92,0,0)";
			
			// Any colour name other than green, blue or yellow keeps the red values.
			if (colorOn.Equals("green"))
			{
	            redLight = "rgb(0,255,0)";
	            redDark = "rgb(0,92,0)";
			}
			else if (colorOn.Equals("blue"))
			{
	            redLight = "rgb(0,255,255)";
	            redDark = "rgb(0,92,92)";
			}
			else if (colorOn.Equals("yellow"))
			{
				redLight = "rgb(255,255,0)";
				redDark = "rgb(92,92,0)";
			}
			
			for (int i = 0; i < myPinCount; i++)
			{
				this.myLedON[i] =svg.createFrame();
				// The lit and dark squares share one position, 10 units wide and centred on each
				// pin; only one square of each pair is visible at a time.
				myLedON[i].append(svg.createRectangle(myX - 5 + 14 * i, myY - 12, 10, 10, redLight, redLight));
				myLedON[i].Visible = false;
			}
			
			// OFF
			myLedOff = new IopenVBBSVGFrame[myPinCount];
			for (int i = 0; i < myPinCount; i++)
			{
				this.myLedOff[i] = svg.createFrame();
				myLedOff[i].append(svg.createRectangle(myX - 5 + 14 * i, myY - 12, 10, 10, redDark, redDark));
				myLedOff[i].Visible = true;
			}
			
		}
		
		public override void  initSVGRenderer()
		{
			IopenVBBSVG svg = this.SVG;
			myPinout = svg.createGroup();
			
			createStaticGraphic(svg, myPinout, true);
			// NOTE that the SVG frame is invisible
			// until its visible value is set positive
			//LEDS ON OFF
			
			// To display correctly we must do SetActiveGraphic before
			// we declare the child frames
			svg.SetActiveGraphic(myPinout);
			
			createDynamicGraphic(svg);
		}
		
		public override void  sweepPins(double elapsedTime)
		{
			// Any pin activity marks every LED for refresh, and draw then works out the new
			// states.
			LedChanged = true;
		}
		
		public override bool mousePressed(MouseEvent e)
		{
			// LED columns are 14 wide and start 7 right of myX. For example, e.X = 40 with myX = 0
			// gives pin 33 and index 2, which is the third LED.
			int pin = e.X - 7;
			if (myX != 0)
			{
				pin -= myX;
			}

			if (pin > 0 && pin < myPinCount * 14)
			{
				int iPin = pin / 14;
				if (myInputPin != null && myInputPin[iPin] != null)
				{
					// The request text is the component ID, the 1-based pin number, the inverted
					// current level as True or False, and DigitalWrite, joined by dots.
					myInputPin[iPin].SendTLCRequest(Properties.getNamedProperty("ID").Value + "." + (iPin + 1) + "." + !myInputPin[iPin].BooleanVoltage + ".DigitalWrite");
				}
			}
			// Always returns false, so a click by itself never requests a repaint.
			return false;
		}
		
	}
}
