using System;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.svg.utils
{
	// A more generic class for communicating with the SVGBreadboard.
    //<summary>A generic class for PassiveDevices</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PassiveChip
	{
		
		//<summary>styles of passive chips</summary>
		public const int STYLE_DIP=1;
		public const int STYLE_SCHEMATIC=2;
		
        /// <summary>
        /// Created empty through the public parameterless constructor, which COM clients need.
        /// beginSVG must run before pins are added or SVG is built.
        /// </summary>
        private Pin[] myPins = null;     // sized by the pin count given to beginSVG
		private string myName;
		private int myStyle;
		private int myPinCount = 0;
		private int mydeviceFontSize;
		private int myPinFontSize;
		private int myHeight;
		private int myWidth;
		private string image = null;
		private int imageHeight;
		private int imageWidth;
		
		//<summary> return the DIP Name eg.  dip4, dip14... </summary>
		private string DIPName
		{
			get
			{
				// Also the id of the shared body definition, so all chips with the same pin count
				// reuse one body.
				return "dip"+BELNONORConverter.ToString(myPinCount);
			}
		}
		
		//<summary> return the svg for the DIP pins </summary>
		private string DIPPinSVG
		{
			get
			{
			    SVGStringBuilder aBuf=new SVGStringBuilder();
			    aBuf.add("<g id=|pindip|>", 0);
				aBuf.add("<rect x=|0| y=|0| width=|6| height=|14| stroke=|black| stroke-width=|1| fill=|white|/>", 1);
				aBuf.add("<rect x=|1| y=|1| width=|4| height=|2| stroke=|grey| stroke-width=|1| fill=|grey|/>", 1);
				aBuf.add("<rect x=|1| y=|4| width=|4| height=|2| stroke=|lightgrey| stroke-width=|1| fill=|lightgrey|/>", 1);
			    aBuf.add("</g>", 0);
			    return aBuf.ToSvg();
			}
		}
		// <summary> returns the svg for a the DIP body both the front and back </summary>
		private string DIPSVG
		{
			get
			{
			    SVGStringBuilder aBuf=new SVGStringBuilder();
			    aBuf.add("<g id=|"+DIPName+"| stroke=|black| fill=|black|>", 0);
				// Body length is 14 per pin pair plus 7. 14*myPinCount is multiplied before
				// dividing, so 14 pins give 98+7=105 and 5 pins give 35+7=42.
				aBuf.add("<rect x=|-7| y=|14| width=|" + BELNONORConverter.ToString(14*myPinCount/2+7) + "| height=|" + BELNONORConverter.ToString(42) +"| stroke=|black| fill=|grey|/>", 1);
				aBuf.add("<circle cx=|2| cy=|47| r=|4| stroke=|black| />", 1);
				aBuf.add("<path d=|M-7,30 a5,5 1 1,1 0,10 z| fill=|lightgrey| />", 1);
				// Draws one upper and one lower leg per pair. With an odd pin count the last pin
				// gets no leg, since myPinCount/2 truncates.
				for (int i=0; i< myPinCount/2; i++)
				{
					// Rotating by 180 flips the 6x14 leg about its origin, so the +6 shift puts it
					// over x 14i..14i+6, above the body top at y=14. The lower leg hangs from the
					// body bottom at y=56.
					aBuf.add(" <use transform=|translate(" + BELNONORConverter.ToString(14*i+6)+ ",14) rotate(180)| xlink:href=|#pindip|/>", 1);
					aBuf.add(" <use transform=|translate(" + BELNONORConverter.ToString(14*i)+ ",56)| xlink:href=|#pindip|/>", 1);
				}
				aBuf.add("</g>", 0);
				return aBuf.ToSvg();
			}
		}
		//<summary> returns the svg to place a DIP with variable name and pins </summary>
		private string DIPDeviceSVG
		{
			get
			{
			    SVGStringBuilder aBuf=new SVGStringBuilder();
				aBuf.add(0, "<g id=|" + myName + "| font-family=|Times New Roman|  font-size=|"+ BELNONORConverter.ToString(myPinFontSize)+"| stroke=|black|>");
				// Must match DIPName, the id under which SubmitDIP stores the body definition.
				aBuf.add(0, "<use x=|0| y=|0| xlink:href=|#dip" + BELNONORConverter.ToString(myPinCount) + "|/>");
				aBuf.add(0, "<text x=|3| y=|40| font-family=|Times New Roman| font-size=|" + BELNONORConverter.ToString(mydeviceFontSize) + "| stroke=|white| fill=|white|>" + myName + "</text>");
				aBuf.add(0, DIPPinoutSVG);
				aBuf.add(0,"</g>");
				return aBuf.ToSvg();
			}
		}
		
		//<summary>returns the svg to place a Schematic to place a DIP and pins</summary>
		public string SchematicDeviceSVG
		{
			get
			{
			    SVGStringBuilder aBuf=new SVGStringBuilder();
				aBuf.add(0, "<g id=|" + myName + "| font-family=|Times New Roman|  font-size=|"+ BELNONORConverter.ToString(myPinFontSize)+"| stroke=|black|>");
				// The box starts at y=-14, so a side pin of order 1, placed at y=0, sits one
				// 14-unit step below the top edge.
				aBuf.add(0, "<rect x=|0| y=|" + BELNONORConverter.ToString(-14) + "| width=|" + BELNONORConverter.ToString(14*myWidth) + "| height=|" + BELNONORConverter.ToString((14*myHeight)) + "| stroke=|darkvbb| fill=|belnonor| />");
				if(image != null)
				{
					// Centres the image in the box. Width 5 and image width 40 give
					// x=(70-40)/2=15. The -14 in y allows for the box top at y=-14, so height 9
					// and image height 60 give y=33-14=19.
					int x = (14*myWidth-imageWidth)/2;
					int y = (14*myHeight-imageHeight)/2-14;
					aBuf.add(0, "<image x=|"+x+"| y=|"+y+"| width=|"+imageWidth+"| height=|"+imageHeight+"| xlink:href=|"+image+"| />");
				}
				// The chip name sits 14 units above the box top.
				aBuf.add(0, "<text x=|0| y=|" + BELNONORConverter.ToString(-28) + "| font-family=|Times New Roman| font-size=|" + BELNONORConverter.ToString(mydeviceFontSize) + "| stroke=|black| fill=|black|>" + myName + "</text>");
				aBuf.add(0, SchematicPinoutSVG);
				aBuf.add(0,"</g>");
				return aBuf.ToSvg();
			}
		}
		
		//<summary>style1 dot pinout </summary>
		private string DIPPinoutSVG
		{
			get
			{
			    SVGStringBuilder aBuf=new SVGStringBuilder();
				for (int i=1; i<=myPinCount; i++)
				{
					if(myPins[i] != null)
                    {
                        // Note the argument order: h receives 14*myWidth and w receives the length
                        // of one pin row. For example, 14 pins with the default width 5 give h=70
                        // and w=98.
                        aBuf.add(myPins[i].getSVGStyle1(1, myWidth*14, 14*myPinCount/2, i), 1);
                    }
				}
				return aBuf.ToSvg();
			}
		}
		
		//<summary>style2 line pinout</summary>
		private string SchematicPinoutSVG
		{
			get
			{
			    SVGStringBuilder aBuf=new SVGStringBuilder();
				for (int i=1; i<=myPinCount; i++)
				{
					if(myPins[i] != null)
                    {
                        // h is half the box height. The default 14-pin box is 9 high, so
                        // h=14*9/2=63, and w=70.
                        aBuf.add(myPins[i].getSVGStyle2(1, 14*myHeight/2, myWidth*14, i), 1);
                    }
				}
				return aBuf.ToSvg();
			}
		}
		
		//<summary>Default constructor</summary>
		public PassiveChip()
		{
			
		}

		//<summary>Will Set the chips name and pincount consumes ram.</summary>
		public virtual void  beginSVG(string name, int Style, int pinCount)
		{
			// Default box height is 2 plus one row per pin pair, so 16 pins give 10. Default width
			// is 5, pin font 14 and chip name font 7.
			beginSVG(name, Style, pinCount, 14, 7, (2+pinCount/2), 5);
		}

		//<summary>Will Set the chips name and pincount consumes ram.</summary>
		public virtual void  beginSVG(string name, int style, int pinCount, int pinFontSize, int deviceFontSize)
		{
			beginSVG(name, style, pinCount, pinFontSize, deviceFontSize, (2+pinCount/2), 5);
		}
		//<summary>Will Set the chips name and pincount consumes ram.</summary>
		public virtual void  beginSVG(string name, int Style, int pinCount, int pinFontSize, int deviceFontSize, int height, int width)
		{
			myName = name;
			myStyle = Style;
			// Pins are numbered from 1, so slot 0 stays empty. addPin with a number above pinCount
			// throws IndexOutOfRangeException, and addPin before any beginSVG throws
			// NullReferenceException.
			myPins = new Pin[pinCount+1];
			myPinCount = pinCount;
			myPinFontSize = pinFontSize;
			mydeviceFontSize = deviceFontSize;
			myHeight = height;
			myWidth = width;
		}
		/// <summary>
		/// Only the schematic style draws the image; DIP output ignores it.
		/// </summary>
		public void addImage(string imageName, int width, int height)
		{
			image = imageName;
			imageHeight = height;
			imageWidth = width;
		}
		//<summary>Adds a pin to the devices.</summary>
		public virtual void  addPin(string pinName, int quadrant, int order, int pinNumber)
		{
			// The pin style is fixed from the chip style at the time of the call, so beginSVG must
			// come before addPin.
			if(myStyle == STYLE_SCHEMATIC)
				myPins[pinNumber] = new Pin(pinName, quadrant, order, Pin.STYLE_SCHEMATIC);
			else
				myPins[pinNumber] = new Pin(pinName, quadrant, order);
		}
		
		//<summary>handy routine to add the pins either as an array</summary>
		public virtual void  addPins(string[] pins, int quadrant, int startOrder, int startPinNumber)
		{
			for (int i=0; i<pins.Length; i++)
			{
				addPin(pins[i], quadrant, i+startOrder, i+startPinNumber);
			}
		}
		
		//<summary>submits the SVG to the passed SVGController </summary>
		public virtual void  SubmitSVG(com.solvaria.interfaces.IopenVBBSVG svg)
		{
			
		    // A style other than STYLE_DIP or STYLE_SCHEMATIC submits nothing.
		    switch (myStyle)
            {
		    case STYLE_DIP:
		        SubmitDIP(svg);
		        break;
		    case STYLE_SCHEMATIC:
    		    submitSchematic(svg);
	    	    break;
		    }
		}
		
		//<summary>submits the SVG to the passed SVGController as a standard DIP chip</summary>
		public virtual void  SubmitDIP(com.solvaria.interfaces.IopenVBBSVG svg)
		{
			// add this if the pin def dont already exists
			if (!svg.defExists("pindip"))
			{
				svg.appendDef("pindip", svg.createGroup(DIPPinSVG));
			}
			// Each shared definition is appended only once per surface. Both must exist before the
			// device group that refers to them is made active.
			if (!svg.defExists(DIPName))
			{
				svg.appendDef(DIPName, svg.createGroup(DIPSVG));
			}
			svg.SetActiveGraphic(svg.createGroup(DIPDeviceSVG));
		}
		
		//<summary>submits the SVG to the passed SVGController as a standard Schematic chip</summary>
		public virtual void  submitSchematic(com.solvaria.interfaces.IopenVBBSVG svg)
		{
			svg.SetActiveGraphic(svg.createGroup(SchematicDeviceSVG));
		}
	}
	
	
	/// <summary>A class to manage and hold pin attributes. </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
    public class Pin
	{
		//<summary>Orientations available for pins</summary>
		public const string ORIENTATION_TOP_RIGHT="top-right";
		public const string ORIENTATION_TOP_LEFT="top-left";
		public const string ORIENTATION_BOTTOM_LEFT="bottom-left";
		public const string ORIENTATION_BOTTOM_RIGHT="bottom-right";
		public const string ORIENTATION_TOP_CENTER="top-center";
		public const string ORIENTATION_BOTTOM_CENTER="bottom-center";
		
		/// <summary>
		/// The IDs do not follow the order of the orientations array, so an index into that array
		/// is not an ID.
		/// </summary>
		public const int ORIENTATION_TOP_RIGHT_ID=1;
		public const int ORIENTATION_TOP_LEFT_ID=2;
		public const int ORIENTATION_BOTTOM_LEFT_ID=3;
		public const int ORIENTATION_BOTTOM_RIGHT_ID=4;
		public const int ORIENTATION_TOP_CENTER_ID=5;
		public const int ORIENTATION_BOTTOM_CENTER_ID=6;
		public static readonly int DEFAULT_ORIENTATION_ID=3;
		
		//<summary>Styles of pin indicators available</summary>
		public static readonly string[] styles = new string[]{"num-dot", "dot", "stick", "dot-stick"};
		/// <summary>
		/// Style IDs 1 to 4 are the 1-based positions of the names in styles.
		/// </summary>
		public const int STYLE_NUMBERED_DOT=1;
		public const int STYLE_DOT=2;
		public const int STYLE_STICK=3;
		public const int STYLE_DOT_STICK=4;
		public const int STYLE_SCHEMATIC=5;
		public static readonly int DEFAULT_STYLE=STYLE_NUMBERED_DOT;
		
		//<summary>Valid orientations, for initialization</summary>
		public static readonly string[] orientations = new string[] {ORIENTATION_TOP_LEFT, ORIENTATION_TOP_RIGHT, ORIENTATION_TOP_CENTER, ORIENTATION_BOTTOM_LEFT, ORIENTATION_BOTTOM_RIGHT, ORIENTATION_BOTTOM_CENTER};
		internal string myName;
		internal int myOrientation;
		internal int myOrder;
		internal int myStyle;
		
		
		//<summary>Static method to return orientation from a name</summary>
		public static int  getOrientation(string name)
		{
			// name.Equals throws NullReferenceException on a null name. Matching is
			// case-sensitive, and any unknown name falls back to the default.
			if (name.Equals(ORIENTATION_TOP_LEFT))
				return ORIENTATION_TOP_LEFT_ID;
			else if (name.Equals(ORIENTATION_TOP_RIGHT))
				return ORIENTATION_TOP_RIGHT_ID;
			else if (name.Equals(ORIENTATION_TOP_CENTER))
				return ORIENTATION_TOP_CENTER_ID;
			else if (name.Equals(ORIENTATION_BOTTOM_LEFT))
				return ORIENTATION_BOTTOM_LEFT_ID;
			else if (name.Equals(ORIENTATION_BOTTOM_RIGHT))
				return ORIENTATION_BOTTOM_RIGHT_ID;
			else if (name.Equals(ORIENTATION_BOTTOM_CENTER))
				return ORIENTATION_BOTTOM_CENTER_ID;
			return DEFAULT_ORIENTATION_ID;
		}
		
		//<summary>Static method to return style from a name</summary>
		public static int getStyle(string name)
		{
			// The same null and fallback rules apply. STYLE_SCHEMATIC has no name here, so it can
			// only be passed in as a number.
			if (name.Equals("num-dot"))
				return STYLE_NUMBERED_DOT;
			else if (name.Equals("dot"))
				return STYLE_DOT;
			else if (name.Equals("stick"))
				return STYLE_STICK;
			else if (name.Equals("dot-stick"))
				return STYLE_DOT_STICK;
			return DEFAULT_STYLE;
		}
		
		//<summary>Constructs Pin</summary>
		public Pin(string name, int orientation, int order, int style)
		{
			myName = name;
			myOrientation = orientation;
			myOrder = order;
			myStyle = style;
		}
		
		//<summary>Constructs Pin with default style</summary>
		public Pin(string name, int orientation, int order):this(name, orientation, order, DEFAULT_STYLE)
		{
		}
		
		//<summary>Returns SVG to draw a Pin</summary>
		public virtual string getSVGStyle1(int tabDepth, int h, int w, int pinNumber)
		{
			int x = 0;
			int y = 0;
			int nameX = 0;
			int nameY = 0;
			int orderY = 0;
            
            SVGStringBuilder aBuf=new SVGStringBuilder();
		    // A pin with order 0 or less returns an empty string and is not drawn.
		    if (myOrder >0)
		    {
			    aBuf.add(tabDepth, "<g id=|Pin-"+BELNONORConverter.ToString(pinNumber)+"|>");
			    switch (myOrientation)
			    {
				    case ORIENTATION_TOP_RIGHT_ID :
					    // Right-hand pins count leftward from the far edge: w=98 and order 3 give
					    // x=98-28=70.
					    x = w - 14*(myOrder - 1);
					    y = -14;
					    nameY = -3;
					    orderY = 0;
					    break;					
				    case ORIENTATION_TOP_LEFT_ID :
					    x = (14*(myOrder - 1));
					    y = -14;
					    nameY = -3;
					    orderY = 0;
					    break;
				    case ORIENTATION_BOTTOM_LEFT_ID :
					    x = (14*(myOrder - 1));
					    y = h + 14;
					    nameY = h + 10;
					    orderY = h;
					    break;
				    case ORIENTATION_BOTTOM_RIGHT_ID :
					    x = w - 14*(myOrder - 1);
					    y = h + 14;
					    nameY = h + 10;
					    orderY = h;
					    break;
				    case ORIENTATION_TOP_CENTER_ID :
					    x = w/2;
					    y = -14;
					    nameY = -3;
					    orderY = 0;
					    break;
				    case ORIENTATION_BOTTOM_CENTER_ID :
					    x = w/2;
					    y = h + 14;
					    nameY = h + 10;
					    orderY = h;
					    break;
			    }
			
			    // position the pin name if it is 2 digits instead of one
			    if (myName.Length == 2)
				    nameX = x - 7;
			    else
				    nameX = x - 3;
			
			    // now switch by selected style
			    switch (myStyle)
			    {
				    case 1 :
					    aBuf.add(tabDepth+1,"<circle cx=|"+BELNONORConverter.ToString(x)+"| cy=|"+BELNONORConverter.ToString(y)+"| r=|2| fill=|none|/>");
					    aBuf.add(tabDepth+1,"<text x=|"+BELNONORConverter.ToString(nameX)+"| y=|"+BELNONORConverter.ToString(nameY)+"|>"+myName+"</text>");
					    aBuf.add(tabDepth,"</g>");
					    break;
				    case 4 :
					    aBuf.add(tabDepth+1,"<circle cx=|"+BELNONORConverter.ToString(x)+"| cy=|"+BELNONORConverter.ToString(y)+"| r=|2| fill=|none|/>");
					    aBuf.add(tabDepth+1,"<line x1=|"+BELNONORConverter.ToString(x)+"| y1=|"+BELNONORConverter.ToString(y)+"| x2=|"+BELNONORConverter.ToString(x)+"| y2=|"+BELNONORConverter.ToString(orderY)+"| stroke=|1| />");
					    aBuf.add(tabDepth,"</g>");
					    break;
				    case 5:
					    aBuf.add(tabDepth+1,"<line x1=|"+BELNONORConverter.ToString(x)+"| y1=|"+BELNONORConverter.ToString(y)+"| x2=|"+BELNONORConverter.ToString(x)+"| y2=|"+BELNONORConverter.ToString(orderY)+"| stroke=|1| />");
					    aBuf.add(tabDepth+1,"<text x=|"+BELNONORConverter.ToString(nameX)+"| y=|"+BELNONORConverter.ToString(nameY)+"|>"+myName+"</text>");
					    aBuf.add(tabDepth,"</g>");
					    break;
			    }
		    }
		    return aBuf.ToSvg();
		}
		
		//<summary>Returns SVG to draw a Schematic Pin</summary>
		public virtual string getSVGStyle2(int tabDepth, int h, int w, int pinNumber)
		{
			int x1 = 0;
			int x2 = 0;
			int y2 = 0;
			int y1 = 0;
			int xx = 0;
			int xy = 0;
			int nx = 0;
			int ny = 0;
			// Gap in units between the box edge and a pin's name or number text.
			int textGap = 5;
			string nameWritingMode = "";
			string numberWritingMode = "";
			
			SVGStringBuilder aBuf=new SVGStringBuilder();
		    if (myOrder > 0)
		    {
			    aBuf.add(tabDepth, "<g id=|Pin-"+BELNONORConverter.ToString(pinNumber)+"|>");
			    switch (myOrientation)
			    {
				    case ORIENTATION_TOP_RIGHT_ID :
					    // pin components 
					    x1 = w + 28;
					    x2 = w;
					    y1 = 14*(myOrder - 1);
					    y2 = y1;
					    // Text anchored to the left of the box edge gets writing-mode rl. That is
					    // the name inside the box for right-side pins and the number outside it
					    // for left-side pins.
					    nameWritingMode = " writing-mode=|rl| ";
					    // pin name components
					    nx = x2+(-textGap);
					    ny = y1;
					    
					    // pin number components
					    xx = x2+(textGap);
					    xy = y1;
					    break;
				    case ORIENTATION_TOP_LEFT_ID :
					    // pin components 
					    x1 = -28;
					    x2 = 0;
					    y1 = 14*(myOrder - 1);
					    y2 = y1;
					    // pin name components
					    nx = x2+textGap;
					    ny = y1;
					    
					    // pin number components
					    numberWritingMode=" writing-mode=|rl| ";
					    xx = x2+(-textGap);
					    xy = y1;
					    break;
				    case ORIENTATION_BOTTOM_LEFT_ID :
					    // pin components 
					    x1 = -28;
					    x2 = 0;
					    y1 = h - (14*(myOrder - 1));
					    y2 = y1;
					    // pin name components
					    nx = x2+textGap;
					    ny = y1;
					    
					    // pin number components
					    numberWritingMode=" writing-mode=|rl| ";
					    xx = x2+(-textGap);
					    xy = y1;
					    break;
				    case ORIENTATION_BOTTOM_RIGHT_ID :
					    // pin components 
					    x1 = w + 28;
					    x2 = w;
					    // Counts upward from h: h=63 and order 2 give y=49.
					    y1 = h - (14*(myOrder - 1));
					    y2 = y1;
					    nameWritingMode = " writing-mode=|rl| ";
					    // pin name components
					    nx = x2+(-textGap);
					    ny = y1;
					    
					    // pin number components
					    xx = x2+textGap;
					    xy = y1;
					    break;
				    case ORIENTATION_TOP_CENTER_ID :
					    // pin components 
					    x1 = w/2;
					    x2 = x1;
					    // The line runs from 28 to 14 above y=0 and ends at the box top edge,
					    // y=-14.
					    y1 = -28;
					    y2 = -14;
					    nameWritingMode = " writing-mode=|rl| ";
					    // pin name components
					    nx = x2+textGap;
					    ny = (y1+24);
					    
					    // pin number components
					    xx = x2+textGap;
					    xy = (y1+12);
					    break;
				    case ORIENTATION_BOTTOM_CENTER_ID :
					    // pin components 
					    x1 = w/2;
					    x2 = x1;
					    y1 = h + 28;
					    y2 = h + 14;
					    nameWritingMode =" writing-mode=|rl| ";
					    // pin name components
					    nx = x2+textGap;
					    ny = (y1-21);
					    
					    // pin number components
					    xx = x2+textGap;
					    xy = y1;
					    break;
			    }
			    //output the line
			    aBuf.add(tabDepth+1, "<line x1=|" + BELNONORConverter.ToString(x1) + "| y1=|" + BELNONORConverter.ToString(y1) + "| x2=|" + BELNONORConverter.ToString(x2) + "| y2=|" + BELNONORConverter.ToString(y2) + "| stroke=|black| stroke-width=|1| />");
			    aBuf.add(tabDepth+1, "<text x=|"+BELNONORConverter.ToString(nx)+"| y=|"+BELNONORConverter.ToString(ny)+"| "+ nameWritingMode +">"+myName+"</text>");
			    // The pin number is drawn 2 units above the line in a 7-unit font.
			    aBuf.add(tabDepth+1, "<text font-size =|7| x=|" + BELNONORConverter.ToString(xx) + "| y=|" + BELNONORConverter.ToString(xy - 2) + "| " + numberWritingMode + ">" + BELNONORConverter.ToString(pinNumber) + "</text>");
			    aBuf.add(tabDepth, "</g>");
		    }
		    return aBuf.ToSvg();
		}
	}
	
	
}
namespace com.solvaria.svg.utils
{
    //<summary>implementation of the StringBuilder class</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SVGStringBuilder
	{
		
		const string tab1 = "\t";
		const string tab2 = "\t\t";
		const string tab3 = "\t\t\t";
		const string tab4 = "\t\t\t\t";
		
		private string tabs(int tabDepth)
		{
		    switch (tabDepth)
            {
		    case 0:
			    return "";
		    case 1:
			    return tab1;
		    case 2:
			    return tab2;
		    case 3:
			    return tab3;
		    case 4:
			    return tab4;
		    default:
			    // Depths above 4 add one tab per extra level. A negative depth also lands here and
			    // gets four tabs, since the loop then never runs.
			    string retVal = tab4;
			    for (int i = 4; i < tabDepth; i++)
				    retVal = retVal + tab1;
			    return retVal;
		    }
		}
		//<summary>add a string to the end of the buffer</summary>
		public virtual void  add(string addMe, int tabDepth)
		{
			// Both add overloads write the same line, indent first and CRLF last; only the
			// argument order differs.
			buf.Append(tabs(tabDepth) + addMe + "\r\n");
		}
		
		//<summary>add a string to the end of the buffer</summary>
		public virtual void  add(int tabDepth, string addMe)
		{
			buf.Append(tabs(tabDepth) + addMe + "\r\n");
		}
		
		//<summary>convert to svg string and return</summary>
		public string ToSvg()
		{
			// Markup is written with '|' in place of '"'. Every '|' in the buffer becomes a quote
			// here, including any '|' inside chip names, pin names or image paths.
			return buf.ToString().Replace('|', '"');
		}
		
		//<summary>the actual string buffer</summary>
		internal System.Text.StringBuilder buf = new System.Text.StringBuilder();
	}
	
}
namespace com.solvaria.svg.events
{
    //<summary>a list of mouse codes</summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MouseEvent
	{
		private int myX;
		private int myY;
		private int myButton;
		
          
		//<summary>returns the XPos of the mouse</summary>
		public virtual int X
		{
			get
			{
				return myX;
			}
			
		}
		//<summary>returns the YPos of the mouse</summary>
		public virtual int Y
		{
			get
			{
				return myY;
			}
			
		}
		//<summary>returns the Button that was pressed</summary>
		public virtual int Button
		{
			get
			{
				return myButton;
			}
		}
		
		/// <summary>Creates a new MouseEvent</summary>
		public MouseEvent(int x, int y, int button)
		{
			myX = x;
			myY = y;
			myButton = button;
		}
		//<summary>Allow shifting of the mouse painter area</summary>
		public virtual void  shift(int dx, int dy)
		{
			// Moves the point in place by the offset. int sums wrap silently in the default
			// unchecked context.
			myX = myX + dx;
			myY = myY + dy;
		}
		
	}
	
}
namespace com.solvaria.openBELNONOR
{
    using System.Linq;
    using System.Text;
    using com.solvaria.interfaces;

    /// <summary>
    /// Stub junction: it wires nothing and reports one pin. It returns null for the pin and for the
    /// wiring result, 0 from click and draw, and -1 from step_Renamed, and it discards any pin
    /// assigned.
    /// </summary>
    internal class OpenBELNONORJunction
	{
        public IopenBELNONORInterface parent;

        public Object openVBBwirePins(IOpenBELNONORVoltage[] pins, Object WiringErrors)
        {
            return null;
        }
        public void openBELNONORSweepPins()
        {
        }
        public int pinCount
        {
            get
            {
                return 1;
            }
        }
        public Object pin
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        public int click(Object x, Object y)
        {
            return 0;
        }
        public int step_Renamed(int steps)
        {
            return -1;
        }
        //<summary>Draw method called when redrawing may be required</summary>
        public Object draw(int destHdc, double x, double y, double width, double height, int Orientation, bool forceRedraw)
        {
            return 0;
        }
    }
	
}
