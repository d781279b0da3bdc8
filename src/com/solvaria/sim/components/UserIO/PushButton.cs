/*
 * Simulates a one-pin push button that flips state on each mouse press. mousePressed only sets
 * doToggle; the next step flips mySwitch, calls setOutput to drive or release the output pin
 * according to the contact type, and marks the graphic dirty so draw shows the pressed or released
 * frame. propertyChanged reads contact type, shape and colors, then rebuilds through
 * initSVGRenderer, which draws a grey base with four corner dots and then creates the two shape
 * frames. wirePins and ripUp reset the switch to released.
 */
namespace com.solvaria.sim.components.userio
{
	using com.solvaria.interfaces;
	using com.solvaria.svg.events;
	
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class PushButton : OpenBELNONORComponent
	{
		/// <summary>
		/// The button has a single pin, pin 1.
		/// </summary>
		private int myPinCount = 1;
		private int counter = 0;
		private bool myNormallyHigh = true;
		private int myWidth = 30, myHeight = 50;
		/// <summary>
		/// Chains to the two-argument constructor and then the three-argument one, which selects
		/// the circle shape.
		/// </summary>
		public PushButton() : this(true, "")
		{
		}

        /// <summary>
        /// Stores the bitmaps, an image offset and the size, and selects the image shape.
        /// </summary>
        public PushButton(IBitmap down, IBitmap up,
            int x1, int y1, int w, int h)
        {
            buttonDownImage = down;
            buttonUpImage = up;

            imageX1 = x1;
            imageY1 = y1;

            myWidth = w;
            myHeight = h;

            myButtonShape = PUSHBUTTON_SHAPE_IMAGE;
            myNormallyHigh = true;
        }
		
		public PushButton(bool normallyHigh, string pinName) : this(normallyHigh, pinName, PUSHBUTTON_SHAPE_CIRCLE)
		{
		}
		
		public PushButton(bool normallyHigh, string pinName, int shape)
		{
			myNormallyHigh = true;
			myPinName = pinName;
			myButtonShape = shape;
		}
		
		public PushButton(int x, int y)
		{
			myX = x;
			myY = y;
			myButtonShape = PUSHBUTTON_SHAPE_CIRCLE;
		}

		/// <summary>
		/// Horizontal offset applied to the base and to each of the six property-selectable shapes,
		/// but not to the image and default looks.
		/// </summary>
		private int center_shift = 5;
		
		/// <summary>
		/// These match the leading numbers of the Contact Type options. setOutput and wirePins
		/// switch on them.
		/// </summary>
		private const int TYPE_ON_VDD = 1;
		private const int TYPE_ON_GND = 2;
		private const int TYPE_MAKE_VDD = 3;
		private const int TYPE_MAKE_GND = 4;
		private const int TYPE_BREAK_VDD = 5;
		private const int TYPE_BREAK_GND = 6;
		
		/// <summary>
		/// Values 1 to 6 equal the leading numbers of the Button options; 7 has no option and is
		/// set only by the bitmap constructor, while propertyChanged sets myButtonShape from the
		/// Button property.
		/// </summary>
		public const int PUSHBUTTON_SHAPE_CIRCLE = 1;
		public const int PUSHBUTTON_SHAPE_SQUARE = 2;
		public const int PUSHBUTTON_SHAPE_LEFTARROW = 3;
		public const int PUSHBUTTON_SHAPE_RIGHTARROW = 4;
		public const int PUSHBUTTON_SHAPE_DOWNARROW = 5;
		public const int PUSHBUTTON_SHAPE_UPARROW = 6;
        public const int PUSHBUTTON_SHAPE_IMAGE = 7;
		
		internal IopenBELNONORXmlNode myPinout;
		internal IOpenBELNONORVoltage myOutputPin;
		internal IopenVBBSVGFrame myToggleOn, myToggleOff;
		/// <summary>
		/// Pressed state: true after an odd number of toggles since the last wiring or rip-up.
		/// </summary>
		private bool mySwitch;
		private bool myChanged;
		/// <summary>
		/// Set by step and ripUp, cleared by draw.
		/// </summary>
		private bool myDrawDirty;
		private IopenBELNONORXmlNode myText;
		private string myPinName;
		private int myButtonShape;
		private float myX, myY;
        private int imageX1, imageY1;

		public override int PinCount
		{
			get
			{
				return myPinCount;
			}
		}
		
		/// <summary>
		/// Set by mousePressed and consumed by the next step, so several presses before one step
		/// give a single toggle.
		/// </summary>
		private bool doToggle = false;
		
		/// <summary>
		/// Types 1 and 2 always drive the pin, high or low; Make types register this component as a
		/// source only while pressed (level 1 for VDD, 0 for GND) and leave the pin to other
		/// sources when released; Break types do the reverse. Any other contactType, such as the 0
		/// it holds before propertyChanged, changes nothing.
		/// </summary>
		private void setOutput()
		{
			if (myOutputPin != null)
			{
				switch (contactType)
				{
					case TYPE_ON_VDD: 
						if (mySwitch)
							myOutputPin.setHigh();
						else
							myOutputPin.setLow();
						break;
					
					case TYPE_ON_GND: 
						if (mySwitch)
							myOutputPin.setLow();
						else
							myOutputPin.setHigh();
						break;
					
					case TYPE_MAKE_VDD: 
						if (mySwitch)
							myOutputPin.RegisterAsVoltageSource(this, 1);
						else
							myOutputPin.UnRegisterAsVoltageSource(this);
						break;
					
					case TYPE_MAKE_GND: 
						if (mySwitch)
							myOutputPin.RegisterAsVoltageSource(this, 0);
						else
							myOutputPin.UnRegisterAsVoltageSource(this);
						break;
					
					case TYPE_BREAK_VDD: 
						if (mySwitch)
							myOutputPin.UnRegisterAsVoltageSource(this);
						else
							myOutputPin.RegisterAsVoltageSource(this, 1);
						break;
					
					case TYPE_BREAK_GND: 
						if (mySwitch)
							myOutputPin.UnRegisterAsVoltageSource(this);
						else
							myOutputPin.RegisterAsVoltageSource(this, 0);
						break;
					
				}
			}
		}
		
		public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
		{
			// Wiring always starts from the released state with no toggle pending.
			myOutputPin = portInterface.getPin(1);
			doToggle = false;
			mySwitch = false;
			
			if (myOutputPin != null)
			{
				// Only the two always-driving types register here, with an initial level;
				// setOutput then just sets it high or low. Type 1 registers at 0 and setOutput
				// calls setLow, so the pin reads low until the first press. For Make and Break
				// types setOutput registers, so a Break type becomes a source right at wiring.
				switch (contactType)
				{
					case TYPE_ON_VDD: 
						myOutputPin.RegisterAsVoltageSource(this, 0);
						break;
					
					case TYPE_ON_GND: 
						myOutputPin.RegisterAsVoltageSource(this, 1);
						break;
					
				}
				setOutput();
			}
		}
		
		/// <summary>
		/// Stays 0 until propertyChanged runs.
		/// </summary>
		private int contactType;
		
		private string colorPressed;
		private string colorNotPressed;
		
		public override void  initialise()
		{
			
			IopenBELNONORProperty ptyContactType = Properties.createProperty("Contact Type");
			ptyContactType.Value = "1. On=VDD, Off=GND";
			ptyContactType.Description = "Identifies the circuit type";
			ptyContactType.Options.AddItem("1. On=VDD, Off=GND");
			ptyContactType.Options.AddItem("2. On=GND, Off=VDD");
			ptyContactType.Options.AddItem("3. Make  VDD");
			ptyContactType.Options.AddItem("4. Make  GND");
			ptyContactType.Options.AddItem("5. Break VDD");
			ptyContactType.Options.AddItem("6. Break GND");
			Properties.add(ptyContactType);
			
			IopenBELNONORProperty ptyButtonShape = Properties.createProperty("Button");
			ptyButtonShape.Value = "1. circle";
			ptyButtonShape.Description = "The shape of the button";
			ptyButtonShape.Options.AddItem("1. circle");
			ptyButtonShape.Options.AddItem("2. square");
			ptyButtonShape.Options.AddItem("3. left arrow");
			ptyButtonShape.Options.AddItem("4. right arrow");
			ptyButtonShape.Options.AddItem("5. down arrow");
			ptyButtonShape.Options.AddItem("6. up arrow");
			Properties.add(ptyButtonShape);
			
			IopenBELNONORProperty ptyColorON = Properties.createProperty("ColorON");
			ptyColorON.Value = "blue";
			ptyColorON.Description = "A named SVG color to be used as the color of the button when pressed";
			ptyColorON.Options.AddItem("red");
			ptyColorON.Options.AddItem("green");
			ptyColorON.Options.AddItem("blue");
			ptyColorON.Options.AddItem("yellow");
			Properties.add(ptyColorON);
			
			IopenBELNONORProperty ptyColorOFF = Properties.createProperty("ColorOFF");
			ptyColorOFF.Value = "black";
			ptyColorOFF.Description = "A named SVG color to be used as the color of the button when not pressed";
			ptyColorOFF.Options.AddItem("black");
			ptyColorOFF.Options.AddItem("darkgrey");
			Properties.add(ptyColorOFF);
		}
		
		public override void  propertyChanged()
		{
			// All four values are read before the rebuild, because createDynamicGraphic uses the
			// shape and both colors.
			contactType = getPropertyValueInteger("Contact Type", 1);
			
			myButtonShape = getPropertyValueInteger("Button", 1);
			
			colorPressed = getPropertyValueString("ColorON", "blue");
			colorNotPressed = getPropertyValueString("ColorOFF", "darkgrey");
			
			initSVGRenderer();
			
			return ;
		}
		
		public override bool draw()
		{
			// Returns true only when it updated the frames.
			if (myDrawDirty)
			{
				myToggleOn.Visible = mySwitch;
				myToggleOff.Visible = !mySwitch;
				myDrawDirty = false;
				return true;
			}
			else
				return false;
		}
		
		public virtual void  createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
		{
			// The base is a 21-unit grey square starting center_shift right of myX; with myX=myY=0
			// it spans x 5 to 26 and y 0 to 21, and the four dots sit 3 units in from its corners,
			// at x 8 or 23 and y 3 or 18.
			pinout.AppendChild(svg.createRectangle(myX + center_shift, myY, 19 + 2, 19 + 2, "grey", "grey"));
			pinout.AppendChild(svg.createCircle(myX + center_shift + 3, myY + 3, 2, "black"));
			pinout.AppendChild(svg.createCircle(myX + center_shift + 21 - 3, myY + 3, 2, "black"));
			pinout.AppendChild(svg.createCircle(myX + center_shift + 3, myY + 21 - 3, 2, "black"));
			pinout.AppendChild(svg.createCircle(myX + center_shift + 21 - 3, myY + 21 - 3, 2, "black"));
			if (createPins)
			{
				// The pin line runs from (14,28) up to (14,21) at fixed coordinates, not shifted
				// by myX or myY.
				pinout.AppendChild(svg.createPinLine(14, 28, 14, 21, 1));
			}
		}
		
		public virtual void  createDynamicGraphic(IopenVBBSVG svg)
		{
			// Each case builds a pressed and an unpressed frame with the same geometry and
			// position, differing only in color, with the pressed one hidden.
			switch (myButtonShape)
			{
				
				case PUSHBUTTON_SHAPE_CIRCLE:  // 1
                    myToggleOn = svg.createFrame();
                    myToggleOn.append(svg.createCircle(0, 0, 7, colorPressed));
                    // 10.5 is half the 21-unit base, so the radius-7 circle is centered on it: at
                    // (15.5, 10.5) when myX=myY=0.
                    myToggleOn.translate(myX + center_shift + 10.5f, myY + 10.5f);
                    myToggleOn.Visible = false; //OFF by default
                    myToggleOff = svg.createFrame();
                    myToggleOff.append(svg.createCircle(0, 0, 7, colorNotPressed));
                    myToggleOff.translate(myX + center_shift + 10.5f, myY + 10.5f);
                    myToggleOff.Visible = true; //ON by default
					break;
				
				case PUSHBUTTON_SHAPE_SQUARE:  // 2
					myToggleOn = svg.createFrame();
					myToggleOn.append(svg.createRectangle(0, 0, 11.2f, 11.2f, colorPressed, colorPressed));
					// The 11.2-unit square starts at x 9.5 and y 4.9 for myX=myY=0, close to the
					// base's center.
					myToggleOn.translate(myX + center_shift + 3.5f + 1, myY + 4.9f);
					myToggleOn.Visible = false; //OFF by default
					
					myToggleOff = svg.createFrame();
					myToggleOff.append(svg.createRectangle(0, 0, 11.2f, 11.2f, colorNotPressed, colorNotPressed));
					myToggleOff.translate(myX + center_shift + 3.5f + 1, myY + 4.9f);
					myToggleOff.Visible = true; //ON by default
					break;
				
				case PUSHBUTTON_SHAPE_LEFTARROW:  // 3
					myToggleOn = svg.createFrame();
					// Points are x,y pairs: the tip at (0,6) and the flat side at x 10, 12 units
					// tall; the other three arrows are the same triangle turned, each nudged by a
					// unit or two.
					myToggleOn.append(svg.createPolygon(new float[]{0, 6, 10, 0, 10, 12}, colorPressed, 1, colorPressed));
					myToggleOn.translate(myX + center_shift + 3.5f, myY + 4.9f - 1);
					myToggleOn.Visible = false; //OFF by default
					
					myToggleOff = svg.createFrame();
					myToggleOff.append(svg.createPolygon(new float[]{0, 6, 10, 0, 10, 12}, colorNotPressed, 1, colorNotPressed));
					myToggleOff.translate(myX + center_shift + 3.5f, myY + 4.9f - 1);
					myToggleOff.Visible = true; //ON by default
					break;
				
				case PUSHBUTTON_SHAPE_RIGHTARROW:  // 4
					myToggleOn = svg.createFrame();
					myToggleOn.append(svg.createPolygon(new float[]{0, 0, 10, 6, 0, 12}, colorPressed, 1, colorPressed));
					myToggleOn.translate(myX + center_shift + 3.5f + 2, myY + 4.9f - 1);
					myToggleOn.Visible = false; //OFF by default
					
					myToggleOff = svg.createFrame();
					myToggleOff.append(svg.createPolygon(new float[]{0, 0, 10, 6, 0, 12}, colorNotPressed, 1, colorNotPressed));
					myToggleOff.translate(myX + center_shift + 3.5f + 2, myY + 4.9f - 1);
					myToggleOff.Visible = true; //ON by default
					break;
				
				case PUSHBUTTON_SHAPE_DOWNARROW:  // 5
					myToggleOn = svg.createFrame();
					myToggleOn.append(svg.createPolygon(new float[]{0, 0, 6, 10, 12, 0}, colorPressed, 1, colorPressed));
					myToggleOn.translate(myX + center_shift + 3.5f, myY + 4.9f + 1);
					myToggleOn.Visible = false; //OFF by default
					
					myToggleOff = svg.createFrame();
					myToggleOff.append(svg.createPolygon(new float[]{0, 0, 6, 10, 12, 0}, colorNotPressed, 1, colorNotPressed));
					myToggleOff.translate(myX + center_shift + 3.5f, myY + 4.9f + 1);
					myToggleOff.Visible = true; //ON by default
					break;
				
				case PUSHBUTTON_SHAPE_UPARROW:  // 6
					myToggleOn = svg.createFrame();
					myToggleOn.append(svg.createPolygon(new float[]{0, 10, 6, 0, 12, 10}, colorPressed, 1, colorPressed));
					myToggleOn.translate(myX + center_shift + 3.5f, myY + 4.9f - 1);
					myToggleOn.Visible = false; //OFF by default
					
					myToggleOff = svg.createFrame();
					myToggleOff.append(svg.createPolygon(new float[]{0, 10, 6, 0, 12, 10}, colorNotPressed, 1, colorNotPressed));
					myToggleOff.translate(myX + center_shift + 3.5f, myY + 4.9f - 1);
					myToggleOff.Visible = true; //ON by default
					break;

                // Draws a 35-unit red square labelled ON and a dark red one labelled OFF; myText
                // keeps the ON label node.
                case PUSHBUTTON_SHAPE_IMAGE:

                    myToggleOn = svg.createFrame();
                    myToggleOn.append(svg.createRectangle(0, 0, 35, 35, "red", "red"));
                    myText = svg.createText(7, 14, "arial", 10, "grey", "ON");
                    myToggleOn.append(myText);
                    myToggleOn.translate(myX + 3.5f, myY + 3.5f);
                    myToggleOn.Visible = false; //OFF by default

                    myToggleOff = svg.createFrame();
                    myToggleOff.append(svg.createRectangle(0, 0, 35, 35, "darkred", "darkred"));
                	myToggleOff.append(svg.createText(7, 14, "arial", 10, "white", "OFF"));
                    myToggleOff.translate(myX + 3.5f, myY + 3.5f);
                    myToggleOff.Visible = true; //ON by default

                    break;
                // Any shape number outside 1 to 7, including 0, gets the same look as the image
                // shape.
                default: 
                    myToggleOn = svg.createFrame();
                    myToggleOn.append(svg.createRectangle(0, 0, 35, 35, "red", "red"));
                    myText = svg.createText(7, 14, "arial", 10, "grey", "ON");
                    myToggleOn.append(myText);
                    myToggleOn.translate(myX + 3.5f, myY + 3.5f);
                    myToggleOn.Visible = false; //OFF by default

                    myToggleOff = svg.createFrame();
                    myToggleOff.append(svg.createRectangle(0, 0, 35, 35, "darkred", "darkred"));
                    myToggleOff.append(svg.createText(7, 14, "arial", 10, "white", "OFF"));
                    myToggleOff.translate(myX + 3.5f, myY + 3.5f);
                    myToggleOff.Visible = true; //ON by default
                    break;
			}
		}
		
		public override void  initSVGRenderer()
		{
			IopenVBBSVG svg = SVG;
			// Without an SVG host nothing is built and the frames keep their previous values.
			if (svg != null)
			{
				this.myPinout = svg.createGroup();
				createStaticGraphic(svg, myPinout, true);
				svg.SetActiveGraphic(myPinout);
				createDynamicGraphic(svg);
			}
		}
		
		public override double step(double stepTime, IopenBELNONORStepInfo info)
		{
			// Each press flips the state, so the button latches: with type 3 the first press
			// registers this component as a VDD source and the second unregisters it.
			if (doToggle)
			{
				myDrawDirty = true;
				doToggle = false;
				mySwitch = !mySwitch;
				setOutput();
				myChanged = true;
				myDrawDirty = true;
				counter++;
				return 0;
			}
			else
				return 0.1;
		}
		
		public override bool mousePressed(MouseEvent e)
		{
			doToggle = true;
			return true;
		}
		
		/// <summary>
		/// Clicks are ignored, so one press toggles only once, through mousePressed.
		/// </summary>
		public override void  mouseClicked(MouseEvent e)
		{
		}
		
		public override void  ripUp()
		{
			// After the base rip-up the switch is released and a redraw is requested; the output
			// pin is not changed here.
			base.ripUp();
			myDrawDirty = true;
			mySwitch = false;
		}

        IBitmap buttonDownImage, buttonUpImage;
	}
}
