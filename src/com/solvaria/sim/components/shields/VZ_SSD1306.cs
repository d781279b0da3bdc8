/*
 * Display shield that maps thirteen named control and data lines to user-selectable pin numbers
 * and shows a 128x64 bitmap supplied from outside. initialise creates one property per line with
 * its default pin, and propertyChanged copies edited values back into pinDefault and rebuilds the
 * SVG. UpdateBitmap stores new pixels and marks the display dirty. drawDirect then builds the
 * image lazily, draws it, and reports and clears the dirty flag.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using System.Collections.Generic;

namespace com.solvaria.sim.components.shields
{
    [ComVisible(true)]
    public class VZ_SSD1306 : VZ_PRO
    {
        private string[] pinNames = { "CD", "RD", "WR", "CE", "RST", "D0", "D1", "D2", "D3", "D4", "D5", "D6", "D7" };
        /// <summary>
        /// Pin number for the entry of pinNames at the same index. createPins reads it and
        /// propertyChanged overwrites it, so both arrays must keep the same length and order.
        /// </summary>
        private int[] pinDefault = { 15, 18, 17, 14, 16, 8, 9, 10, 11, 4, 5, 6, 7 };

        private IopenBELNONORProperty[] properties;

        /// <summary>
        /// Indexes into pinNames and pinDefault; for example, RST is 4, matching "RST" and default
        /// pin 16.
        /// </summary>
        private const int CD = 0;
        private const int RD = 1;
        private const int WR = 2;
        private const int CE = 3;
        private const int RST = 4;
        private const int D0 = 5;
        private const int D1 = 6;
        private const int D2 = 7;
        private const int D3 = 8;
        private const int D4 = 9;
        private const int D5 = 10;
        private const int D6 = 11;
        private const int D7 = 12;

        /// <summary>
        /// Set only at the end of initialise. Before that, properties is null, so propertyChanged
        /// skips its work.
        /// </summary>
        private bool initialised = false;

        private IBitmap _img;
        private byte[] _pixels;
        private bool _dirty;

        public VZ_SSD1306()
        {
        }

        public override void createPins()
        {
            int i;

            for (i = 0; i < pinDefault.Length; i++)
                createPin(pinDefault[i]);
        }

        public override void propertyChanged()
        {
            if (initialised)
            {
                int i;
                int pinNum;
                bool update = false;

                // Example: if the CD property becomes "20", pinDefault[0] becomes 20 and update is
                // set. int.Parse throws if a value is not a number.
                for (i = 0; i < pinDefault.Length; i++)
                {
                    pinNum = int.Parse(properties[i].Value);
                    if (pinNum != pinDefault[i])
                    {
                        pinDefault[i] = pinNum;
                        update = true;
                    }
                }

                if (update)
                {
                    // The SVG is rebuilt only when at least one pin number actually changed.
                    initSVGRenderer();
                }
            }
            return;
        }

        public override void initialise()
        {
            int i;

            properties = new IopenBELNONORProperty[pinNames.Length];
            
            for (i = 0; i < pinNames.Length; i++)
            {
                properties[i] = Properties.createProperty(pinNames[i]);
                createPinOptions(properties[i]);
                properties[i].Value = pinDefault[i].ToString();
                Properties.add(properties[i]);
            }
            initialised = true;
            return;
        }

        public override void initSVGRenderer()
        {
            base.initSVGRenderer();

            // The shield graphic is drawn inside a new frame scaled to 0.9 and offset by (14, 56).
            String svgText = PlatformToolkit.GetStringResource("INF_SSD1306.XML");
            IopenVBBSVGFrame f = SVG.createFrame();
            f.append(SVG.createGroup(svgText));
            f.scalor(0.9f);
            f.translate(14f, 56f);
        }
        public void UpdateBitmap(byte[] pixels)
        {
            _pixels = pixels;
            // Clearing the cached image forces drawDirect to rebuild it from the new pixels on its
            // next call.
            _img = null;
            _dirty = true;
        }
        public bool IsDirty
        {
            get
            {
                return _dirty;
            }
        }
        public List<IOpenBELNONORVoltage> RegisteredPins
        {
            get
            {
                // Returns a new empty list on every call, because this component registers no pins
                // itself.
                return new List<IOpenBELNONORVoltage>();
            }
        }

        public override bool draw()
        {
            // if we want to brute force a redraw, we can set dirty=true and it will run here
            return _dirty;
        }
        public override bool drawDirect(IGraphics g, double zoom, int orientation, int x, int y, int w, int h)
        {
            if (_img == null)
            {
                // The image is built at a fixed 128x64 from the last pixels passed to
                // UpdateBitmap.
                _img = g.CreateBitmapFromPixels(_pixels, 128, 64, 1);
            }
            // Checked again because creation may yield no image; in that case nothing is drawn but
            // the dirty flag is still cleared.
            if (_img != null)
            {
                // we clamp to a set size regardless of zoom
                g.DrawImage(_img, x, y, 128, 64);
            }
            // Reports whether a redraw was pending, then clears the flag so later draws return
            // false until UpdateBitmap is called again.
            bool temp = _dirty;
            _dirty = false;
            return temp;
        }

        public void DataCommand(int cmd)
        {
            // the MCU wrote something to the data registers. nothing to do on the component side
        }

        public void RegisterCommand(IInfinityViewerNotification notify, int reg)
        {
            // the infinity viewer has requested a particular register. nothing to do
        }

    }
}
