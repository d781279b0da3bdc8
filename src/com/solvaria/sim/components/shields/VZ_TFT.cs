/*
 * Simulated TFT display whose drawing API (background, stroke, fill, line, rect, circle, text,
 * image) paints onto an off-screen 160x128 canvas, which drawDirect copies to the host graphics.
 * drawDirect creates the canvas lazily and ripUp discards it, so drawing calls need a prior
 * drawDirect to have a canvas. Drawing calls set dirty, which draw reports and clears. If an
 * IDirty proxy has been registered, draw asks the proxy instead, and drawDirect asks it to Render
 * before each copy.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using System.Collections.Generic;

namespace com.solvaria.sim.components.shields
{
    [ComVisible(true)]
    public class VZ_TFT : OpenBELNONORComponent
    {
        /// <summary>
        /// Reported by width() and height(), which differ from the 160x128 that Width() and
        /// Height() return.
        /// </summary>
        private float screenWidth = 400;
        private float screenHeight = 300;
        /// <summary>
        /// Text size multiplier: setTextSize scales the 8-point base font by it, and write moves
        /// down fontSize*10 pixels per newline.
        /// </summary>
        private int fontSize = 1;

        private IGraphics g;

        private IColor backgroundColor;

        private IPen currentPen;
        private IBrush currentBrush;

        private IFont f;
        private IBrush fontBrush;

        /// <summary>
        /// Cursor moved by line, rect, circle, image and text; write draws at it.
        /// </summary>
        private int currentX;
        private int currentY;

        private IGraphics gCanvas;
        private IBitmap canvas;

        internal IOpenBELNONORVoltage myInputPin;
        internal IopenBELNONORXmlNode myPinout;

        /// <summary>
        /// Per-color caches keyed by the 16-bit color value, so each color, pen and brush is
        /// created once from gCanvas.
        /// </summary>
        private Dictionary<int, IColor> _colors = new Dictionary<int, IColor>();
        private Dictionary<int, IPen> _pens = new Dictionary<int, IPen>();
        private Dictionary<int, IBrush> _brushes = new Dictionary<int, IBrush>();

        /// <summary>
        /// One-entry cache of the last color lookup; -1 marks it empty before any lookup.
        /// </summary>
        private int _lastColorCache = -1;
        private IColor _lastColor;

        /// <summary>
        /// Set by drawing calls and read-and-cleared by draw when no proxy is registered.
        /// </summary>
        private bool dirty;
        /// <summary>
        /// Registered through RegisterDirty; once set, it decides dirtiness and is asked to render
        /// before each frame is copied.
        /// </summary>
        private IDirty _proxy;

        public VZ_TFT() : base()
        {
        }
        public override int PinCount
        {
            get
            {
                return (28);
            }
        }
        public void RegisterDirty(IDirty remote)
        {
            _proxy = remote;
        }

        /// <summary>
        /// Called to wire up all the lines
        /// </summary>
        /// <param name="portInterface">A reference to all the pins for this component</param>
        /// <param name="errors">Use this to report any errors that wiring might raise</param>
        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Only pin 14 is used, and it is registered as a voltage sink only if the port
            // interface returns it.
            myInputPin = portInterface.getPin(14);
            if (myInputPin != null)
                myInputPin.RegisterAsVoltageSink(this);
        }

        //
        // We either draw directly (when just the design view), or use a bitmap
        // if this component is living inside another component
        //===================

        public override bool draw()
        {
            if (_proxy != null)
            {
                return _proxy.Dirty();
            }
            else
            {
                // Read-and-clear, so each batch of drawing produces a single true.
                bool temp = dirty;
                dirty = false;
                return temp;
            }
        }

        // if we're embeded NOT living on our own, we'll get this call to get out static image drawn
        public virtual void createStaticGraphic(IopenVBBSVG svg, IopenBELNONORXmlNode pinout, bool createPins)
        {
            // 160x128pixels
            pinout.AppendChild(svg.createRectangle(0, 0, 320, 160, "black", "black"));
            // The pin marker sits just right of the 320x160 screen rectangle, at x = 334.
            pinout.AppendChild(svg.createPinCircle(334, 0, 4, 1));
        }
        //=======================
        // this is only used if we're viewed on its own (its not embedded in another component/MPLAB)
        public override void initSVGRenderer()
        {
            String svgText = PlatformToolkit.GetStringResource("TFT.XML");
            IopenBELNONORXmlNode graph = SVG.createGroup(svgText);
            SVG.SetActiveGraphic(graph);
        }

        public override void sweepPins(double elapsedTime)
        {
        }

        public override double step(double timeStep, IopenBELNONORStepInfo info)
        {
            // The component has no timed behaviour, so it hands back whatever notifyNeverChanges
            // returns.
            return info.notifyNeverChanges();
        }

        #region private helper functions
        /// <summary>
        /// Resets the cursor and defaults (white pen, black fill, white 8-point Arial text, black
        /// background) and creates the 160x128 canvas that every drawing API call targets.
        /// </summary>
        private void initialiseCanvas(IGraphics g)
        {
            currentX = 0;
            currentY = 0;

            currentPen = g.PensWhite;
            currentBrush = g.BrushesBlack;

            f = g.createFont("Arial", 8);
            fontBrush = g.createSolidBrush(g.FromArgb(255, 255, 255));
            
            backgroundColor = g.ColorBlack;

            // our internal canvas is created at the right size (so we must write our scaling translations instaed of the regular macro system)
            canvas = g.createBitmap(160, 128);
            gCanvas = g.createGraphicsFromImage(canvas);
        }
        public IGraphics getGraphics()
        {
            return gCanvas;
        }
        /// <summary>
        /// Converts an RGB565 value by taking red from bits 11-15, green from bits 5-10 and blue
        /// from bits 0-4, each shifted up to 8 bits. Example: 0xF800 gives (0xF8, 0, 0) and 0x07E0
        /// gives (0, 0xFC, 0).
        /// </summary>
        public IColor getColor(int color)
        {
            // Repeated lookups of the same value return here before the dictionary is consulted.
            if (color == _lastColorCache) return _lastColor;

            if (_colors.ContainsKey(color))
            {
                _lastColor = _colors[color];
                _lastColorCache = color;
                return _lastColor;
            }
            int red = ((color >> 8) & 0xF8);
            int green = ((color >> 3) & 0xFC);
            int blue = ((color << 3) & 0xFF);

            IColor c = gCanvas.FromArgb(red, green, blue);
            _colors.Add(color, c);
            _lastColor = c;
            _lastColorCache = color;
            return c;
        }
        /// <summary>
        /// Pens are 1 pixel wide and created only the first time a color value is seen.
        /// </summary>
        public IPen getPen(int color)
        {
            if (_pens.ContainsKey(color))
            {
                return _pens[color];
            }
            IPen p = gCanvas.createPen(getColor(color), 1);
            _pens.Add(color, p);
            return p;
        }
        public IBrush getSolidBrush(int color)
        {
            if (_brushes.ContainsKey(color))
            {
                return _brushes[color];
            }
            IBrush b = gCanvas.createSolidBrush(getColor(color));
            _brushes.Add(color, b);
            return b;
        }
        public override bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        {
            // Built on the first draw, and again after ripUp, from the host graphics.
            if (canvas == null)
                initialiseCanvas(g);

            if(_proxy != null)
                _proxy.Render();

            // Orientation -1 stretches the canvas to the given box. Otherwise the canvas is offset
            // by (29, 57) and sized 240x192 (1.5 times 160x128), both scaled by zoom. Example:
            // zoom 2 draws at x+58, y+114 with size 480x384.
            if (orientation == -1)
            {
                g.DrawImage(canvas, x, y, w, h);
            }
            else
            {
                g.DrawImage(canvas, x + (int)(zoom * 29), y + (int)(zoom * 57), (int)(240 * zoom), (int)(192 * zoom));
            }
            return true;
        }

        public override void ripUp()
        {
            base.ripUp();
            // With the canvas gone, the next drawDirect recreates it, which also resets the
            // cursor, colors and font.
            canvas = null;
        }
        #endregion

        #region TFT API functions
        // Refresh is kept so that user code calling it still works; it just marks the display for redraw
        public void Refresh()
        {
            dirty = true;
        }

        // the resolution cannot be changed, so these return the fixed size of the display
        public int Width()
        {
            return (160);
        }

        public int Height()
        {
            return (128);
        }

        public void begin()
        {
        }

        // this sets the background colors for clears (not immediate, but set for later use)
        public void background(int red, int green, int blue)
        {
            // The canvas is cleared to the new color right away, besides the color being stored.
            backgroundColor = gCanvas.FromArgb(red, green, blue);
            gCanvas.Clear(backgroundColor);
            
            dirty = true;
        }
        // set the pen color for lines
        public void stroke(int red, int green, int blue)
        {
            // One color sets both the outline pen and the text brush, so text and point also use
            // the stroke color.
            IColor pc = gCanvas.FromArgb(red, green, blue);
            currentPen = gCanvas.createPen(pc, 1d);
            fontBrush = gCanvas.createSolidBrush(pc);
        }
        // set the fill color for graphics
        public void fill(int red, int green, int blue)
        {
            currentBrush = gCanvas.createSolidBrush(gCanvas.FromArgb(red, green, blue));
            dirty = true;
        }
        /// <summary>
        /// rect, circle and line test for null and skip the fill or outline.
        /// </summary>
        public void noFill()
        {
            currentBrush = null;
        }
        public void noStroke()
        {
            currentPen = null;
        }
        public void line(int x1, int y1, int x2, int y2)
        {
            // The cursor moves to the end point even when noStroke has removed the pen.
            currentX = x2;
            currentY = y2;

            if (currentPen != null)
                gCanvas.DrawLine(currentPen, x1, y1, x2, y2);
            dirty = true;
        }
        public int width()
        {
            return (int)screenWidth;
        }
        public int height()
        {
            return (int)screenHeight;
        }
        public void rect(int x, int y, int width, int height)
        {
            currentX = x;
            currentY = y;

            // The fill is drawn before the outline so the outline stays visible on top.
            if (currentBrush != null)
                gCanvas.FillRectangle(currentBrush, x, y, width, height);
            if (currentPen != null)
                gCanvas.DrawRectangle(currentPen, x, y, width, height);

            dirty = true;
        }
        public void circle(int x, int y, int radius)
        {
            currentX = x;
            currentY = y;

            if(currentBrush != null)
                gCanvas.FillEllipse(currentBrush, x - radius, y - radius, 2 * radius, 2 * radius);
            if(currentPen != null)
                gCanvas.DrawEllipse(currentPen, x - radius, y - radius, 2 * radius, 2 * radius);

            dirty = true;
        }
        public void point(int x, int y)
        {
            // Drawn as a 1x1 rectangle with the text brush, so it uses the stroke color and is
            // drawn even after noStroke.
            gCanvas.FillRectangle(fontBrush, x, y, 1, 1);

            dirty = true;
        }
        public void image(IBitmap image, int x, int y)
        {
            currentX = x;
            currentY = y;

            if (image != null)
            {
                gCanvas.DrawImage(image, x, y);
                dirty = true;
            }
        }
        public IBitmap loadImage(String path, String name)
        {
            // Path and name are joined with no separator, so path must end with one. Returns null
            // if the file does not exist.
            String fqp = path + name;
            if (System.IO.File.Exists(fqp))
            {
                return gCanvas.createBitmap(fqp);
            }
            else
            {
                return null;
            }
        }

        public void setTextSize(int size)
        {
            fontSize = size;
            // Example: size 2 gives a 16-point font.
            f = gCanvas.createFont("Arial", 8 * size);
        }

        public void text(char[] txt, int x, int y)
        {
            text(new String(txt), x, y);
        }
        public void text(string text, int x, int y)
        {
            currentX = x;
            currentY = y;

            gCanvas.DrawString(text, f, fontBrush, x, y, 0);

            dirty = true;
        }
        public void write(byte[] buf, int len)
        {
            // A two-byte CR LF buffer only moves the cursor down one line without resetting X. Any
            // other buffer is decoded with the system default encoding and drawn at the cursor,
            // which write does not advance.
            if (len == 2 && buf[0] == 13 && buf[1] == 10)
            {
                // CR, LF, just a newline
                currentY += (fontSize * 10);
            }
            else
            {
                gCanvas.DrawString(System.Text.Encoding.Default.GetString(buf), f, fontBrush, currentX, currentY, 0);
                dirty = true;
            }
        }
        #endregion
    }
}
