/*
 * One-pin voltmeter that shows the voltage on its pin as text. wirePins registers it as a voltage
 * sink, and each sweepPins call marks it dirty. draw then reads the pin voltage, rewrites the
 * dynamic text, and returns true only on those passes. initialise adds a Pin property (top or
 * bottom, default bottom) that places the pin circle, and later property changes rebuild the
 * graphic.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;


namespace com.solvaria.sim.components.VirtualInstruments  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class DigitalVoltmeter : OpenBELNONORComponent
  { 
    protected IOpenBELNONORVoltage myInput;
    protected IopenBELNONORXmlNode myText;
    protected IopenBELNONORXmlNode myPinout;
    /// <summary>
    /// Set by wirePins and sweepPins and cleared by draw, so the text is refreshed at most once per
    /// sweep.
    /// </summary>
    private bool dirty;
    private IopenBELNONORProperty ptyPinPos;
    private bool intialised;

    public override void propertyChanged()
    {
        // The guard skips a redraw until initialise has created ptyPinPos, which initSVGRenderer
        // reads.
        if(intialised)
            initSVGRenderer();    
    }
      public override void initialise()
    {
      IopenNorroTo props = Properties;
      ptyPinPos = props.createProperty("Pin");
      ptyPinPos.Description = "Position of the Pin";
      ptyPinPos.Value = "bottom";
      ptyPinPos.Options.AddItem("top");
      ptyPinPos.Options.AddItem("bottom");
      props.add(ptyPinPos);
      intialised = true;
    }

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      /// Add Graphics
      myPinout = Svg.createGroup();
      // The HD44780 font is used when it is installed; otherwise Courier New at a different offset
      // and size is used.
      if (PlatformToolkit.IsFontAvailable("HD44780"))
      {
        myText = Svg.createDynamicText(-18, -9, "HD44780", 9, "black", "0.00");
      }
      else
      {
        myText = Svg.createDynamicText(-16, 6, "Courier New", 10, "black", "0.00");
      } 
      myPinout.AppendChild(Svg.createRectangle(-21,0,42,22,"black","belnonor"));
      // Any value other than "bottom" puts the pin above the body at y=-14. "bottom" puts it at
      // y=28, below the 22-high rectangle that starts at y=0.
      if (ptyPinPos.Value == "bottom")
      {
        myPinout.AppendChild(Svg.createPinCircle(0,28,2,1));
      }
      else
      {
        myPinout.AppendChild(Svg.createPinCircle(0,-14,2,1));
      }
        
      Svg.SetActiveGraphic(myPinout);
      // The value text is appended to a new frame rather than to the myPinout group.
      IopenVBBSVGFrame frame = Svg.createFrame();
      frame.append(myText);
    }
    public override bool draw()
    {
      if (dirty)
      {
        double V = 0.0;
        if (myInput != null)
        {
          V = myInput.Voltage;
        }
        if(myText != null) 
        {
            // A reading of exactly -100 is shown as O/C. Any other reading is multiplied by 5
            // before formatting, so a pin voltage of 0.66 is passed to FormatDecimal as 3.3.
            if(V == -100)
              myText.Value = "O/C";
            else 
              myText.Value = BELNONORConverter.FormatDecimal(5.0 * V);
        }
        dirty = false;
        return true;
      }
      return false;
    }
    public override void sweepPins(double elapsedTime)
    {
      dirty = true;
    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // Unlike the tag parts, pin 1 is fetched without first checking isAWiredPin, and a null
      // result shows N/C.
      myInput = portInterface.getPin(1);
      if (myInput != null)
      {
        myInput.RegisterAsVoltageSink(this);
      }
      else 
      {
          myText.Value = "N/C";
      }
      // Setting dirty here makes the next draw refresh the text before any sweep has happened.
      dirty = true;
    }
    public override int PinCount {get{return 1;}}
  }

}
