/*
 * Reuses FemaleHeader's grid, properties and rebuild logic but swaps in its own tile: an octagon
 * filled with the colour property's value and a grey bevelled pin in the middle. The tile is kept
 * under a "MaleHeader." name so it never collides with a female tile of the same colour.
 */
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Connectors
{
	[ComVisible(true)]
	public class MaleHeader : FemaleHeader
	{
		protected override string UseName
		{
			get
			{
				return ("MaleHeader." + ptyColor.Value);
			}
		}

		protected override void createUse(IopenVBBSVG svg, string defName)
		{
			if (!svg.defExists(defName))
			{
				IopenBELNONORXmlNode group = svg.createGroup();
				// The colour choice itself, such as "Blue", is passed straight through as the
				// octagon's fill.
				group.AppendChild(svg.createPolygon(new float[] { -4, -7, 4, -7, 7, -4, 7, 4, 4, 7, -4, 7, -7, 4, -7, -4 }, "none", 1, ptyColor.Value));
				group.AppendChild(svg.createPolygon(new float[] { -3, 3, 3, 3, 2, 2, -2, 2 }, "none", 1, "rgb(190,190,190)"));
				group.AppendChild(svg.createPolygon(new float[] { -3, -3, 3, -3, 2, -2, -2, -2 }, "none", 1, "rgb(142,142,142)"));
				group.AppendChild(svg.createPolygon(new float[] { -3, 3, -2, 2, -2, -2, -3, -3 }, "none", 1, "rgb(155,155,155)"));
				group.AppendChild(svg.createPolygon(new float[] { 3, 3, 2, 2, 2, -2, 3, -3 }, "none", 1, "rgb(172,172,172)"));
				group.AppendChild(svg.createRectangle(-2, -2, 4, 4, "none", "rgb(220,220,220)"));
				svg.appendDef(defName, group);
			}
		}
	}
}
