/*
 * Draws a passive power terminal block through the PassiveChip helper: beginSVG starts a "Dual
 * Power" outline, four addPin calls add pins labelled V1, V1, V2 and V2, and SubmitSVG hands the
 * finished drawing to SVG.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;

namespace com.solvaria.sim.components.Connectors
{
	[ComVisible(true)]
	public class DualPowerTerminalBlockHeader : OpenBELNONORComponent
	{
		protected IOpenBELNONORVoltage myInputPin;
		protected IopenBELNONORXmlNode myPinout;
		public override void initSVGRenderer()
		{
			PassiveChip MyPassiveChip = new PassiveChip();
			MyPassiveChip.beginSVG("Dual Power", 2, 10, 6, 10);
			{
				MyPassiveChip.addPin("V1", 1, 1, 1);
			}
			{
				MyPassiveChip.addPin("V1", 1, 2, 2);
			}
			{
				MyPassiveChip.addPin("V2", 1, 4, 3);
			}
			{
				MyPassiveChip.addPin("V2", 1, 5, 4);
			}
			MyPassiveChip.SubmitSVG(SVG);
		}
		/// <summary>
		/// Four matches the four addPin calls made in initSVGRenderer.
		/// </summary>
		public override int PinCount
		{
			get
			{
				return 4;
			}
		}

	} //End class

}
