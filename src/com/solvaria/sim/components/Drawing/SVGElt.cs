/*
 * Holds a user-supplied SVG fragment as a component property and draws it inside a scaled, rotated
 * frame. initialise creates the Frame, SVG, Import, ScaleFactor and Rotate properties.
 * propertyChanged loads a chosen import file into the SVG property and caches the SVG string and
 * scale factor. It rebuilds the graphic through initSVGRenderer only after a first render, and
 * only when either cached value has changed. Once a frame exists, rotation is applied again on
 * every property change.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.Drawing
{
	[ComVisible(true)]
	public class SVGElt : OpenBELNONORComponent
	{
		/// <summary>
		/// Static and shared by all instances, and it hides the base member of the same name. Each
		/// ElementId call therefore yields a number not handed out before in this process.
		/// </summary>
		new public static int id;

		//
		// Maintain the content of this string manually when changing the default initialization
		//
		private const string DEFAULT_INIT = "<rect x1=\"0\" y1=\"0\" width=\"30\" height=\"20\" stroke=\"black\" fill=\"green\" />";

		protected IopenBELNONORXmlNode myPinout;

		protected IopenBELNONORProperty ptyRotate;
		protected IopenBELNONORProperty ptySVG;
		protected IopenBELNONORProperty ptyImport;
		protected IopenBELNONORProperty ptyScaleFactor;

		private string mySVGStr;
		private string myScaleFactor;

		protected IopenBELNONORProperty ptyFrame;
		protected const string PTY_FRAME = "Frame";

		protected bool initialised = false;

		private IopenVBBSVGFrame frame;

		private IVBBApp mInfo;

		public SVGElt() {
		}

		public SVGElt(IVBBApp info) {
			mInfo = info;
		}

        public static string ElementId() {
            id = id + 1;
            return BELNONORConverter.ToString(id);
        }

        /// <summary>
        /// Precondition: mySVGStr must already hold a value from propertyChanged, because
        /// StartsWith is called on it. Every call builds a new group under a fresh ElementId, so a
        /// rebuild never reuses an earlier group id.
        /// </summary>
        public override void initSVGRenderer() {

			initialised = true;

			IopenVBBSVG svg = SVG; 

			myPinout = svg.createGroup("<g  id=\"" + ElementId() + "\" ></g>");

			svg.SetActiveGraphic(myPinout);

			frame = svg.createFrame();

			if (mySVGStr.StartsWith("<")) {
				frame.append(svg.createGroup(mySVGStr));
			} else {
				frame.append(svg.createGroup(mySVGStr));
			}

			frame.scalor(BELNONORConverter.ToFloat(ptyScaleFactor.Value));
			frame.rotate(BELNONORConverter.ToInt32(ptyRotate.Value));
        }

		public void addFrame() {
			ptyFrame = Properties.createProperty(PTY_FRAME);
			ptyFrame.Description = "(Frame)";
			Properties.add(ptyFrame);
		}

		/// <summary>
		/// If the import throws anything, the SVG property gets the default rectangle instead of an
		/// error.
		/// </summary>
		private string ImportSVG( string fname ) {
			try {
				return PlatformToolkit.ImportSVG( fname, mInfo.Token, mInfo.Licenses );
			} catch (Exception) {
                return DEFAULT_INIT;
			}
		}

		public override void propertyChanged() {

			//
			// The import property uses a browse button and returns a file which contains
			// the SVG file to load, we then want to put it back empty so that the FileBrowser
			// does not get confused next time.
			//
			if (!System.String.IsNullOrEmpty(ptyImport.Value)) {

				String filename = ptyImport.Value;

				ptyImport.Value = "";
				
				if (System.IO.File.Exists(filename)) {
					ptySVG.Value = ImportSVG(filename);
				}
			}

			string svgstr = getPropertyValueString( "SVG", DEFAULT_INIT);
			// Example: editing ScaleFactor from "1.0" to "2" with the SVG unchanged sets changed
			// to true and forces a rebuild. An edit to Rotate alone leaves changed false and is
			// handled further down.
			bool changed = ( svgstr != mySVGStr ) || ( myScaleFactor != ptyScaleFactor.Value );
			mySVGStr = svgstr;
			myScaleFactor = ptyScaleFactor.Value;

			if ( initialised && changed ) {
				initSVGRenderer();
			}

			if ( frame != null && ptyRotate != null ) {
				frame.rotate( System.Convert.ToInt32( ptyRotate.Value ) );
			}
		}

		public override void initialise() {

			addFrame();

			ptySVG = Properties.createProperty( "SVG" );
			ptySVG.Value = DEFAULT_INIT;
			ptySVG.setCustomEditor("comment", "");
			Properties.add(ptySVG);

			ptyImport = Properties.createProperty("Import");
			ptyImport.Value = "";
			ptyImport.setCustomEditor("FileBrowser(absolute)", "Scalar Vector Graphics| *.SVG");
			Properties.add(ptyImport);

			ptyScaleFactor = Properties.createProperty( "ScaleFactor" );
			ptyScaleFactor.Value = "1.0";
			Properties.add(ptyScaleFactor);

			ptyRotate = Properties.createProperty( "Rotate" );
			ptyRotate.Value = "0";
			Properties.add(ptyRotate);
		}
	}
}
