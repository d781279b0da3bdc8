/*
 * Supplies a fixed high level. When pin 1 is wired, it is registered as a fixed voltage source of
 * 1.0 owned by this part and is set high straight away.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class VDD : OpenBELNONORComponent
  { 
    protected IOpenBELNONORVoltage myInputPin;
    protected IopenBELNONORXmlNode myPinout;
    private double delay = 0.1;

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      /// Add Graphics
      myPinout = Svg.createGroup("Power.svg", "VDD");
      Svg.SetActiveGraphic(myPinout);

    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      delay =  0.1;
      // Only a wired pin 1 is registered; otherwise myInputPin keeps any earlier value.
      if (portInterface.isAWiredPin(1))
      {
        myInputPin = portInterface.getPin(1);
        if (myInputPin != null)
        {
          // 1.0 is the same level VddVss gives its pin 2, while VSS registers 0.0.
          myInputPin.RegisterAsFixedVoltageSource(this,1.0);
          myInputPin.setHigh();
          
        }
      }
    }

    public override int PinCount {get{return 1;}}
  }

}
