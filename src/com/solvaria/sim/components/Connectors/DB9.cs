/*
 * Draws a DB9 connector by loading the "DB9" group from the Connectors.svg resource and making it
 * the active graphic, and reports two pins to the simulator.
 */
using System.Windows.Forms;
using com.solvaria.sim.components;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Connectors
{
	[ComVisible(true)]
	public class DB9 : OpenBELNONORComponent
	{
		protected IopenBELNONORXmlNode myPinout;

		public override void initSVGRenderer()
		{
			IopenVBBSVG svg = base.SVG;
			myPinout = svg.createGroup("Connectors.svg", "DB9");
			svg.SetActiveGraphic(myPinout);
		}

		public override int PinCount
		{
			get
			{
				return 2;
			}
		}
	} //End class
}
