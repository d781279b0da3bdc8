/*
 * Draws into an SVG group through the svg factory, appending lines, circles, polygons, text and
 * pin elements to one node, and tells the parent Arduino to redraw through refresh. Symbol
 * placements are not drawn at once: drawSymbol records them as flat entries in commands, and
 * setPinDiagram(ZalraTro) later replays another instance's list, building one translated and
 * scaled frame per symbol. setPinDiagram(string) instead reads pin directions from XML and sets
 * pin modes on the parent.
 */
using System;
using System.Collections.Generic;
using com.solvaria.interfaces;
using System.Xml;

namespace lornedex.compatibility.arduino
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ZalraTro
    {
        protected internal IopenVBBSVG svg;

        public virtual string PinDiagramDefault
        {
            set
            {
                if (value == null)
                {
                    return;
                }
                else if (value.Equals(""))
                {
                    return;
                }
                // Null or empty input leaves the active graphic unchanged; otherwise a group built
                // from the value becomes active.
                svg.SetActiveGraphic(svg.createGroup(value));
            }
        }

        /// <summary>
        /// Symbol library
        /// </summary>
        public const string SYMBOL_AND_2WAY = "LOGIC:AND-2WAY";
		public const string SYMBOL_AND_4WAY = "LOGIC:AND-4WAY";
		public const string SYMBOL_AND_8WAY = "LOGIC:AND-8WAY";
		public const string SYMBOL_OR_2WAY = "LOGIC:OR-2WAY";
		public const string SYMBOL_OR_4WAY = "LOGIC:OR-4WAY";
		public const string SYMBOL_OR_8WAY = "LOGIC:OR-8WAY";
		public const string SYMBOL_XOR_2WAY = "LOGIC:XOR-2WAY";
		public const string SYMBOL_XOR_4WAY = "LOGIC:XOR-4WAY";
		public const string SYMBOL_XOR_8WAY = "LOGIC:XOR-8WAY";
		public const string SYMBOL_INVERTER = "LOGIC:INVERTER";
		public const string SYMBOL_NAND_2WAY = "LOGIC:NAND-2WAY";
		public const string SYMBOL_NAND_4WAY = "LOGIC:NAND-4WAY";
		public const string SYMBOL_NAND_8WAY = "LOGIC:NAND-8WAY";
		public const string SYMBOL_NOR_2WAY = "LOGIC:NOR-2WAY";
		public const string SYMBOL_NOR_4WAY = "LOGIC:NOR-4WAY";
		public const string SYMBOL_NOR_8WAY = "LOGIC:NOR-8WAY";
		public const string SYMBOL_TQFP32 = "CHIPS:TQFP32";

        public const int GRID = 14;

        /// <summary>
        /// Integer division gives 7.
        /// </summary>
        public const int HALFGRID = GRID / 2;

        private Arduino parent;
        protected internal IopenBELNONORXmlNode group;
        /// <summary>
        /// Each recorded symbol takes five entries in order: the int 1, the symbol string, x, y and
        /// the double scale.
        /// </summary>
        protected internal List<object> commands;
        /// <summary>
        /// Read position into commands, advanced by each Next property.
        /// </summary>
        internal int pos = 0;

        private int NextInt
        {
            get
            {
                // The unboxing cast needs a boxed int; any other boxed type throws
                // InvalidCastException.
                return (int)commands[(pos++)];
            }
        }

        private double NextDouble
        {
            get
            {
                return (double)commands[(pos++)];
            }

        }

        private string NextString
        {
            get
            {
                return (string)commands[(pos++)];
            }

        }

        /// <summary>
        /// Leaves svg, group, parent and commands null, so drawing calls throw
        /// NullReferenceException until the fields are set.
        /// </summary>
        public ZalraTro()
        {
        }

        public ZalraTro(Arduino parent, IopenVBBSVG svg, IopenBELNONORXmlNode group)
        {
            this.svg = svg;
            this.group = group;
            this.parent = parent;
            this.commands = new List<object>();
        }

        public virtual ZalraTro createGraphics()
        {
            // The new instance shares parent and svg but draws into a fresh group and starts with
            // an empty command list.
            return new ZalraTro(parent, svg, svg.createGroup());
        }

        public virtual lornedex.compatibility.arduino.ZalraTroFrame createGraphicsFrame()
        {
            ZalraTroFrame result = new ZalraTroFrame(svg, svg.createFrame());
            return result;
        }

        public virtual void drawLine(int x1, int y1, int x2, int y2, int strokeWidth, string strokeColor)
        {
            group.AppendChild(svg.createLine(x1, y1, x2, y2, strokeWidth, strokeColor));
        }

        public virtual void drawPinCircle(int x, int y, int r, int pinNo)
        {
            group.AppendChild(svg.createPinCircle(x, y, r, pinNo));
        }

        public virtual void refresh()
        {
            // Drawing calls do not mark the parent dirty themselves; this is the only place in the
            // class that does.
            parent.markAsDirty();
        }

        public virtual void drawPolygon(float[] points, string stroke, int strokeWidth, string fillColor)
        {
            group.AppendChild(svg.createPolygon(points, stroke, 1, fillColor));
        }

        /// <summary>
        /// Widens each coordinate to float and delegates to the float overload; the array keeps the
        /// same flat x, y order.
        /// </summary>
        public virtual void drawPolygon(int[] points, string stroke, int strokeWidth, string fillColor)
        {
            int len = points.Length;
            float[] fpoints = new float[len];
            for (var i = 0; i < len; i++)
            {
                fpoints[i] = (float)points[i];
            }

            drawPolygon(fpoints, stroke, strokeWidth, fillColor);
        }


        public virtual void drawRectangle(int x, int y, int width, int height, string stroke, string fillcolor)
        {
            // Corners go (x,y), (x+w,y), (x+w,y+h), (x,y+h); x=2, y=3, width=4, height=5 gives
            // 2,3, 6,3, 6,8, 2,8.
            group.AppendChild(svg.createPolygon(new float[] { x, y, x + width, y, x + width, y + height, x, y + height }, stroke, 1, fillcolor));
        }

        public virtual void drawCircle(int x, int y, int r, string stroke, string fillcolor)
        {
            group.AppendChild(svg.createCircle(x, y, r, stroke, fillcolor));
        }

        public virtual void drawCircle(int x, int y, int r, string fillcolor)
        {
            group.AppendChild(svg.createCircle(x, y, r, fillcolor));
        }

        public virtual BELNONORText drawString(int x, int y, string fontFamily, int fontSize, string stroke, string text)
        {
            IopenBELNONORXmlNode textNode = svg.createText(x, y, fontFamily, fontSize, stroke, text);
            group.AppendChild(textNode);
            // Returns a wrapper on the appended node so the caller can change the text afterwards.
            return new BELNONORText(textNode);
        }

        public virtual BELNONORText drawString(int x, int y, string fontFamily, int fontSize, string stroke, string text, string writeMode)
        {
            IopenBELNONORXmlNode textNode = svg.createText(x, y, fontFamily, fontSize, stroke, text, writeMode);
            group.AppendChild(textNode);
            return new BELNONORText(textNode);
        }

        public virtual void drawPin(int x1, int y1, int x2, int y2, int arduinoPinNo)
        {
            //Puts pin in
            group.AppendChild(svg.createPinLine(x1, y1, x2, y2, arduinoPinNo, 1, "black"));
        }

        public virtual void setPinDiagram(string def)
        {
            if (def == null)
            {
                return;
            }
            // LoadXml throws XmlException on malformed input, and a PIN without a pin or io
            // attribute throws when its Value is read.
            var doc = new XmlDocument();
            doc.LoadXml(def);
            var pins = doc.SelectNodes("//PINS/PIN");
            for (int i = 0; i < pins.Count; i++)
            {
                var pinNode = pins.Item(i);
                int pin = int.Parse(pinNode.Attributes.GetNamedItem("pin").Value);
                string io = pinNode.Attributes.GetNamedItem("io").Value;
                // For example <PINS><PIN pin="3" io="out"/></PINS> calls pinMode(3, 0); io values
                // other than "in" and "out" are skipped.
                if (io.Equals("in"))
                {
                    parent.pinMode(pin, 1);
                }
                else if (io.Equals("out"))
                {
                    parent.pinMode(pin, 0);
                }
            }
        }

        public virtual void setPinDiagram(lornedex.compatibility.arduino.ZalraTro g)
        {
            // Replay reads from this instance's pos, which is not reset here, so entries this
            // instance already consumed are not replayed again.
            svg.SetActiveGraphic(g.group);
            commands = g.commands;
            while (hasCommands())
            {
                // Only code 1 is handled; any other value consumes a single entry and the loop
                // moves on.
                int c = NextInt;
                if (c == 1)
                {
                    //Then it's a graphics chip
                    var svgFrame = svg.createFrame();
                    var symbol = NextString;
                    // Splits at the first colon: "LOGIC:AND-2WAY" loads group AND-2WAY from
                    // LOGIC.svg, while a symbol with no colon makes Substring throw
                    // ArgumentOutOfRangeException.
                    var cmdAt = symbol.IndexOf(":");
                    var defLib = symbol.Substring(0, cmdAt);
                    var symbolName = symbol.Substring(cmdAt + 1);
                    svgFrame.append(svg.createGroup(defLib + ".svg", symbolName));
                    // Arguments evaluate left to right, so the first NextInt is x and the second
                    // y, matching the order drawSymbol adds them.
                    svgFrame.translate(NextInt, NextInt);
                    svgFrame.scalor((float)NextDouble);
                }
            }

        }

        private bool hasCommands()
        {
            return pos < commands.Count;
        }

        /// <summary>
        /// Used when defining
        /// </summary>
        public virtual void drawSymbol(string symbol, int x, int y, double scale)
        {
            // Records the placement instead of drawing it; a later setPinDiagram call that
            // receives this instance replays it.
            commands.Add(1);
            commands.Add(symbol);
            commands.Add(x);
            commands.Add(y);
            commands.Add(scale);
        }

    }

}
