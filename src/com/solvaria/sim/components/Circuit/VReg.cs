/*
 * Two-pin regulator whose only behaviour shown here is its picture. The Output Voltage property
 * (3V3 or 5V, default 5V) selects the Power.svg group, Reg5V or Reg3V3. wirePins registers
 * nothing.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class VReg : OpenBELNONORComponent
  { 
    protected IopenBELNONORXmlNode myPinout;
    private IopenBELNONORProperty ptyVout;

    public override void initialise()
    {
      ptyVout = Properties.createProperty("Output Voltage");
      ptyVout.Description = "Regulated output voltage";
      ptyVout.Options.AddItem("3V3");
      ptyVout.Options.AddItem("5V");
      ptyVout.Value = "5V";
      Properties.add(ptyVout);
    }

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      // ptyVout is read here, so initialise must already have run.
      myPinout = Svg.createGroup("Power.svg", "Reg"+ptyVout.Value);
      Svg.SetActiveGraphic(myPinout);
    }

    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
    }

    public override int PinCount {get{return 2;}}
  }

}
