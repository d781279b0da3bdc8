/*
 * Defines a virtualization action control that draws an icon on the SVG canvas and exposes a name,
 * a canvas, a process and a pin as properties. initSVGRenderer loads the ActionTranslateY.png
 * resource once per class and makes a group holding it the active graphic. initialise creates the
 * properties in that order and sets the initialised flag.
 */
using System;
using System.Web;

using com.solvaria.interfaces;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class VirtualizationControl : OpenBELNONORComponent
    {
        public const string PTY_NAME = "Name";
        public const string PTY_CANVAS = "Canvas";
        public const string PTY_PROCESS = "Process";
        public const string PTY_PIN = "Pin";

        /// <summary>
        /// Static to this class, so it is cached apart from TranslateYControl's field even though
        /// both load the same resource.
        /// </summary>
        private static string _imgIcon;
        protected IopenBELNONORXmlNode myPinout;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyCanvas;
        protected IopenBELNONORProperty ptyProcess;
        protected IopenBELNONORProperty ptyPin;
        private bool initialised = false;
        private string name_;

        public override void initSVGRenderer()
        {
            if (_imgIcon == null) { _imgIcon = PlatformToolkit.GetImage64Resource("ActionTranslateY.png"); }

            IopenVBBSVG svg = SVG;

            // A new group with the 48 by 48 icon at (4, -24) becomes the active graphic and is
            // kept in myPinout.
            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(_imgIcon, 4, -24, 48, 48));
            svg.SetActiveGraphic(this.myPinout);
        }

        public override void initialise()
        {
            initialised = true;

            ptyName = Properties.createProperty(PTY_NAME);
            ptyName.Description = "The Name of the Virtualization ";
            Properties.add(ptyName);

            ptyCanvas = Properties.createProperty(PTY_CANVAS);
            ptyCanvas.Description = "The Canvas to control (Canvas) ";
            Properties.add(ptyCanvas);

            ptyProcess = Properties.createProperty(PTY_PROCESS);
            ptyProcess.Description = "The Process to virtualize ";
            Properties.add(ptyProcess);
            // TFT is the only process offered.
            ptyProcess.Options.AddItem("TFT");

            // As with Canvas above, the description names the expected kind of value in
            // parentheses.
            ptyPin = Properties.createProperty(PTY_PIN);
            ptyPin.Description = "The Pin to expose the virtualization feature (Pin) ";
            Properties.add(ptyPin);
        }
    }
}
