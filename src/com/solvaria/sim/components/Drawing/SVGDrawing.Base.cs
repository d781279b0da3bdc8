using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.Drawing
{
	/// <summary>
	/// Base of the drawing shapes. Each add*() maker creates one property with its default and
	/// adds it to the part; propertyChanged copies every property the part has into the my*
	/// fields the shapes draw from, then redraws once the shape has been drawn (initialised).
	/// </summary>
	[ComVisible(true)]
	public class SVGDrawing : OpenBELNONORComponent
	{
		public const string PTY_NAME = "Name";
		public const string PTY_FRAME = "Frame";

		/// <summary>
		/// Static, so every shape in the process draws ids from one shared counter rather than one
		/// per shape.
		/// </summary>
		private static int uniqueElementId = 0;

		protected IopenBELNONORXmlNode myPinout;
		protected bool initialised = false;
		/// <summary>
		/// Set while a shape writes its own drag results back to its properties, so the writes do
		/// not redraw it.
		/// </summary>
		protected bool ignorePropertyCHanges = false;

		/// <summary>
		/// Each default equals what the matching add*() maker writes (Width 100, Height 50, R 20,
		/// x2 and y2 100). propertyChanged passes the current field as the fallback of every read.
		/// </summary>
		protected int myWidth = 100;
		protected int myHeight = 50;
		protected int myR = 20;
		protected int mycx = 0;
		protected int mycy = 0;
		protected int myx1 = 0;
		protected int myy1 = 0;
		protected int myx2 = 100;
		protected int myy2 = 100;
		protected string myStroke = "black";
		protected int myStrokewidth = 1;
		protected string myFill = "none";
		protected string myOpacity = "1";
		protected string myBorder = "black";
		protected string myFont = "Arial";
		protected int myFontSize = 12;
		protected string myText = "text";
		protected string myTextDirection = "left-to-right";
		protected string myAlignment = "Horizontal";
		protected int myPinNo = 1;
		protected string myNet = "";
		protected string myImage = "";
		protected float myOrientation = 0;

		/// <summary>
		/// Null until the matching maker runs: addFrame, addOpacity, addX2 (x1, x2) or addY2 (y1,
		/// y2).
		/// </summary>
		protected IopenBELNONORProperty ptyFrame;
		protected IopenBELNONORProperty ptyOpacity;
		protected IopenBELNONORProperty ptyX1;
		protected IopenBELNONORProperty ptyY1;
		protected IopenBELNONORProperty ptyX2;
		protected IopenBELNONORProperty ptyY2;

		/// <summary>
		/// Increments before formatting, so the first id handed out is "1" and each call gives a
		/// new one.
		/// </summary>
		public static string ElementId()
		{
			uniqueElementId = uniqueElementId + 1;
			return BELNONORConverter.ToString(uniqueElementId);
		}

		public string Stroke
		{
			get { return myStroke; }
		}

		public string Fill
		{
			get { return myFill; }
		}

		public string Opacity
		{
			get { return myOpacity; }
		}

		public int StrokeWidth
		{
			get { return myStrokewidth; }
		}

		/// <summary>
		/// The distance of the mouse from the point (x, y).
		/// </summary>
		protected double distance(com.solvaria.svg.events.MouseEvent e, int x, int y)
		{
			// The int coordinates become doubles before squaring, so large values do not overflow
			// int. A mouse at (13, 14) and the point (10, 10) give 5.
			double dx = e.X - x;
			double dy = e.Y - y;
			return Math.Sqrt(dx * dx + dy * dy);
		}

		public override void propertyChanged()
		{
			// Returning before any read also keeps the fields as the shape set them, besides
			// skipping the redraw.
			if (ignorePropertyCHanges)
				return;
			myWidth = getPropertyValueInteger("Width", myWidth);
			myHeight = getPropertyValueInteger("Height", myHeight);
			myR = getPropertyValueInteger("R", myR);
			mycx = getPropertyValueInteger("cx", mycx);
			mycy = getPropertyValueInteger("cy", mycy);
			myx1 = getPropertyValueInteger("x1", myx1);
			myy1 = getPropertyValueInteger("y1", myy1);
			myx2 = getPropertyValueInteger("x2", myx2);
			myy2 = getPropertyValueInteger("y2", myy2);
			myStroke = getPropertyValueString("Stroke", myStroke);
			myStrokewidth = getPropertyValueInteger("StrokeWidth", myStrokewidth);
			myFill = getPropertyValueString("Fill", myFill);
			myOpacity = getPropertyValueString("Opacity", myOpacity);
			myBorder = getPropertyValueString("Border", myBorder);
			myFont = getPropertyValueString("Font", myFont);
			myFontSize = getPropertyValueInteger("FontSize", myFontSize);
			myText = getPropertyValueString("Text", myText);
			// The property is named WritingMode while the field is myTextDirection.
			myTextDirection = getPropertyValueString("WritingMode", myTextDirection);
			myAlignment = getPropertyValueString("Alignment", myAlignment);
			// Pin's value, or else the current field, is the fallback for PinNo, so PinNo is
			// preferred when a part has both properties.
			myPinNo = getPropertyValueInteger("PinNo", getPropertyValueInteger("Pin", myPinNo));
			myNet = getPropertyValueString("Net", myNet);
			myImage = getPropertyValueString("Image", myImage);
			// Read as a double and narrowed to float, so the angle keeps about seven significant
			// digits.
			myOrientation = (float) getPropertyValueDouble("Orientation", myOrientation);
			// Before the first draw only the fields change. After it, each call renders again
			// through initSVGRenderer.
			if (initialised)
				initSVGRenderer();
		}

		/// <summary>
		/// Returns the property so a maker can add options or keep it in a pty* field. A null
		/// description keeps whatever createProperty set.
		/// </summary>
		private IopenBELNONORProperty addProperty(string name, string value, string description)
		{
			IopenBELNONORProperty p = Properties.createProperty(name);
			p.Value = value;
			if (description != null)
				p.Description = description;
			Properties.add(p);
			return p;
		}

		protected void addFrame()
		{
			ptyFrame = addProperty(PTY_FRAME, "", "The frame the shape belongs to");
		}

		protected void addWidth() { addWidth("100"); }
		protected void addWidth(string value) { addProperty("Width", value, "Width"); }

		protected void addHeight() { addHeight("50"); }
		protected void addHeight(string value) { addProperty("Height", value, "Height"); }

		protected void addR() { addR(20); }
		protected void addR(int value) { addProperty("R", Convert.ToString(value), "Radius"); }

		protected void addCX() { addProperty("cx", "0", "Centre x"); }
		protected void addCY() { addProperty("cy", "0", "Centre y"); }

		/// <summary>
		/// A line's second end comes with its first end, which stays at the origin until dragged.
		/// </summary>
		protected void addX2()
		{
			// x1 and y1 are created only by these end-2 makers, so a shape that never calls addX2
			// or addY2 has no x1 or y1 property.
			ptyX1 = addProperty("x1", "0", "(visible = false)");
			ptyX2 = addProperty("x2", "100", "End x");
		}

		protected void addY2()
		{
			ptyY1 = addProperty("y1", "0", "(visible = false)");
			ptyY2 = addProperty("y2", "100", "End y");
		}

		protected void addStroke() { addStroke("black"); }
		protected void addStroke(string value) { addProperty("Stroke", value, "Line colour"); }

		protected void addStrokeWidth()
		{
			IopenBELNONORProperty p = addProperty("StrokeWidth", "1", "Line width");
			// Offers the widths 1 to 5 as options; the default "1" is the first of them.
			for (int i = 1; i <= 5; i++)
				p.Options.AddItem(Convert.ToString(i));
		}

		protected void addFill() { addFill("none"); }
		protected void addFill(string value) { addProperty("Fill", value, "Fill colour"); }

		protected void addOpacity()
		{
			ptyOpacity = addProperty("Opacity", "1", "Fill opacity, 0 to 1");
		}

		/// <summary>
		/// Stroke, stroke width, fill and opacity.
		/// </summary>
		protected void addStandardProperties()
		{
			addStroke();
			addStrokeWidth();
			addFill();
			addOpacity();
		}

		protected void addBorder(string value) { addProperty("Border", value, "Border colour"); }

		protected void addText() { addText("text"); }
		protected void addText(string value) { addProperty("Text", value, "Text"); }

		protected void addFont() { addFont("Arial"); }
		protected void addFont(string value) { addProperty("Font", value, "Font family"); }

		protected void addFontSize() { addFontSize("12"); }
		protected void addFontSize(string value) { addProperty("FontSize", value, "Font size"); }

		protected void addWritingMode()
		{
			IopenBELNONORProperty p = addProperty("WritingMode", "left-to-right", "Text direction");
			p.Options.AddItem("left-to-right");
			p.Options.AddItem("right-to-left");
			p.Options.AddItem("top-to-bottom");
			p.Options.AddItem("bottom-to-top");
		}

		protected void addAlignment()
		{
			IopenBELNONORProperty p = addProperty("Alignment", "Horizontal", "Pin direction");
			p.Options.AddItem("Horizontal");
			p.Options.AddItem("Vertical");
		}

		protected void addPinNo() { addProperty("PinNo", "1", "Pin number"); }
		protected void addPin() { addProperty("Pin", "1", "Pin number"); }

		protected void addNet() { addProperty("Net", "", "Net name"); }

		protected void addImage()
		{
			IopenBELNONORProperty p = addProperty("Image", "", "Image");
			p.setCustomEditor("b64", "");
		}

		protected void addOrientation() { addProperty("Orientation", "0", "Rotation in degrees"); }
	}
}
