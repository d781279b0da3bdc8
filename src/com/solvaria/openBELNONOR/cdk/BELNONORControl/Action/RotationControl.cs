/*
 * Defines a rotation action control that draws its icon on the SVG canvas and exposes a name, the
 * frame to turn, a maximum speed and a logic expression as properties. initSVGRenderer loads the
 * icon once per class and makes it the active graphic, and initialise creates the properties and
 * sets the initialised flag. propertyChanged has an empty body, so edits register nothing with the
 * renderer in this class.
 */
using System;
using System.Web;

using com.solvaria.interfaces;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RotationControl : OpenBELNONORComponent
    {
        public const string PTY_NAME = "Name";
        public const string PTY_FRAME = "Frame";
        /// <summary>
        /// Code that looks up this property must use this exact string.
        /// </summary>
        public const string PTY_MAX_SPEED = "MaxiumSpeed";
        public const string PTY_EXPRESSION = "Expression";

        /// <summary>
        /// Static, so one icon string is loaded once and shared by all RotationControl instances.
        /// </summary>
        private static string _imgIcon;
        protected IopenBELNONORXmlNode myPinout;
        protected IopenBELNONORProperty ptyFrame;
        protected IopenBELNONORProperty ptyMaxSpeed;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyExpression;
        private bool initialised = false;
        private string name_;

        public override void initSVGRenderer()
        {
            if (_imgIcon == null) { _imgIcon = PlatformToolkit.GetImage64Resource("ActionAngle.png"); }

            IopenVBBSVG svg = SVG;

            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(_imgIcon, 4, -24, 48, 48));
            svg.SetActiveGraphic(this.myPinout);
        }

        /// <summary>
        /// Empty override: property edits cause no work in this class.
        /// </summary>
        public override void propertyChanged()
        {
        }

        public override void initialise()
        {
            initialised = true;

            ptyName = Properties.createProperty(PTY_NAME);
            ptyName.Description = "The Name of the Angle Action ";
            Properties.add(ptyName);

            ptyFrame = Properties.createProperty(PTY_FRAME);
            ptyFrame.Description = "The Frame to control (Frame) ";
            Properties.add(ptyFrame);

            ptyMaxSpeed = Properties.createProperty(PTY_MAX_SPEED);
            ptyMaxSpeed.Description = "The Speed in rotations per minute when HIGH";
            // Starts at "1", which is also the only option offered; the description gives the unit
            // as rotations per minute.
            ptyMaxSpeed.Value = "1";
            Properties.add(ptyMaxSpeed);
            ptyMaxSpeed.Options.AddItem("1");

            ptyExpression = Properties.createProperty(PTY_EXPRESSION);
            ptyExpression.Description = "The Logic expression to calculate Speed";
            Properties.add(ptyExpression);
        }
    }
}
