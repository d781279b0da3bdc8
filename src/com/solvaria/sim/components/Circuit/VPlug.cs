/*
 * Shows the PLUGDC graphic from Power.svg on a two-pin part. It overrides no wiring, so neither
 * pin is registered here.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class VPlug : OpenBELNONORComponent
  { 
    protected IopenBELNONORXmlNode myPinout;

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      myPinout = Svg.createGroup("Power.svg", "PLUGDC");
      Svg.SetActiveGraphic(myPinout);

    }

    public override int PinCount {get{return 2;}}
  }

}
