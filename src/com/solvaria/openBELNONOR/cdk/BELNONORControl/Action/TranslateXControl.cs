/*
 * Defines an action control that moves a frame along X, by a distance chosen from fixed values,
 * when its expression is true. initSVGRenderer draws its icon on the SVG canvas, and initialise
 * creates the name, frame, distance and expression properties. propertyChanged has an empty body,
 * so edits trigger no registration in this class.
 */
using System;
using System.Web;

using com.solvaria.interfaces;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TranslateXControl : OpenBELNONORComponent
    {
        public const string PTY_NAME = "Name";
        public const string PTY_FRAME = "Frame";
        public const string PTY_DISTANCE = "Distance";
        public const string PTY_EXPRESSION = "Expression";

        /// <summary>
        /// Static per class, so one icon is loaded and shared by every TranslateXControl.
        /// </summary>
        private static string _imgIcon;
        protected IopenBELNONORXmlNode myPinout;
        protected IopenBELNONORProperty ptyFrame;
        protected IopenBELNONORProperty ptyDistance;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyExpression;
        private bool initialised = false;
        private string name_, opacityMAX_, opacityMIN_;

        public override void initSVGRenderer()
        {
            if (_imgIcon == null) { _imgIcon = PlatformToolkit.GetImage64Resource("ActionTranslateX.png"); }

            IopenVBBSVG svg = SVG;

            // A new group with the 48 by 48 icon at (4, -24) becomes the active graphic and is
            // kept in myPinout.
            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(_imgIcon, 4, -24, 48, 48));
            svg.SetActiveGraphic(this.myPinout);
        }

        /// <summary>
        /// Empty, so property edits do nothing here.
        /// </summary>
        public override void propertyChanged()
        {
        }

        public override void initialise()
        {
            initialised = true;

            ptyName = Properties.createProperty(PTY_NAME);
            ptyName.Description = "The Name of the Translate X Action ";
            Properties.add(ptyName);

            ptyFrame = Properties.createProperty(PTY_FRAME);
            ptyFrame.Description = "The Frame to control (Frame) ";
            Properties.add(ptyFrame);

            ptyDistance = Properties.createProperty(PTY_DISTANCE);
            ptyDistance.Description = "The Distance to travel when the expression is true ";
            Properties.add(ptyDistance);
            // Eight choices, the multiples of 14 from 14 to 112.
            ptyDistance.Options.AddItem("14");
            ptyDistance.Options.AddItem("28");
            ptyDistance.Options.AddItem("42");
            ptyDistance.Options.AddItem("56");
            ptyDistance.Options.AddItem("70");
            ptyDistance.Options.AddItem("84");
            ptyDistance.Options.AddItem("98");
            ptyDistance.Options.AddItem("112");

            ptyExpression = Properties.createProperty(PTY_EXPRESSION);
            ptyExpression.Description = "The Logic expression to calculate distance";
            Properties.add(ptyExpression);
        }
    }
}
