/*
 * Design-time component for an angle action that draws a fixed icon. In initialise it builds
 * properties for a name, the frame to control, an angle for the true and the false result of an
 * expression, a rotation direction and the expression itself. Both angle pickers offer the same
 * nine values in 45-degree steps. Its propertyChanged does nothing, so edits to these properties
 * never redraw the icon.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action {
	[ComVisibleAttribute(true)]
	public class AngleControl : OpenBELNONORComponent{
        protected IopenBELNONORXmlNode myPinout;
        /// <summary>
        /// Static, so the icon is loaded once and shared by every AngleControl instance.
        /// </summary>
        static string _imgIcon;
        public const string PTY_NAME = "Name";
        public const string PTY_FRAME = "Frame";
        public const string PTY_ANGLE_HIGH = "Angle HIGH";
        public const string PTY_ANGLE_LOW = "Angle LOW";
        public const string PTY_DIRECTION = "Direction";
        public const string PTY_EXPRESSION = "Expression";
        protected IopenBELNONORProperty ptyFrame;
        protected IopenBELNONORProperty ptyMaxAngle;
        protected IopenBELNONORProperty ptyMinAngle;
        protected IopenBELNONORProperty ptyDirection;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyExpression;
        string name_;
        string opacityMAX_;
        string opacityMIN_;
		bool initialised=false;

        /// <summary>
        /// Builds a new group holding the 48x48 icon placed at (4,-24) and makes it the active
        /// graphic; this runs on every call even though the image itself is cached.
        /// </summary>
        public override void initSVGRenderer()
        {

            if (_imgIcon == null)
            {
                _imgIcon = PlatformToolkit.GetImage64Resource("ActionAngle.png");
            }
            IopenVBBSVG graphics = SVG;
            this.myPinout = graphics.createGroup();
            this.myPinout.AppendChild(graphics.createImage(_imgIcon, 4, -24, 48, 48));
            graphics.SetActiveGraphic(myPinout);

        }
        /// <summary>
        /// Left empty because the drawn icon does not depend on any of these properties.
        /// </summary>
        public override void propertyChanged()
        {

        }

        /// <summary>
        /// Each property is created, described and registered with Properties, and the references
        /// stay in protected fields where subclasses can read the chosen values.
        /// </summary>
        public override void initialise()
        {
            initialised = true;
            ptyName = Properties.createProperty(PTY_NAME);
            ptyName.Description = "The Name of the Angle Action ";
            Properties.add(ptyName);

            ptyFrame = Properties.createProperty(PTY_FRAME);
            ptyFrame.Description = "The Frame to control (Frame) ";
            Properties.add(ptyFrame);

            ptyMaxAngle = Properties.createProperty(PTY_ANGLE_HIGH);
            ptyMaxAngle.Description = "The Angle when the expression is true ";
            Properties.add(ptyMaxAngle);
            // The offered values run 0 to 180 and then -180 to -45, covering a full turn in
            // 45-degree steps; HIGH is the angle for a true expression.
            ptyMaxAngle.Options.AddItem("0");
            ptyMaxAngle.Options.AddItem("45");
            ptyMaxAngle.Options.AddItem("90");
            ptyMaxAngle.Options.AddItem("135");
            ptyMaxAngle.Options.AddItem("180");
            ptyMaxAngle.Options.AddItem("-180");
            ptyMaxAngle.Options.AddItem("-135");
            ptyMaxAngle.Options.AddItem("-90");
            ptyMaxAngle.Options.AddItem("-45");


            ptyMinAngle = Properties.createProperty(PTY_ANGLE_LOW);
            ptyMinAngle.Description = "The Angle when the expression is false ";
            Properties.add(ptyMinAngle);
            ptyMinAngle.Options.AddItem("0");
            ptyMinAngle.Options.AddItem("45");
            ptyMinAngle.Options.AddItem("90");
            ptyMinAngle.Options.AddItem("135");
            ptyMinAngle.Options.AddItem("180");
            ptyMinAngle.Options.AddItem("-180");
            ptyMinAngle.Options.AddItem("-135");
            ptyMinAngle.Options.AddItem("-90");
            ptyMinAngle.Options.AddItem("-45");

            ptyDirection = Properties.createProperty(PTY_DIRECTION);
            ptyDirection.Description = "The direction of rotation ";
            ptyDirection.Options.AddItem("clockwise");
            ptyDirection.Options.AddItem("counterclockwise");

            // The result of this expression selects between the HIGH and LOW angles defined above.
            ptyExpression = Properties.createProperty(PTY_EXPRESSION);
            ptyExpression.Description = "The Logic expression to calculate Angle";
            Properties.add(ptyExpression);

        }
	}
}
