/*
 * Ground reference: when pin 1 is wired, it becomes a fixed voltage source of 0.0 owned by this
 * part and is set low at once.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class VSS : OpenBELNONORComponent
  { 
    protected IOpenBELNONORVoltage myInputPin;
    protected IopenBELNONORXmlNode myPinout;

    public override void initSVGRenderer()
    {
        IopenVBBSVG Svg =  this.SVG;
        myPinout = Svg.createGroup("Power.svg", "VSS");
        Svg.SetActiveGraphic(myPinout);
    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // If pin 1 is open, nothing is registered and myInputPin keeps any earlier value.
      if (portInterface.isAWiredPin(1))
      {
        myInputPin = portInterface.getPin(1);
        if (myInputPin != null)
        {
          myInputPin.RegisterAsFixedVoltageSource(this, 0.0);
          myInputPin.setLow();
          
        }
      }
    }

    public override int PinCount {get{return 1;}}
  }

}
