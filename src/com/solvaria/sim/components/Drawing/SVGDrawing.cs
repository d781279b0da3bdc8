/*
 * Defines drawable shapes and markers that each build an SVG group for the drawing surface. Every
 * class pairs initialise, which registers its editable properties, with initSVGRenderer, which
 * reads those values, builds a group, stores it in myPinout and passes it to SetActiveGraphic.
 * Circle and Oblong assemble their group from a markup string; the rest append elements made by
 * the drawing interface. Grid reads its properties directly in the renderer, so initialise must
 * run before initSVGRenderer. Grid and Line rebuild by calling initSVGRenderer again after a
 * property change or a drag step.
 */
namespace com.solvaria.sim.components.Drawing
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Circle : SVGDrawing
	{
		private bool moveCenter;
		private int firstMove;
		private int cx_orig;
		private int cy_orig;
		private int r_orig;
		int originX;
		int originY;

		public override void initSVGRenderer()
		{
			// The flag is set before the try block, so it stays true even when building the group
			// throws.
			initialised = true;
			try
			{
				com.solvaria.interfaces.IopenVBBSVG drw;
				drw = this.SVG;

				// cx, cy and r all take myR, so the circle's bounding box starts at the group
				// origin: for example, myR 20 gives a centre of (20,20) and edges touching x 0 and
				// y 0.
				string g = "<g  id=\"" + SVGDrawing.ElementId() + "\" ><circle cx=\"" + myR.ToString() + "\" cy=\"" + myR.ToString() + "\" r=\"" + myR.ToString() + "\" fill-opacity=\"" + Opacity + "\"  stroke=\"" + Stroke + "\" stroke-width = \"" + System.Convert.ToString(StrokeWidth) + "\" fill=\"" + Fill + "\"   />" + "</g>";

				// Any exception from parsing or activating the group is caught and dropped below,
				// which leaves the previous myPinout in place.
				myPinout = drw.createGroup(g);
				drw.SetActiveGraphic(myPinout);
			}
			catch (System.Exception)
			{

			}
		}

		public override void initialise()
		{
			addFrame();

			addR();
			addStroke();
			addStrokeWidth();
			addFill();
			addOpacity();


		}
	}



	[System.Runtime.InteropServices.ComVisible(true)]
	public class Comment : SVGDrawing
	{
		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			// Built from element calls rather than a markup string: a padded border rectangle,
			// then the text on top of it.
			myPinout = drw.createGroup(); //<g>
			// The border extends 2 units past the text area on every side. A width of 140 gives a
			// rectangle from -2 to 142.
			myPinout.AppendChild(drw.createRectangle(-2, -2, myWidth + 4, myHeight + 4, myBorder, myFill)); //<rect x="0" y="0" width =  "140" height = "60"   stroke = "Orange" stroke-width ="" fill = "" />
			// The first baseline sits one and a half font sizes down, so the glyphs clear the top
			// edge. A font size of 40 puts it at y 60.
			myPinout.AppendChild(drw.createText(0, System.Convert.ToInt32(1.5 * myFontSize), myWidth, myHeight, myFont, myFontSize, myStroke, myText)); //<text font-size="40" font-family="monaco,courier new,Arial,Helvetica" fill="Silver">TEXT</text>
			
			drw.SetActiveGraphic(myPinout);
		} //</g>


		public override void initialise()
		{
			addText("comment");
			addStroke();
			addFill("comment");
			addFont();
			addFontSize();
			addWidth();
			addHeight();
			addBorder("orange");

		}
	}


	[System.Runtime.InteropServices.ComVisible(true)]
	public class Frame : SVGDrawing
	{
		/// <summary>
		/// Static, so the counter is shared by every Frame in the process and is never reset.
		/// </summary>
		private static int uniqueId = 0;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyName;

		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			myPinout = drw.createGroup();

			// The marker is a crosshair: a radius-30 circle around (mycx, mycy), with one
			// horizontal and one vertical line spanning its diameter.
			float r = 30;
			myPinout.AppendChild(drw.createCircle(mycx, mycy, r, "blue", "none"));
			myPinout.AppendChild(drw.createLine((mycx - r), mycy, (mycx + r), mycy, 1, "blue"));
			myPinout.AppendChild(drw.createLine(mycx, (mycy - r), mycx, (mycy + r), 1, "blue"));

			drw.SetActiveGraphic(myPinout); //</g>
		} //</g>

		public override void initialise()
		{
			// The counter is incremented before it is read, so the first frame's name ends in 1,
			// the next in 2, and so on.
			uniqueId++;
			ptyName = this.Properties.createProperty(PTY_NAME);
			ptyName.Value = PTY_FRAME + System.Convert.ToString(uniqueId);
			this.Properties.add(ptyName);

			addFrame();
			addCX();
			addCY();
		}
	}


	[System.Runtime.InteropServices.ComVisible(true)]
	public class Grid : SVGDrawing
	{
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyLines;
		protected com.solvaria.interfaces.IopenBELNONORProperty ptyScale;

		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			myPinout = drw.createGroup();

			// Both values are parsed again on every render. scale must not be zero, because it is
			// the divisor in the modulus below.
			int lines = com.solvaria.openBELNONOR.common.BELNONORConverter.ToInt32(ptyLines.Value);
			int scale = com.solvaria.openBELNONOR.common.BELNONORConverter.ToInt32(ptyScale.Value);

			// Each horizontal line is 14 units below the previous one, and each spans lines * 14.
			// With the defaults of 42 and 4, lines fall at y 0 to 574 and span 588 wide. The 11
			// lines where i is a multiple of 4 (0, 4 … 40) are drawn 3 wide.
			for (int i = 0; (i <= (lines - 1)); i++)
			{
				if (i % scale == 0)
				{
					myPinout.AppendChild(drw.createLine(0, i * 14, lines * 14, i * 14, 3, Stroke));
				}
				else
				{
					myPinout.AppendChild(drw.createLine(0, i * 14, lines * 14, i * 14, 1, Stroke));
				}
			}

			// This loop mirrors the one above for vertical lines, swapping x and y, so heavy lines
			// fall at the same multiples of scale.
			for (int i = 0; (i <= (lines - 1)); i++)
			{
				if (i % scale == 0)
				{
					myPinout.AppendChild(drw.createLine(i * 14, 0, i * 14, lines * 14, 3, Stroke));
				}
				else
				{
					myPinout.AppendChild(drw.createLine(i * 14, 0, i * 14, lines * 14, 1, Stroke));
				}
			}

			drw.SetActiveGraphic(myPinout); //</g>
		} //</g>

		public override void initialise()
		{
			this.ptyLines = this.Properties.createProperty("Lines");
			this.ptyLines.Value = "42";
			this.Properties.add(ptyLines);


			this.ptyScale = this.Properties.createProperty("Scale");
			this.ptyScale.Value = "4";
			this.Properties.add(ptyScale);
			ptyScale.Options.AddItem("2");
			ptyScale.Options.AddItem("4");
			ptyScale.Options.AddItem("8");
			ptyScale.Options.AddItem("16");

			addStroke("rgb(220,220,220)");
		}

		/// <summary>
		/// The grid is rebuilt only after the first render. Before that, the drawing surface has
		/// not been used and the grid is not yet shown.
		/// </summary>
		public override void propertyChanged()
		{
			if (initialised)
			{
				this.initSVGRenderer();
			}
		}

	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public class Icon : SVGDrawing
	{
		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			myPinout = drw.createGroup();

			// The image is placed at the group origin and sized to myWidth by myHeight. These
			// default to 48 from initialise.
			myPinout.AppendChild(drw.createImage(myImage, 0, 0, myWidth, myHeight, myOrientation));

			drw.SetActiveGraphic(myPinout); //</g>
		} //</g>


		public override void initialise()
		{
			addImage();
			addWidth("48");
			addHeight("48");
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public class Image : SVGDrawing
	{
		private com.solvaria.interfaces.IBitmap _bmp;

		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			myPinout = drw.createGroup(); //<g>
			// The frame and opacity values are passed through here. This relies on initialise
			// having created both properties through addFrame and addOpacity.
			myPinout.AppendChild(drw.createImage(myImage, 0, 0, myWidth, myHeight, myOrientation, ptyFrame.Value, ptyOpacity.Value));

			drw.SetActiveGraphic(myPinout);
		} //</g>


		public override void initialise()
		{
			addFrame();
			addImage();
			addWidth("64");
			addHeight("64");
			addOrientation();
			addOpacity();
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public class Jarvis : SVGDrawing
	{
		private bool moveCenter;
		private int firstMove;
		private int cx_orig;
		private int cy_orig;
		private int r_orig;

		int originX;
		int originY;

		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			myPinout = drw.createGroup();

			float r = 15;
			// This is the same crosshair as Frame but half the radius, at 15.
			myPinout.AppendChild(drw.createCircle(mycx, mycy, r, "blue", "none"));
			myPinout.AppendChild(drw.createLine((mycx - r), mycy, (mycx + r), mycy, 1, "blue"));
			myPinout.AppendChild(drw.createLine(mycx, (mycy - r), mycx, (mycy + r), 1, "blue"));

			drw.SetActiveGraphic(myPinout); //</g>

		} //</g>

		public override void initialise()
		{
			addCX();
			addCY();
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public class Line : SVGDrawing
	{
		/// <summary>
		/// firstMove counts drag events that only record the starting state. The _orig fields and
		/// originX/originY hold that state, and moveX1 chooses which end a drag moves.
		/// </summary>
		protected bool moveX1;
		protected int originX;
		protected int originY;
		protected int firstMove;
		protected bool drawn;

		protected int x1_orig, y1_orig, x2_orig, y2_orig;

		public override void initSVGRenderer()
		{
			initialised = true;
			// drawn is set on every render, so the next mouseReleased copies the end points into
			// the properties exactly once.
			drawn = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			myPinout = drw.createGroup(); //<g>

			// The end points are put in order so the line is drawn from the smaller to the larger
			// x coordinate, and each y stays with its own x so the slope is kept.
			int x1 = System.Math.Min(0, myx2);
			int x2 = System.Math.Max(0, myx2);
			// This renderer ignores myx1 and myy1 and draws from the group origin to (myx2, myy2).
			// For example, myx2 -50 with myy2 30 gives a line from (-50,30) to (0,0).
			int y1 = (myx2 < 0) ? myy2 : 0;
			int y2 = (myx2 < 0) ? 0 : myy2;

			myPinout.AppendChild(drw.createLine(x1, y1, x2, y2, myStrokewidth, myStroke)); //<line x1="0" y1="0" x2="200" y2="200" stroke="black" stroke-width="10"/>

			drw.SetActiveGraphic(myPinout);
		} //</g>

		public override void initialise()
		{
			addX2();
			addY2();
			addStroke();
			addStrokeWidth();
		}

		public override bool mousePressed(com.solvaria.svg.events.MouseEvent e)
		{
			// With 2 here, the first two drag events only record the originals and the mouse
			// origin. The second overwrites the first, and movement starts on the third.
			firstMove = 2;

			// determine which end of the line should be moved.
			// The first end is moved if the mouse press
			// position is closest to it.
			int x = System.Math.Min(myx1, myx2);
			int y = System.Math.Min(myy1, myy2);
			// Both ends are expressed relative to the top-left of the line's bounding box before
			// comparing. Ends (10,10) and (50,40) become (0,0) and (40,30). A tie selects the
			// second end.
			moveX1 = this.distance(e, myx1 - x, myy1 - y) < this.distance(e, myx2 - x, myy2 - y);
			return false;
		}

		public override void mouseReleased(com.solvaria.svg.events.MouseEvent e)
		{
			if (drawn)
			{
				// The four properties receive the dragged coordinates as strings. The flag is
				// raised only around these writes.
				ignorePropertyCHanges = true;
				ptyX1.Value = System.Convert.ToString(myx1);
				ptyY1.Value = System.Convert.ToString(myy1);
				ptyX2.Value = System.Convert.ToString(myx2);
				ptyY2.Value = System.Convert.ToString(myy2);
				ignorePropertyCHanges = false;

				// Clearing drawn means a release with no render in between writes nothing.
				drawn = false;
			}
		}

		public override void mouseDragged(com.solvaria.svg.events.MouseEvent e)
		{
			if (firstMove > 0)
			{
				x1_orig = myx1;
				y1_orig = myy1;
				x2_orig = myx2;
				y2_orig = myy2;
				originX = e.X;
				originY = e.Y;
				firstMove--;
			}
			else
			{
				if (moveX1)
				{
					// The mouse offset since the recorded origin is added to the original end
					// point. With x1_orig 10, originX 100 and e.X 130, myx1 becomes 40.
					myx1 = x1_orig + (e.X - originX);
					myy1 = y1_orig + (e.Y - originY);
				}
				else
				{
					myx2 = x2_orig + (e.X - originX);
					myy2 = y2_orig + (e.Y - originY);
				}
				// Each drag step rebuilds the group, which also sets drawn for the coming release.
				this.initSVGRenderer();
			}
		}
	}


	[System.Runtime.InteropServices.ComVisible(true)]
	public class Oblong : SVGDrawing
	{
		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			// Integer division, if myHeight is an int, drops the half: a height of 101 gives r 50.
			// With the defaults 200 by 100, r is 50 and d is 50, giving a straight run of 2d
			// between two rounded ends made of curve pairs.
			double r = myHeight / 2;
			double d = (myWidth / 2 - r);
			// The path starts at (-d,-r). The first curve pair reaches (-d-r,0) and then (-d,r),
			// forming the left end. Each curve uses handles at half the radius, so the ends are
			// close to, but not exactly, quarter circles.
			string path = "M" + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-d) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r) + " c" + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r * 0.5) + ",0 " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r * 0.5) + " " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r) + " c0," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r * 0.5) + " " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r * 0.5) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r) + " " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r);
			// A run of 2d is drawn straight on each side, from -d to +d.
			// This closes the path back at its start.
			path = path + " h" + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(2 * d);
			// Mirroring the left end, this pair goes from (d,r) through (d+r,0) to (d,-r). The
			// shape is centred on the group origin, 2d+2r wide and 2r tall. The defaults span -100
			// to 100 across and -50 to 50 down.
			path = path + " c" + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r * 0.5) + ",0 " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r * 0.5) + " " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(r) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r) + " c0," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r * 0.5) + " " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r * 0.5) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r) + " " + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r) + "," + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-r);
			// Returning by -2d ends the path at its starting point (-d,-r).
			path = path + " h" + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(-2 * d);

			string g = "<g  id=\"" + SVGDrawing.ElementId() + "\" ><path d=\"" + path + "\" fill-opacity=\"" + Opacity + "\"  stroke=\"" + Stroke + "\" stroke-width = \"" + com.solvaria.openBELNONOR.common.BELNONORConverter.FormatDouble(StrokeWidth) + "\" fill=\"" + Fill + "\"   />" + "</g>";

			myPinout = drw.createGroup(g);
			drw.SetActiveGraphic(myPinout);
		}

		public override void initialise()
		{
			base.initialise();
			addFrame();

			addWidth("200");
			addHeight("100");
			addStandardProperties();
		}
	}

	[System.Runtime.InteropServices.ComVisible(true)]
	public class Origin : SVGDrawing
	{
		public override void initSVGRenderer()
		{
			initialised = true;
			com.solvaria.interfaces.IopenVBBSVG drw;
			drw = this.SVG;

			myPinout = drw.createGroup();

			float r = 15;
			// This is the same crosshair as Jarvis, drawn in red.
			myPinout.AppendChild(drw.createCircle(mycx, mycy, r, "red", "none"));
			myPinout.AppendChild(drw.createLine((mycx - r), mycy, (mycx + r), mycy, 1, "red"));
			myPinout.AppendChild(drw.createLine(mycx, (mycy - r), mycx, (mycy + r), 1, "red"));

			drw.SetActiveGraphic(myPinout);
		} 

		public override void initialise()
		{
			addCX();
			addCY();
		}
	}
}
