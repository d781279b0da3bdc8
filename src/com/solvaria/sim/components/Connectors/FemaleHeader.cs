/*
 * Draws a pin header whose pins per row, row count and colour are user properties. initialise
 * creates those properties. initSVGRenderer caches their values and builds the pin circles, plus a
 * frame of repeated uses of one shared tile. propertyChanged rebuilds only when a cached value no
 * longer matches. The tile's name and drawing come from the virtual UseName and createUse, so a
 * subclass can change the tile while keeping the grid layout.
 */
using System;
using com.solvaria.openBELNONOR.common;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Connectors
{
	[ComVisible(true)]
	public class FemaleHeader : OpenBELNONORComponent
	{
		protected IopenBELNONORProperty ptyPins, ptyColor, ptyRows;
		/// <summary>
		/// Values cached at the last build; propertyChanged compares against them to decide whether
		/// a rebuild is needed.
		/// </summary>
		protected int pins_, rows_;
		protected string color_;

		protected IopenBELNONORXmlNode myPinout;
		/// <summary>
		/// Stays false until the first initSVGRenderer, so property changes made during setup do
		/// not trigger a rebuild.
		/// </summary>
		private Boolean initialised = false;

		/// <summary>
		/// Tile definition name, one per colour, such as "FemaleHeader.Blue", shared by every
		/// header of that colour.
		/// </summary>
		protected virtual string UseName
		{
			get
			{
				return ("FemaleHeader." + ptyColor.Value);
			}

		}

		public override void initSVGRenderer()
		{
			initialised = true;
			IopenVBBSVG svg = base.SVG;
			pins_ = Convert.ToInt32(ptyPins.Value);
			rows_ = Convert.ToInt32(ptyRows.Value);
			color_ = ptyColor.Value;
			string useName = UseName;

			myPinout = svg.createGroup();
			// Pins sit on a 14-unit grid and are numbered row by row: with 4 pins and 2 rows the
			// first pin of the second row is 1 * 4 + 0 + 1 = 5.
			for (int row = 0; row <= rows_ - 1; row++)
			{
				for (int i = 0; i <= pins_ - 1; i++)
				{
					myPinout.AppendChild(svg.createPinCircle(i * 14, row * 14, 2, row * pins_ + i + 1));
				}
			}
			svg.SetActiveGraphic(myPinout);

			// The definition must exist before the frame below refers to it by name; each use is
			// placed at the same grid point as its pin circle.
			createUse(svg, useName);

			IopenVBBSVGFrame f = svg.createFrame();
			for (int row = 0; row <= rows_ - 1; row++)
				for (int i = 0; i <= pins_ - 1; i++)
				{
					f.append(svg.createUse(useName, i * 14, row * 14, 0, 1f));
				}
		}

		protected virtual void createUse(IopenVBBSVG svg, string defName)
		{
			// A definition is built once per name, so later headers of the same colour reuse it.
			if (!svg.defExists(defName))
			{
				IopenBELNONORXmlNode group = svg.createGroup();
				// Each tile is a 14-unit square centred on the pin, four shaded bevel polygons and
				// a black 6-unit hole; only the palette differs between colours.
				if (defName == "FemaleHeader.Blue")
				{
					group.AppendChild(svg.createRectangle(-7, -7, 14, 14, "none", "rgb(85,173,247)"));
					group.AppendChild(svg.createPolygon(new float[] { -5, 5, 5, 5, 3, 3, -3, 3 }, "none", 1, "rgb(125,192,249)"));
					group.AppendChild(svg.createPolygon(new float[] { -5, -5, 5, -5, 3, -3, -3, -3 }, "none", 1, "rgb(14,89,153)"));
					group.AppendChild(svg.createPolygon(new float[] { -5, 5, -3, 3, -3, -3, -5, -5 }, "none", 1, "rgb(21,109,184)"));
					group.AppendChild(svg.createPolygon(new float[] { 5, 5, 3, 3, 3, -3, 5, -5 }, "none", 1, "rgb(32,138,229)"));
					group.AppendChild(svg.createRectangle(-3, -3, 6, 6, "none", "black"));
				}
				else
				{
					if (defName == "FemaleHeader.Red")
					{
						group.AppendChild(svg.createRectangle(-7, -7, 14, 14, "none", "rgb(231,0,44)"));
						group.AppendChild(svg.createPolygon(new float[] { -5, 5, 5, 5, 3, 3, -3, 3 }, "none", 1, "rgb(229,0,0)"));
						group.AppendChild(svg.createPolygon(new float[] { -5, -5, 5, -5, 3, -3, -3, -3 }, "none", 1, "rgb(133,0,0)"));
						group.AppendChild(svg.createPolygon(new float[] { -5, 5, -3, 3, -3, -3, -5, -5 }, "none", 1, "rgb(164,0,0)"));
						group.AppendChild(svg.createPolygon(new float[] { 5, 5, 3, 3, 3, -3, 5, -5 }, "none", 1, "rgb(209,0,0)"));
						group.AppendChild(svg.createRectangle(-3, -3, 6, 6, "none", "black"));
					}
					else
					{
						// Any other name, including the default Black, gets the grey palette.
						group.AppendChild(svg.createRectangle(-7, -7, 14, 14, "none", "rgb(64,64,64)"));
						group.AppendChild(svg.createPolygon(new float[] { -5, 5, 5, 5, 3, 3, -3, 3 }, "none", 1, "rgb(90,90,90)"));
						group.AppendChild(svg.createPolygon(new float[] { -5, -5, 5, -5, 3, -3, -3, -3 }, "none", 1, "rgb(42,42,42)"));
						group.AppendChild(svg.createPolygon(new float[] { -5, 5, -3, 3, -3, -3, -5, -5 }, "none", 1, "rgb(55,55,55)"));
						group.AppendChild(svg.createPolygon(new float[] { 5, 5, 3, 3, 3, -3, 5, -5 }, "none", 1, "rgb(72,72,72)"));
						group.AppendChild(svg.createRectangle(-3, -3, 6, 6, "none", "black"));
					}
				}
				svg.appendDef(defName, group);
			}
		}
		public override void propertyChanged()
		{
			//re-create the pinout
			if (initialised)
			{
				// Only a real change to the pin count, row count or colour rebuilds the graphic.
				if ((BELNONORConverter.ToInt32(ptyPins.Value) != pins_) ||
					(BELNONORConverter.ToInt32(ptyRows.Value) != rows_) ||
					(ptyColor.Value != color_))
					initSVGRenderer();
			}
		}
		public override int PinCount
		{
			get
			{
				// Total pins across all rows, for example 8 pins by 2 rows gives 16.
				return BELNONORConverter.ToInt32(ptyPins.Value) *
						BELNONORConverter.ToInt32(ptyRows.Value);
			}
		}
		public override void initialise()
		{
			// Defaults give a single row of two black pins.
			ptyPins = Properties.createProperty("Pins");
			ptyPins.Options.AddItem("2");
			ptyPins.Options.AddItem("3");
			ptyPins.Options.AddItem("4");
			ptyPins.Options.AddItem("8");
			ptyPins.Value = "2";
			Properties.add(ptyPins);

			ptyRows = Properties.createProperty("Rows");
			ptyRows.Options.AddItem("1");
			ptyRows.Options.AddItem("2");
			ptyRows.Value = "1";
			Properties.add(ptyRows);

			ptyColor = Properties.createProperty("Color");
			ptyColor.Options.AddItem("Black");
			ptyColor.Options.AddItem("Blue");
			ptyColor.Options.AddItem("Red");
			ptyColor.Value = "Black";
			ptyColor.SetProperty("IsEditable", "false");
			Properties.add(ptyColor);
		}
	}
}
