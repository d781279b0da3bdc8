/*
 * Draws a lime arrow tag labelled ANin with a pin circle at its tip. When pin 1 is wired, the tag
 * registers itself as a voltage sink on that pin. The graphic is built once into myPinout and made
 * the active graphic; wiring only records and registers the pin.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class PinAnalogInTag : OpenBELNONORComponent
  { 
    /// <summary>
    /// Set only in wirePins, so it stays null until pin 1 has been wired.
    /// </summary>
    protected IOpenBELNONORVoltage myPin;
    protected IopenBELNONORXmlNode myPinout;
    private double delay = 0.1;

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      /// Add Graphics
      myPinout = Svg.createGroup();

      // Six x,y pairs trace a closed arrow: the point is at (3,0) beside the pin at the origin,
      // the shape widens to y=±7 at x=10, runs to x=42, and the last pair repeats the first to
      // close it.
      float[] arrow1 = new float[12]{3,0,  10,7,  42,7,  42,-7,  10,-7,  3,0};
     
      /// Arrow 
      myPinout.AppendChild(Svg.createPolygon(arrow1,"lime",1,"green"));
      myPinout.AppendChild(Svg.createPinCircle(0,0,2,1));
      myPinout.AppendChild(Svg.createText(7,7,"Courier New",8,"white","ANin"));
      Svg.SetActiveGraphic(myPinout);
    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // An unwired pin is skipped, so no sink registration happens for it.
      if (portInterface.isAWiredPin(1))
      {
        myPin = portInterface.getPin(1);
        if (myPin != null)
        {
          myPin.RegisterAsVoltageSink(this);
        }
      }
    }
    public override int PinCount {get{return 1;}}
  }

}
