/*
 * Models a two-cell battery part that only shows a labelled picture. initialise creates the Net
 * and Value properties. initSVGRenderer draws a fixed image with a text label built from both
 * values, and propertyChanged rewrites that label. initialise must run first, because the label is
 * read from both properties without a null check.
 */
namespace com.solvaria.sim.components.Flex
{
	using com.solvaria.interfaces;
	using com.solvaria.sim.components.Drawing;
	using System.Runtime.InteropServices;

	[ComVisibleAttribute(true)]
	public class Battery2AA : OpenBELNONORComponent
	{
		private const int GRIDSIZE = 14;
		protected IopenBELNONORProperty ptyPowerRail;
		protected IopenBELNONORProperty ptyPowerValue;
		protected IopenBELNONORXmlNode myPinout;
		protected IopenBELNONORXmlNode myText;
		public override void initSVGRenderer()
		{
			//Create pin components
			IopenVBBSVG svg = SVG;
			myPinout = svg.createGroup("<g id=\"" + global::com.solvaria.sim.components.Drawing.SVGElt.ElementId() + "\"><image x=\"0\" y=\"0\" width=\"73\" height=\"64\" xlink:href=\"Power2AA.jpg\"/></g> ");
			myText = svg.createText(0, 0, "Arial", 8, "black", ptyPowerRail.Value + " is " + ptyPowerValue.Value);
			myPinout.AppendChild(myText);
			svg.SetActiveGraphic(myPinout);
		}
		public override void propertyChanged()
		{
			// myText stays null until initSVGRenderer has run, so a change made before then is
			// skipped. The label is built from the current values when rendering happens anyway.
			if (ptyPowerRail != null && myText != null)
			{
				// With the default values, the label reads "VDD is 3V".
				myText.Value = ptyPowerRail.Value + " is " + ptyPowerValue.Value;
			}
		}
		public override void initialise()
		{
			//Create properties
			ptyPowerRail = Properties.createProperty("Net");
			ptyPowerRail.Value = "VDD";
			ptyPowerRail.Options.AddItem("VDD");
			Properties.add(this.ptyPowerRail);
			ptyPowerValue = Properties.createProperty("Value");
			ptyPowerValue.Value = "3V";
			ptyPowerValue.Options.AddItem("3V");
			ptyPowerValue.Options.AddItem("2.4V");
			Properties.add(this.ptyPowerValue);
		}
	}
}
