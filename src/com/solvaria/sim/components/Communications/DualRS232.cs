/*
 * Draws a fixed eight-pin part by loading the "RS232-DUAL-DRIVER" group from Communications.svg as
 * its active graphic. It overrides no wiring or simulation methods.
 */
namespace com.solvaria.sim.components.Communications
{
	using System.Windows.Forms;
	using com.solvaria.interfaces;
	using com.solvaria.openBELNONOR.common;
	
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class DualRS232 : OpenBELNONORComponent
	{
		public override int PinCount
		{
			get
			{
				return 8;
			}
			
		}
		
		protected IopenBELNONORXmlNode myPinout;
		
		
		public override void  initSVGRenderer()
		{
            IopenVBBSVG s = SVG;myPinout = s.createGroup("Communications.svg", "RS232-DUAL-DRIVER");s.SetActiveGraphic(myPinout);
		}
		
	}
}
