/*
 * Draws a named net label as text with a small circle marking its anchor, and writes the same two
 * shapes out as text and circle elements. draw sets the text offsets, runs the base text drawing,
 * adds the marker and then widens the returned screen rectangle. move shifts the stored anchor
 * that both draw and exportXML read.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace ZalraTro
{
	public class dxNetLabel : dxoText
	{
		private const short SELECTION_BOX_WIDTH = 1;

		private dxLink myLink;

		private int myMoveIndex;
		private bool myDirectEnd;

		private bool myMoving;

		public dxNetLabel(GraphicEngine g) : base(g)
		{
		}

		public dxNetLabel(GraphicEngine g, string name, int x, int y) : base(g, x, y, name, "courier new", 8, "black")
		{
		}

		public int getY
		{
			get
			{
				return (int) myY;
			}
		}

		public int getX
		{
			get
			{
				return (int) myX;
			}
		}

		public string getName
		{
			get
			{
				return myText;
			}
		}

		public bool isAMember()
		{
			//for future use
			return false;
		}

		public override dxRECT draw(DrawContext context)
		{
			IGraphics g = context.drawOnto;
			IMatrix transform = CreateTransform(context);
			bool drawMoving = context.DrawMoving;

			//Convert model units into global coordinates
			//then convert back into local coordinates
			double x = transform.computeX(myX, myY);
			double y = transform.computeY(myX, myY);

			double nodeWidth = 2;

			// These offsets are set on every draw, before base.draw, so the text is placed
			// relative to the anchor.
			myXOffset = -3;
			myYOffset = 5;
			base.draw(context);

			// The marker is a 4-pixel circle centred on the anchor, and its size does not change
			// with zoom.
			g.DrawEllipse(g.PensBlue, Convert.ToInt32(x - nodeWidth), Convert.ToInt32(y - nodeWidth), Convert.ToInt32(2 * nodeWidth), Convert.ToInt32(2 * nodeWidth));
			// The left and bottom of the rectangle from base.draw move to the anchor offset by
			// (-2*Zoom, +2*Zoom), while its top and right stay; with an identity transform, Zoom 1
			// and anchor (10,20) that point is (8,22).
			x = transform.computeX(myX - 2 * context.Zoom, (myY + 2 * context.Zoom));
			y = transform.computeY(myX - 2 * context.Zoom, (myY + 2 * context.Zoom));
			myscreenRect.setBoundary(x, myscreenRect.Top, myscreenRect.Right, y);

			return myscreenRect;
		}

		public override string exportXML(int tabDepth, Dictionary<IDXComponentCallback, IDXComponentCallback> filter)
		{
			string s = null;
			// "&" is replaced first so the ampersands brought in by the later entities are not
			// escaped twice; the text is written 5 units above the anchor's y.
			s = new string('\t', tabDepth) + "<text x=|" + BELNONORConverter.ToString(myX) + "| y=|" + BELNONORConverter.ToString(myY - 5) + "|>" + myText.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("|", "&#124;") + "</text>\r\n";
			// The anchor itself is written as a circle of radius 1.
			s = s + new string('\t', tabDepth) + "<circle cx=|" + BELNONORConverter.ToString(myX) + "| cy=|" + BELNONORConverter.ToString(myY) + "| r=|1|/>\r\n";
			// Attribute quotes are built with '|' to avoid escaping, then all swapped for '"' at
			// once; myText is written as character references, so a '|' inside it is kept.
			return s.Replace('|', '"');
		}

		public override bool parseXML(IopenBELNONORXmlNode xml)
		{
			// Only the raw XML is kept; no position or text is read from it.
			myXML = xml.OuterXml;
			return true;
		}

		//Property Bags
		public void fillPropertyBag(int action, dxPropertyBag bag)
		{
			switch (action)
			{
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
			}
			return;
		}
		public void emptyPropertyBag(int action, dxPropertyBag bag)
		{
			switch (action)
			{
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
			}
			return;
		}
		// dxWindow 'SHIM
		public dxWindow createWindow(GraphicEngine parent)
		{
			// The window is built from myscreenRect, so it reflects the bounds left by the most
			// recent draw.
			dxWindow W = new dxWindow();
			W.constructorRECT(myscreenRect, parent);
			return W;
		}
		private double getXCoord(dxRECT r)
		{
			// Midpoint of the horizontal edges, e.g. Left 10 and Right 20 give 15.
			return (r.Left + r.Right) / 2;
		}
		private double getYCoord(dxRECT r)
		{
			return (r.Top + r.Bottom) / 2;
		}
		//Used for the selection boxes
		private void createSelectionBox(dxLines lines, int x, int y)
		{
			int c = GraphicEngine.SelectedBoxColor.Color2RGB;
			// The four edges, traced top, right, bottom, left, form a square of side 2 around (x,
			// y); for (10,10) the corners run from 9 to 11.
			lines.Add(new dxLine(x - SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH, x + SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH, c, 1, 1));
			lines.Add(new dxLine(x + SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH, x + SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH, c, 1, 1));
			lines.Add(new dxLine(x + SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH, x - SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH, c, 1, 1));
			lines.Add(new dxLine(x - SELECTION_BOX_WIDTH, y + SELECTION_BOX_WIDTH, x - SELECTION_BOX_WIDTH, y - SELECTION_BOX_WIDTH, c, 1, 1));
		}
		public void move(double dx, double dy, GraphicEngine parent)
		{
			myX += dx;
			myY += dy;
		}
		public void MoveEnd(GraphicEngine parent)
		{
		}
		public void snapToPin()
		{
		}
		public void snapToLink()
		{
		}
	}
}
