/*
 * Declares a scale action control with a name, a frame, LOW and HIGH scale values, an expression
 * and an axis choice. The first five properties come from name/description pairs via the inherited
 * createProperties. The axis property is built by hand after them because it also needs options
 * and a default.
 */
using System;

using com.solvaria.sim;
using com.solvaria.interfaces;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ScaleControl : ActionControl
    {
        public const string PTY_NAME = "Name";
        public const string PTY_FRAME = "Frame";
        public const string PTY_MIN = "Scale LOW";
        public const string PTY_MAX = "Scale HIGH";
        public const string PTY_EXPRESSION = "Expression";
        public const string PTY_AXIS = "Axis";

        public ScaleControl() : base("Scale")
        {
        }

        public override void initialise()
        {
            // The trailing comma is allowed and adds no entry, so the array still holds five
            // pairs.
            string[] propertyValues = new string[] {
                    PTY_NAME, "The name of this Action",
                    PTY_FRAME, "The frame to scale (Frame)",
                     PTY_MIN, "The minimum scale when expression = LOW",
                     PTY_MAX, "The maximum scale when expression = HIGH",
                    PTY_EXPRESSION, "The duration of the pulse (expression)",
                };
            createProperties(propertyValues);

            // Offers X, Y or XY and defaults to XY. It is added last, after the paired properties.
            IopenBELNONORProperty pty = Properties.createProperty(PTY_AXIS);
            pty.Description = "The axis to scale ";
            pty.Options.AddItem("X");
            pty.Options.AddItem("Y");
            pty.Options.AddItem("XY");
            pty.Value = "XY";
            Properties.add(pty);
        }
    }
}
