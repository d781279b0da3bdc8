/*
 * Dual pull-down: each of its two pins, when wired, gets its own 1000.0 pull-down. The part is
 * drawn from the PULLDOWN2 group in Power.svg.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Pulldown2 : OpenBELNONORComponent
  { 
    protected IOpenBELNONORVoltage myInputPin2;
    protected IOpenBELNONORVoltage myInputPin1;
    protected IopenBELNONORXmlNode myPinout;

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      /// Add Graphics
      myPinout = Svg.createGroup("Power.svg", "PULLDOWN2");
      Svg.SetActiveGraphic(myPinout);

    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // The pins are checked independently, so a single wired pin still gets its pull-down when
      // the other pin is open.
      if (portInterface.isAWiredPin(1))
      {
        myInputPin1 = portInterface.getPin(1);
        if (myInputPin1 != null)
        {
          // Both pins receive the same 1000.0 value as the single Pulldown part.
          myInputPin1.RegisterAsPullDown(1000.0); 
        }
      }
      if (portInterface.isAWiredPin(2))
      {
        myInputPin2 = portInterface.getPin(2);
        if (myInputPin2 != null)
        {
          myInputPin2.RegisterAsPullDown(1000.0); 
        }
      }
    }

    public override int PinCount {get{return 2;}}
  }

}
