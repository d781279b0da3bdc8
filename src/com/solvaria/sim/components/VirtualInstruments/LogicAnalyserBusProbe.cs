/*
 * Eight-pin bus probe for a logic analyser. It draws a probe image with a pin circle every 14
 * units along y=70 and a name label. getValue packs the eight input levels into one byte.
 * initialise adds the Instrument and Name properties, and propertyChanged copies a new Name into
 * the label. wirePins and sweepPins do nothing here.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;
using com.solvaria.sim.components.Drawing;


namespace com.solvaria.sim.components.VirtualInstruments  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class LogicAnalyserBusProbe : LogicAnalyserProbe
  { 
    private const int GRIDSIZE = 14;
    IOpenBELNONORVoltage[] myInputBus;

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      // The group comes from raw SVG markup that embeds the probe image, with a fresh element id.
      myPinout = Svg.createGroup("<g id=\""+ SVGElt.ElementId() + "\"><image x=\"0\" y=\"0\" width=\"128\" height=\"72\" xlink:href=\"BusProbe.jpg\"/></g> ");
      for (int i = 1; i <= 8; i++)
      {
        // Pin i is drawn at x=14*i, so pins 1 to 8 sit at x=14 through x=112 across the 128-wide
        // image.
        myPinout.AppendChild(Svg.createPinCircle(GRIDSIZE*i, 70, 1, i));
      }
      myText = Svg.createText(0,0,"Arial",8,"black", ptyName.Value);
      myPinout.AppendChild(myText);
      Svg.SetActiveGraphic(myPinout);
    }
    public override void propertyChanged()
    {
        // Both references are checked because a property change can arrive before initialise or
        // initSVGRenderer has set them.
        if(ptyName != null && myText != null)
            myText.Value = ptyName.Value;
    }

    public override void initialise()
    {
      ptyInstrument = Properties.createProperty("Instrument");
      ptyInstrument.Description = "The instrument to attach this probe to (Instrument)";
      Properties.add(ptyInstrument);
      ptyName = Properties.createProperty("Name");
          ptyName.Value = "Probe";
      Properties.add(ptyName);
    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
    }
    public override void sweepPins(double elapsedTime)
    {
    }
    public override int getValue()
    {
      int value = 0;
      int mask = 128;
      // Element 0 gives the top bit: mask starts at 128 and halves on each pass. If only elements
      // 0 and 7 are high the result is 128+1=129, and null entries count as low.
      for (int i = 0; i <= 7; i++)
      {
        if (myInputBus[i] != null)
        {
          if (myInputBus[i].isHigh())
          {
            value = value + mask;
          }
        }
        mask = mask >> 1;
      }
      return value;
    }
    public override int PinCount {get{return 8;}}
  }

}
