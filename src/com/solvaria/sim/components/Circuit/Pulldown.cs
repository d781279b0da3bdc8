/*
 * Shows the PULLDOWN graphic from Power.svg. Once its single pin is wired, it registers a 1000.0
 * pull-down on that pin. It defines no step of its own, so the registration is its whole effect.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Pulldown : OpenBELNONORComponent
  { 
    protected IOpenBELNONORVoltage myInputPin;
    protected IopenBELNONORXmlNode myPinout;

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      /// Add Graphics
      myPinout = Svg.createGroup("Power.svg", "PULLDOWN");
      Svg.SetActiveGraphic(myPinout);

    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // An open pin 1 leaves the net without a pull-down.
      if (portInterface.isAWiredPin(1))
      {
        myInputPin = portInterface.getPin(1);
        if (myInputPin != null)
        {
          myInputPin.RegisterAsPullDown(1000.0); 
        }
      }
    }

    public override int PinCount {get{return 1;}}
  }

}
