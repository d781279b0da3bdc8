/*
 * Draws a four-pin chip outline titled Auto Vdd Select through the PassiveChip helper. It defines
 * no wiring or stepping of its own.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;


namespace com.solvaria.sim.components.Circuit  {
  [System.Runtime.InteropServices.ComVisible(true)]
  public class AutoVddSelect : OpenBELNONORComponent
  { 

    public override void initSVGRenderer()
    {
      PassiveChip passiveChip= new PassiveChip();
      // The outline is started before any pin is added, and SubmitSVG writes the finished drawing
      // into this part's SVG.
      passiveChip.beginSVG("Auto Vdd Select", 2, 10, 6, 10);
      passiveChip.addPin("VRef", 1, 1, 1);  
      passiveChip.addPin("V-a", 2, 1, 2);
      passiveChip.addPin("V-b", 2, 3, 3);
      passiveChip.addPin("V-b", 2, 4, 4);
      passiveChip.SubmitSVG(SVG);

    }
    public override int PinCount {get{return 4;}}
  }

}
