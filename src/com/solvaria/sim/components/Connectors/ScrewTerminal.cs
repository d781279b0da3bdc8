/*
 * Draws a screw terminal block in either a schematic or a breadboard style, chosen by IsSchematic
 * each time the renderer runs. initialise creates the pin count, pitch and colour properties. The
 * chosen builder reads them into cached fields, and propertyChanged rebuilds whenever a property
 * differs from its cached copy.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Connectors
{
	[ComVisible(true)]
	public class ScrewTerminal : OpenBELNONORComponent
	{
		protected IopenBELNONORXmlNode myPinout;
		IopenBELNONORProperty ptyPins, ptySeperation, ptyColor;
		int _pins;
		string _sep;
		string _color;
		bool _isSchematic;
		/// <summary>
		/// Set only after the first render, so setup-time property changes are ignored.
		/// </summary>
		bool initialised = false;

		public override void initSVGRenderer()
		{
			bool isSchem = IsSchematic;

			if (isSchem)
				CreateSchematic();
			else
				CreateBreadboard();

			initialised = true;
		}

		private void CreateSchematic()
		{
			_pins = Convert.ToInt32(ptyPins.Value);
			_color = ptyColor.Value;
			IopenVBBSVG svg = base.SVG;

			myPinout = svg.createGroup();
			float radius = 10f;

			// The box starts one grid step right of the pin leads and is one step taller than the
			// pin column: with 3 pins it spans y -14 to 42 around pins at 0, 14 and 28.
			myPinout.AppendChild(svg.createRectangle(14, -14, 14 * 2, (_pins + 1) * 14, "black", "white"));

			float xPos = 0f, yPos = 0f;

			for (int i = 0; i < _pins; i++)
			{
				// Each pin is a lead from x 0 to 14, a screw circle at x 28 and two slanted
				// strokes across it as the slot; the next pin goes 14 units lower.
				myPinout.AppendChild(svg.createPinLine(0, yPos, 14, yPos, i + 1));
				myPinout.AppendChild(svg.createCircle(14 * 2, yPos, radius - 4, "black", "none"));
				myPinout.AppendChild(svg.createLine(28, yPos + 5, 30, yPos - 5, 1, "black"));
				myPinout.AppendChild(svg.createLine(26, yPos + 5, 28, yPos - 5, 1, "black"));
				yPos += 14;
			}
			svg.SetActiveGraphic(myPinout);
		}

		private void CreateBreadboard()
		{
			_pins = Convert.ToInt32(ptyPins.Value);
			_sep = ptySeperation.Value;
			// The first three characters of the pitch text become a scale factor: "0.1 in ( 2.54mm
			// )" gives 10 * 0.1 = 1 and "0.2 in ( 5.08mm )" gives 2, so the value needs at least
			// three characters.
			double xSeperation = 10 * BELNONORConverter.ToDouble(_sep.Substring(0, 3));
			_color = ptyColor.Value;

			IopenVBBSVG svg = base.SVG;
			myPinout = svg.createGroup();
			float radius = 10;

			myPinout.AppendChild(svg.createRectangle(-7, (int)(-radius), _pins * 14, (int)(2 * radius), _color, _color));
			for (int i = 0; i <= _pins - 1; i++)
			{
				// Pin circles use the scaled pitch, for example the third pin at 0.2 in sits at 14
				// * 2 * 2 = 56.
				myPinout.AppendChild(svg.createPinCircle((float)(14 * i * xSeperation), 0, 2, i + 1));
			}
			svg.SetActiveGraphic(myPinout);

			IopenVBBSVGFrame f = svg.createFrame();
			f.append(svg.createRectangle(-7, (int)(-radius), _pins * 14, (int)(2 * radius), _color, _color));
			for (int i = 0; i <= _pins - 1; i++)
			{
				// The frame is drawn at the base 14-unit pitch and then passed to scalor with the
				// same factor used for the pin circles.
				f.append(svg.createRectangle(14 * i - 5, 0, 10, 20, _color, _color));
				f.append(svg.createRectangle(14 * i - 4, 0, 8, 20, "none", 0, "white", 0.3f));
				f.append(svg.createCircle(14 * i, 0, 6, "grey"));
				f.append(svg.createLine(14 * i, -5, 14 * i, 5, 2, "black"));
				f.append(svg.createLine(14 * i - 5, 0, 14 * i + 5, 0, 2, "black"));
			}
			f.scalor((float)xSeperation);
		}

		public override void propertyChanged()
		{
			//re-create the pinout
			if (initialised)
			{
				if ((BELNONORConverter.ToInt32(ptyPins.Value) != _pins) ||
					(ptySeperation.Value != _sep) ||
					(ptyColor.Value != _color)
					)
					initSVGRenderer();
			}
		}

		public override void initialise()
		{
			ptyPins = Properties.createProperty("Pins");
			ptyPins.Options.AddItem("2");
			ptyPins.Options.AddItem("3");
			ptyPins.Options.AddItem("4");
			ptyPins.Options.AddItem("8");
			ptyPins.Value = "2";
			Properties.add(ptyPins);

			ptySeperation = Properties.createProperty("Seperation");
			ptySeperation.Options.AddItem("0.1 in ( 2.54mm )");
			ptySeperation.Options.AddItem("0.2 in ( 5.08mm )");
			ptySeperation.Value = "0.1";
			Properties.add(ptySeperation);

			ptyColor = Properties.createProperty("Color");
			OpenBELNONORConsts.PopulateColors(ptyColor.Options);
			ptyColor.Value = "green";
			Properties.add(ptyColor);
		}

		public override int PinCount
		{
			get
			{
				// Never reports fewer than one pin.
				return Math.Max(Convert.ToInt32(ptyPins.Value), 1);
			}
		}
	}
}
