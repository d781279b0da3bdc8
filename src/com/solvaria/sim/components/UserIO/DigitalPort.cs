/*
 * Reads a row of digital input pins as one unsigned number and shows it as decimal text inside a
 * black rectangle. wirePins caches the pins and registers the port as a voltage sink for each one.
 * sweepPins packs the high and low levels into myCurrentValue, updates the text and sets the dirty
 * flag, and draw reports that flag once. Property changes set the bit order and, after initialise
 * has run, redraw the outline when the pin count or the pin side changes.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.events;

namespace com.solvaria.sim.components.userio
{
	[ComVisible(true)]
	public class DigitalPort : OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				return myPinCount;
			}
			
		}
		private IopenBELNONORXmlNode myText;
		private IopenVBBSVGFrame myDigitalValue;
		private IopenBELNONORXmlNode myPinout;
		/// <summary>
		/// Indexed by pin number minus one; an entry stays null when the port interface supplies no
		/// pin for that number.
		/// </summary>
		private IOpenBELNONORVoltage[] myInputPin;
		
		private int myPinCount = 8;
		
		private int myCurrentValue = 0;
		private IopenBELNONORProperty ptyEndian;
		private IopenBELNONORProperty ptyPinCount;
		private IopenBELNONORProperty ptyPin;
		private bool endian = true; // Big == true
		private bool pinBottom;
		private bool dirty = true;
		private bool initialised;
		
		public DigitalPort():base()
		{
			myPinCount = 8;
		}
		
		public DigitalPort(int pinCount):base()
		{
			
			myPinCount = pinCount;
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			myInputPin = new IOpenBELNONORVoltage[myPinCount];
			// The port interface numbers pins from 1, so pin i is stored in slot i-1.
			for (int i = 1; i <= myPinCount; i++)
			{
				if (portInterface.getPin(i) != null)
				{
					myInputPin[i-1] = portInterface.getPin(i);
					myInputPin[i-1].RegisterAsVoltageSink(this);
				}
				
			}
		}
		
		public override void  initSVGRenderer()
		{
			IopenVBBSVG svg = this.SVG;
			
			// TOP
			myPinout = svg.createGroup();
			// The body is 14 units wide per pin and starts 7 left of pin 1's line, so each pin
			// sits in the middle of its column.
			myPinout.AppendChild(svg.createRectangle(- 7, - 28, myPinCount * 14, 28, "black", "belnonor"));
			// PINS
			
			for (int i = 0; i < myPinCount; i++)
			{
				
				if (pinBottom)
				{
					myPinout.AppendChild(svg.createPinLine(14 * i, 14, 14 * i, 0, i + 1));
				}
				else
				{
					myPinout.AppendChild(svg.createPinLine(14 * i, - 42, 14 * i, - 28, i + 1));
				}
			}
			
			//Text;
			myText = svg.createText(3, 0, "courier new", 12, "black", "0");
			myPinout.AppendChild(myText);
			
			svg.SetActiveGraphic(myPinout);
		}
		
		public override void  sweepPins(double elapsedTime)
		{
			int belnonorVals = 0;
			for (int i = 0; i < myPinCount; i++)
			{
				int k;
				// Big reads pin 1 first, so pin 1 ends up as the most significant bit; Little
				// reads the last pin first. With 4 wired pins and only pin 1 high, Big gives
				// binary 1000 = 8 and Little gives 0001 = 1.
				if (endian)
				{
					k = i;
				}
				else
				{
					k = myPinCount - 1 - i;
				}
				// A missing pin is skipped without a shift, so it takes no bit position and the
				// value is built from the wired pins only.
				if (myInputPin[k] != null)
				{
					belnonorVals <<= 1;
					if (myInputPin[k].isHigh())
					{
						belnonorVals += 1;
					}
				}
				
			}
			
			// The text and the dirty flag change only when the value changes, so draw reports one
			// repaint per new value.
			if (this.myCurrentValue != belnonorVals)
			{
				this.myCurrentValue = belnonorVals;
				myText.Value = System.Convert.ToString(myCurrentValue);

                dirty = true;
            }
		}
		
		public override void  initialise()
		{
			ptyEndian = Properties.createProperty("Endian");
			ptyEndian.Description = "Direction of reading port";
			ptyEndian.Options.AddItem("Big");
			ptyEndian.Options.AddItem("Little");
			ptyEndian.Value = "Big";
			Properties.add(ptyEndian);
			
			ptyPinCount = Properties.createProperty("PinCount");
			ptyPinCount.Description = "Number of pins in the port";
			ptyPinCount.SetProperty("IsEditable", "true");
			ptyPinCount.Options.AddItem("4");
			ptyPinCount.Options.AddItem("8");
			ptyPinCount.Options.AddItem("16");
			ptyPinCount.Value = "8";
			Properties.add(ptyPinCount);
			
			ptyPin = Properties.createProperty("Pins");
			ptyPin.Description = "Position of the pins";
			ptyPin.Options.AddItem("top");
			ptyPin.Options.AddItem("bottom");
			ptyPin.Value = "bottom";
			Properties.add(ptyPin);
			
			initialised = true;
		}
		
		
		public override void  propertyChanged()
		{
			endian = getPropertyValueString("Endian", "Big").Equals("Big");
			
			// Pin count and pin side are read from the property objects, which exist only after
			// initialise; bit order is read by name and also works before that.
			if (initialised)
			{
				// A non-numeric entry keeps the current count, since the pin count is editable free text.
				int count;
				if (!System.Int32.TryParse(ptyPinCount.Value, out count))
					count = this.myPinCount;
				bool bottom = ptyPin.Value == "bottom";
				// The outline is redrawn only when the layout changes; an endian change alone
				// needs no redraw.
				if (count != this.myPinCount || pinBottom != bottom)
				{
					this.myPinCount = count;
					this.pinBottom = bottom;
					initSVGRenderer();
				}
				
			}
		}
		
		//update UI
		public override bool draw()
		{
			// Returns true once per change and clears the flag, so later draws without a new value
			// report nothing.
			bool ret = dirty;
			dirty = false;
			return ret;
		}
	}
}
