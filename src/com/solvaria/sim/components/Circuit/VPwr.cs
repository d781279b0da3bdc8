/*
 * Power source whose level comes from a Voltage property (5V, 6V, 9V or 12V, default 5V).
 * initialise must run first, because it creates the property that initSVGRenderer and wirePins
 * both read. On wiring, BELNONORConverter.ToPower turns the chosen text into myV, which is
 * registered on pin 1 as a fixed source; step writes myV to the pin again once its delay runs out.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class VPwr : OpenBELNONORComponent
  { 
    protected IOpenBELNONORVoltage myInputPin;
    protected IopenBELNONORXmlNode myPinout;
    private IopenBELNONORProperty myVoltage; 
    private bool initialised;
    private double myV;
    private double delay = 0.1;

    public override void initialise()
    {
      myVoltage = Properties.createProperty( "Voltage");
      myVoltage.Description = "Sets the Voltage Level";
      myVoltage.Value = "5V";
      myVoltage.Options.AddItem("5V");
      myVoltage.Options.AddItem("6V");
      myVoltage.Options.AddItem("9V");
      myVoltage.Options.AddItem("12V");
      Properties.add(myVoltage);
      initialised = true;
    }

    public override void propertyChanged()
    {
        // The flag blocks a redraw before initialise has created myVoltage, which the label reads.
        if(initialised)
            initSVGRenderer();
    }

    public override void initSVGRenderer()
    {
      IopenVBBSVG Svg =  this.SVG;
      myPinout = Svg.createGroup("Power.svg", "Vpwr");
      myPinout.AppendChild(Svg.createText(7, -7, "Arial", 10, "black", myVoltage.Value));
      Svg.SetActiveGraphic(myPinout);
    }
    public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
    {
      // Reset on every wiring, so step waits 0.1 again before it rewrites the voltage.
      delay =  0.1;
      if (portInterface.isAWiredPin(1))
      {
        myInputPin = portInterface.getPin(1);
        if (myInputPin != null)
        {
          myV = BELNONORConverter.ToPower(myVoltage.Value);
          myInputPin.RegisterAsFixedVoltageSource(this, myV);
          myInputPin.Voltage = myV;
        }
      }
    }

    public override double step(double elapsed, IopenBELNONORStepInfo info)
    {
      info.notifyNeverChanges();
      // For example, delay 0.1 with elapsed 0.04 returns 0.06; after a further 0.06 the delay
      // reaches 0 and myV is written. After that the delay keeps falling below zero on each step.
      delay = delay - elapsed;
      
      if (delay <= 0)
      {
        if (myInputPin != null)
        {
          myInputPin.Voltage = myV;
        }
        info.notifyNeverChanges();
      }
      return delay;
    }

    public override int PinCount {get{return 1;}}
  }

}
