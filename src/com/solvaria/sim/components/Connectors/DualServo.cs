/*
 * Draws a passive dual servo header through the PassiveChip helper, adding four labelled pins, two
 * servo signals and two Power pins, between beginSVG and SubmitSVG.
 */
using com.solvaria.interfaces;
using com.solvaria.svg.utils;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Connectors
{
	[ComVisible (true)]
	public class DualServo : OpenBELNONORComponent
	{
		protected IOpenBELNONORVoltage myInputPin;
		protected IopenBELNONORXmlNode myPinout;
		public override void initSVGRenderer()
		{
			PassiveChip MyPassiveChip = new PassiveChip();
			MyPassiveChip.beginSVG("Dual Servo", 2, 10, 6, 10);
			{
				MyPassiveChip.addPin("Servo 1", 2, 1, 1);
			}
			{
				MyPassiveChip.addPin("Servo 2", 2, 2, 2);
			}
			{
				MyPassiveChip.addPin("Power", 2, 4, 3);
			}
			{
				MyPassiveChip.addPin("Power", 2, 5, 4);
			}
			MyPassiveChip.SubmitSVG(SVG);
		}
		/// <summary>
		/// Kept equal to the number of addPin calls in initSVGRenderer.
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
