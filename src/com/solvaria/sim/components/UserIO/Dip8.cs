/*
 * Models a row of toggle switches whose states each drive one output pin high or low. Switch
 * states live in mySwitch, and the DIP property holds them packed into one integer:
 * propertyChanged reads that integer in and halt writes it back. A mouse press flips a switch,
 * updates its pin and knob at once, and sets noredraw so that the next propertyChanged call is
 * skipped. wirePins must run before step or mousePressed can drive pins. Knobs move only after
 * createDynamicGraphic has built their frames.
 */
namespace com.solvaria.sim.components.userio
{
	using System;
	using com.solvaria;
	using com.solvaria.interfaces;
	using com.solvaria.svg.events;
	using System.Runtime.InteropServices;
	
	
	[ComVisible(true)]
	public class Dip8 : OpenBELNONORComponent
	{
		
		internal IopenBELNONORXmlNode myPinout;
		
		internal IOpenBELNONORVoltage[] myOutputPin;
		
		internal IopenVBBSVGFrame[] myDIPSwitch;
		
		/// <summary>
		/// One entry per switch, true meaning on. Reallocating it, in the constructor or on a
		/// pin-count change, clears every switch.
		/// </summary>
		private bool[] mySwitch;
		
		private float myX;
		private float myY;
		
		internal bool dirty;
		
		internal IopenBELNONORProperty p;
		
		internal IopenBELNONORProperty ptyOn;
		
		internal IopenBELNONORProperty ptyPins;
		
		internal IopenBELNONORProperty ptyPinCount;
		private int myPinCount = 8;
		
		internal bool pinBottom;
		
		/// <summary>
		/// True when the On State property is not HIGH. Each pin's level is its switch state XOR
		/// this flag.
		/// </summary>
		internal bool normallyHigh;
		
		internal bool initialised;
		
		/// <summary>
		/// Set by mousePressed so that the next propertyChanged returns at once. This keeps the DIP
		/// property value, which is only updated in halt, from overwriting the switches just
		/// toggled.
		/// </summary>
		internal bool noredraw;
		
		/// <summary>
		/// Switch 0 is the most significant of myPinCount bits. Example: with 3 pins and switches
		/// on, off, on, the getter returns binary 101, which is 5.
		/// </summary>
		private int SwitchArray
		{
			get
			{
				int result = 0;
				
				for (int i = 0; i < myPinCount; i++)
				{
					result = result << 1;
					if (mySwitch[i])
					{
						result = result + 1;
					}
				}
				return result;
			}			
			// Unpacks from the least significant bit up into the last switch first, matching
			// the getter; with 8 pins, 128 sets switch 0.
			set
			{
				for (int i = myPinCount - 1; i >= 0; i--)
				{
					mySwitch[i] = ((value & 1) == 1);
					postionDIP(i);
					value >>= 1;
				}
			}			
		}
		
		public override int PinCount
		{
			get
			{
				return myPinCount;
			}
			
		}
		public Dip8(int pinCount, int x, int y) : this(pinCount)
		{
			this.myX = x;
			this.myY = y;
		}
		public Dip8() : this(8)
		{
		}
		/// <summary>
		/// The pin count fixes the switch array length. myX and myY stay 0 unless the
		/// three-argument constructor sets them.
		/// </summary>
		public Dip8(int pinCount)
		{
			this.myPinCount = pinCount;
			mySwitch = new bool[myPinCount];
			
		}
		
		public override void  initialise()
		{
			initialised = true;
			p = Properties.createProperty("DIP");
			p.Value = "0";
			p.Description = "DIP Settings";
			Properties.add(p);
			
			ptyOn = Properties.createProperty("On State");
			ptyOn.Value = "HIGH";
			ptyOn.Description = "HIGH means switch to Vcc, normally pulled low. LOW means switch to Gnd, normally pulled High";
			ptyOn.Options.AddItem("HIGH");
			ptyOn.Options.AddItem("LOW");
			Properties.add(ptyOn);
			
			ptyPins = Properties.createProperty("Pins");
			ptyPins.Value = "bottom";
			ptyPins.Description = "Position of the Pins";
			ptyPins.Options.AddItem("bottom");
			ptyPins.Options.AddItem("top");
			Properties.add(ptyPins);
			
			ptyPinCount = Properties.createProperty("PinCount");
			ptyPinCount.Value = System.Convert.ToString(myPinCount);
			ptyPinCount.Description = "Numer of Pins";
			ptyPinCount.SetProperty("IsEditable", "true");
			// PinCount offers only 1 to 8 but is marked editable, so propertyChanged can receive
			// other values.
			for (int i = 1; i < 9; i++)
			{
				ptyPinCount.Options.AddItem(System.Convert.ToString(i));
			}
			Properties.add(ptyPinCount);
		}
		
		public override void  propertyChanged()
		{
			try
			{
				if (noredraw)
				{
					noredraw = false;
					return ;
				}
				
				bool flag = false;
				int newPinCount = int.Parse(ptyPinCount.Value);
				
				if (newPinCount != myPinCount)
				{
					// Negative counts and counts over 100 fall back to 1. Zero passes through and
					// leaves no switches.
					if (newPinCount < 0 || newPinCount > 100)
					{
						newPinCount = 1; // Default value
					}
					myPinCount = newPinCount;
					mySwitch = new bool[myPinCount];
					flag = true;
				}
				
				bool old = pinBottom;
				
				pinBottom = (ptyPins.Value == "bottom");
				
				if (flag || old != pinBottom)
				{
					// The renderer is rebuilt before SwitchArray is applied, so postionDIP moves
					// the newly created knob frames rather than the discarded ones.
					initSVGRenderer();
				}
				
				// If any value in this call fails to parse, the exception goes to the empty catch
				// and the remaining steps are skipped.
				SwitchArray = int.Parse(p.Value);
			}
			catch (System.Exception)
			{
			}
			
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			myOutputPin = new IOpenBELNONORVoltage[myPinCount];
			
			// Example: On State LOW gives normallyHigh true, so an off switch registers level 1
			// and an on switch level 0.
			normallyHigh = !(ptyOn.Value.Equals("HIGH"));
			
			// Port pins are numbered from 1 while the arrays start at 0. An unwired pin leaves a
			// null entry, which driveAll and mousePressed skip.
			for (int i = 1; i <= myPinCount; i++)
			{
				if (portInterface.isAWiredPin(i))
				{
					myOutputPin[i - 1] = portInterface.getPin(i);
					if (mySwitch[i - 1] ^ normallyHigh)
					{
						myOutputPin[i - 1].RegisterAsVoltageSource(this, 1);
					}
					else
					{
						myOutputPin[i - 1].RegisterAsVoltageSource(this, 0);
					}
				}
			}
		}
		
		/// <summary>
		/// Each switch takes a 14-unit column, and the body starts at myX - 7, is 14 * myPinCount
		/// wide and 49 tall, and ends at myY. Each column gets a grey slot and a pin line numbered
		/// i + 1. The line is drawn below myY when pinBottom is set and above the body otherwise.
		/// </summary>
		public virtual void  createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
		{
			float topGround = myY - 49f;
			pinout.AppendChild(svg.createRectangle(myX - 7f, topGround, 14f * myPinCount, 49f, "darkred", "darkred"));
			
			for (int i = 0; i < myPinCount; i++)
			{
				float y = myY - 36.4f;
				pinout.AppendChild(svg.createRectangle(myX - 4.6666665f + 14 * i, y, 9.38f, 24.5f, "grey", "grey"));
				pinout.AppendChild(svg.createRectangle(myX - 4.6666665f + 14 * i, y, 1f, 24.5f, "darkgrey", "darkgrey"));
				if (createPins)
				{
					if (pinBottom)
					{
						pinout.AppendChild(svg.createPinLine(myX + 14 * i, myY + 14, myX + 14 * i, myY, i + 1));
					}
					else
					{
						pinout.AppendChild(svg.createPinLine(myX + 14 * i, (topGround - 14) + 7, 14 * i, topGround, i + 1));
					}
				}
			}
			pinout.AppendChild(svg.createText(myX - 6, myY - 38.5f, "arial", 6, "white", "ON"));
			
		}
		
		public virtual void  createDynamicGraphic(IopenVBBSVG svg)
		{
            // Each knob is a 7x7 white frame, which postionDIP then places according to its
            // switch's current state.
            myDIPSwitch = new IopenVBBSVGFrame[myPinCount];
            for (int i = 0; i < myPinCount; i++)
            {
				myDIPSwitch[i] = svg.createFrame();
				myDIPSwitch[i].append(svg.createRectangle(myX, myY, 7f, 7f, "white", "white"));
                myDIPSwitch[i].Visible = true;
				postionDIP(i);
            }
		}
		
		public override void  initSVGRenderer()
		{
            IopenVBBSVG mySvg = this.SVG;

            // Create static graphic
            myPinout = mySvg.createGroup();
            createStaticGraphic(mySvg, myPinout, true);
            mySvg.SetActiveGraphic(myPinout);
            
            // create dynamic graphic
			createDynamicGraphic(mySvg);
		}
		
		public override void  sweepPins(double elapsedTime)
		{
		}
		
		/// <summary>
		/// Does nothing until wirePins has built myOutputPin, and skips any pin left unwired.
		/// </summary>
		private void  driveAll()
		{
			for (int i = 0; i < myPinCount; i++)
			{
				if (myOutputPin != null && myOutputPin[i] != null)
				{
					myOutputPin[i].BooleanVoltage = (mySwitch[i] == normallyHigh);
					myOutputPin[i].BooleanVoltage = mySwitch[i] ^ normallyHigh;
				}
			}
		}
		
		public override double step(double timeStep, IopenBELNONORStepInfo info)
		{
			// Pins are redriven on every step, and the step info is told that the component never
			// changes by itself.
			driveAll();
			info.notifyNeverChanges();
			return 0;
		}
		
		/// <summary>
		/// A knob sits 35 units up when on and 21 up when off, shifted 14 units per switch. The
		/// null checks let SwitchArray be set before createDynamicGraphic has made the frames.
		/// </summary>
		private void  postionDIP(int index)
		{
			if (myDIPSwitch != null && myDIPSwitch[index] != null)
			{
				if (mySwitch[index])
				{
					myDIPSwitch[index].translate(index * 14 - 3, -35);
				}
				else
				{
					myDIPSwitch[index].translate(index * 14 - 3, -21);
				}
			}
		}
		
		public override bool mousePressed(MouseEvent e)
		{
			// The position has 7 and myX subtracted, then is divided into 14-unit columns.
			// Example: with myX 0, e.X 40 gives x 33 and switch 2. x must be strictly between 0
			// and 14 * myPinCount.
			int x = e.X - 7;
			if (myX != 0)
				x -= (int) myX;
			if (x > 0 && x < myPinCount * 14)
			{
				
				int channel = x / 14;
				
				mySwitch[channel] = !mySwitch[channel];
				dirty = true;
				
				if (myOutputPin != null && myOutputPin[channel] != null)
				{
					myOutputPin[channel].BooleanVoltage = mySwitch[channel] ^ normallyHigh;
				}
				postionDIP(channel);

				noredraw = true;
			}
			// dirty stays true until draw clears it, so a press that misses every switch still
			// returns true after an undrawn toggle.
			return dirty;
		}
		
		public override void  halt()
		{
			// Stores the current switches in the same packed form that propertyChanged reads.
			p.Value = System.Convert.ToString(SwitchArray);
		}
		public override bool draw()
		{
			// Reports a pending redraw once, then clears it until the next toggle.
			if (dirty)
			{
				dirty = false;
				return true;
			}
			return false;
		}
	}
}
