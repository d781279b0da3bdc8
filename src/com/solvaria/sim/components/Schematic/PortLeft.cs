/*
 * Draws a left-pointing port: a powder-blue hexagonal tag from x -14 to -52 with the net name
 * inside, and a pin line from the origin to x -14.
 */
namespace com.solvaria.sim.components.Schematic
{
	using com.solvaria.interfaces;
	using System.Runtime.InteropServices;

	[ComVisibleAttribute(true)]
	public class PortLeft : Port
	{
		public override void createGraphic(IopenVBBSVG svg)
		{
			float[] p = new float[] {-14, 0, -18, 7, -48, 7, -52, 0, -48, -7, -18, -7};
			myPinout.AppendChild(svg.createPolygon(p, "black", 1, "powderblue"));
			myText = svg.createText(-45, 2, "courier new", 8, "black", myNetName);
			myPinout.AppendChild(myText);
			myPinout.AppendChild(svg.createPinLine(0, 0, -14, 0, 1));
		}
	}
}
