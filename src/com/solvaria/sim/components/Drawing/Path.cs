/*
 * Draws a free-form SVG path inside a rotatable frame, using path data taken from the SVG
 * property. initialise registers the SVG and Rotate properties along with stroke, stroke width,
 * fill and opacity. propertyChanged turns those values into one complete <path> element string,
 * stored in _svg. Once the renderer is initialised, that method rebuilds the graphic whenever the
 * string changes. initSVGRenderer wraps _svg in a group inside a new frame and applies the
 * rotation.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.Drawing
{
    [ComVisible(true)]
    public class Path : SVGDrawing
    {
        /// <summary>
        /// The default path data is only a move to the origin, so the path draws nothing until real
        /// data is set.
        /// </summary>
        private const string DEFAULT_INIT = "M0,0 ";
        protected IopenBELNONORProperty ptyRotate;
        protected IopenBELNONORProperty ptySVG;
        /// <summary>
        /// Holds the last &lt;path&gt; markup that was built. propertyChanged compares against it
        /// so it can skip rebuilding when nothing differs.
        /// </summary>
        private string _svg;
        private IopenVBBSVGFrame frame;

        #region Methods

        public override void initSVGRenderer()
        {
            initialised = true;

            IopenVBBSVG svg = SVG;
            myPinout = svg.createGroup("<g  id=\"" + SVGDrawing.ElementId() + "\" ></g>");

            svg.SetActiveGraphic(myPinout);

            frame = svg.createFrame();

            frame.append(svg.createGroup("<g>" + _svg + "</g>"));

            // Rotate is read as an integer, so the text "90" gives a rotation of 90.
            frame.rotate(Convert.ToInt32(ptyRotate.Value));
        }

        public override void initialise()
        {
            addFrame();

            ptySVG = Properties.createProperty("SVG");
            ptySVG.Value = DEFAULT_INIT;
            Properties.add(ptySVG);

            ptyRotate = Properties.createProperty("Rotate");
            ptyRotate.Value = "0";
            Properties.add(ptyRotate);

            addStroke();
            addStrokeWidth();
            addFill();
            addOpacity();
        }

        public override void propertyChanged()
        {
            string lsvg = getPropertyValueString("SVG", DEFAULT_INIT);
            string t = "<path fill-opacity=\"" + Opacity + "\"  stroke=\"" + Stroke + "\" stroke-width = \"" + Convert.ToString(StrokeWidth) + "\" fill=\"" + Fill + "\" d=\"" + lsvg + "\" />";

            // The comparison has to run before _svg is overwritten, or it would always find the
            // strings equal.
            bool changed = t != _svg;
            _svg = t;

            // Before the first initSVGRenderer call there is nothing to rebuild; that call later
            // picks up the _svg stored here.
            if (initialised && changed) initSVGRenderer();

            // A change to Rotate alone does not alter the markup, so changed stays false; the
            // rotation is therefore reapplied here on every property change.
            if (frame != null && ptyRotate != null) frame.rotate(Convert.ToInt32(ptyRotate.Value));
        }

        #endregion
    }
}
