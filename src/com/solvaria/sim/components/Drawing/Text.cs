/*
 * Draws one text element whose direction follows the writing-mode setting. initialise adds stroke,
 * text, font (courier new by default), font size and writing-mode properties.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.Drawing
{
	[ComVisible(true)]

	public class Text : SVGDrawing
	{
		override public void initSVGRenderer() {

			initialised = true;

			IopenVBBSVG svg = SVG;

			myPinout = svg.createGroup();

			// Each direction name maps to a two-letter code. Any other value leaves the group
			// empty, but it still becomes the active graphic.
			switch (myTextDirection) {
				case "right-to-left":
					myPinout.AppendChild(svg.createText(0f,0f,myFont, myFontSize, myStroke,myText,"rl"));
					break;
				case "left-to-right":
					myPinout.AppendChild(svg.createText(0f,0f, myFont, myFontSize, myStroke,myText,"lr"));
					break;
				case "top-to-bottom":
					myPinout.AppendChild(svg.createText(0f,0f,myFont, myFontSize,myStroke,myText,"tb"));
					break;
				case "bottom-to-top":
					myPinout.AppendChild(svg.createText(0f,0f,myFont, myFontSize,myStroke,myText,"bt"));
					break;
			}

			svg.SetActiveGraphic(myPinout);
		}

		public override void initialise()
		{		

			addStroke();
			addText();
			addFont("courier new");
			addFontSize();
			addWritingMode();
		}
	}
}
