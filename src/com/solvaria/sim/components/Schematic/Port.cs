/*
 * Base for schematic net-port symbols. initSVGRenderer makes an empty group with a numeric id,
 * lets the subclass draw into it through createGraphic, and makes it the active graphic.
 * propertyChanged copies the Net property into the label text.
 */
namespace com.solvaria.sim.components.Schematic
{
	using com.solvaria.interfaces;
	using System;
	using System.Runtime.InteropServices;

	[ComVisibleAttribute(true)]
	public abstract class Port : OpenBELNONORComponent
	{
		protected string myNetName = "?";
		protected IopenBELNONORProperty ptyId;
		protected IopenBELNONORProperty ptyDirection;
		protected IopenBELNONORXmlNode myPinout;
		protected IopenBELNONORXmlNode myText;
		private bool initialised;
		/// <summary>
		/// Shared by all ports. Each render uses the current value as its group id and then
		/// increments it, giving 0, 1, 2 and so on until resetAutoInc sets it back to 0.
		/// </summary>
		private static int id;
		public abstract void createGraphic(IopenVBBSVG svg);
		public override void initSVGRenderer()
		{
			initialised = true;
			IopenVBBSVG svg = SVG;
			myPinout = svg.createGroup("<g  id=\"" + Convert.ToString(id) + "\" ></g>");
			id = id + 1;
			createGraphic(svg);
			svg.SetActiveGraphic(myPinout);
		}
		public static void resetAutoInc()
		{
			id = 0;
		}
		public override void propertyChanged()
		{
			if (ptyId != null)
			{
				myNetName = ptyId.Value;
			}
			if (myText != null)
			{
				myText.Value = myNetName;
			}
		}
		public override void initialise()
		{
			// Create properties
			ptyId = Properties.createProperty("Net");
			ptyId.Value = "?";
			Properties.add(this.ptyId);
		}
	}
}
