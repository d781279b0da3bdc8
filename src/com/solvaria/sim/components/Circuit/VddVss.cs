/*
 * Two-pin supply drawn with the VDDVSS graphic. On wiring, pin 2 becomes a fixed 1.0 source and
 * pin 1 a fixed 0.0 source, each only if it is wired.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class VddVss : OpenBELNONORComponent
  { 
    protected IOpenBELNONORVoltage myVSS;
    protected IOpenBELNONORVoltage myVDD;
    protected IopenBELNONORXmlNode myPinout;

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      /// Add Graphics
      myPinout = Svg.createGroup("Power.svg", "VDDVSS");
      Svg.SetActiveGraphic(myPinout);

    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // Pin 2 is handled first and pin 1 second, so when both are wired myVSS ends up holding pin
      // 1.
      if (portInterface.isAWiredPin(2))
      {
        myVSS = portInterface.getPin(2);
        if (myVSS != null)
        {
          // 1.0 matches the high level VDD applies, and pin 1 below gets 0.0 like VSS.
          myVSS.RegisterAsFixedVoltageSource(this,1.0);
        }
      }
      if (portInterface.isAWiredPin(1))
      {
        myVSS = portInterface.getPin(1);
        if (myVSS != null)
        {
          myVSS.RegisterAsFixedVoltageSource(this, 0.0);
        }
      }
    }

    public override int PinCount {get{return 2;}}
  }

}
