/*
 * Defines an action control that moves a frame in both X and Y, by amounts chosen from fixed
 * distances, when its expression is true. initSVGRenderer loads the ActionTranslateXY.png icon
 * once per class and makes a group holding it the active graphic. initialise creates the name,
 * frame, X distance, Y distance and expression properties in that order and sets the initialised
 * flag. propertyChanged is empty, so edits cause no registration here.
 */
using System;
using System.Web;

using com.solvaria.interfaces;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TranslateXYControl : OpenBELNONORComponent
    {
        public const string PTY_NAME = "Name";
        public const string PTY_FRAME = "Frame";
        public const string PTY_DISTANCE_X = "DistanceX";
        public const string PTY_DISTANCE_Y = "DistanceY";
        public const string PTY_EXPRESSION = "Expression";

        /// <summary>
        /// Static per class, so every TranslateXYControl shares one loaded icon.
        /// </summary>
        private static string _imgIcon;
        protected IopenBELNONORXmlNode myPinout;
        protected IopenBELNONORProperty ptyFrame;
        protected IopenBELNONORProperty ptyDistanceX;
        protected IopenBELNONORProperty ptyDistanceY;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyExpression;
        private bool initialised = false;
        private string name_;

        public override void initSVGRenderer()
        {
            if (_imgIcon == null) { _imgIcon = PlatformToolkit.GetImage64Resource("ActionTranslateXY.png"); }

            IopenVBBSVG svg = SVG;

            // A new group with the 48 by 48 icon at (4, -24) becomes the active graphic and is
            // kept in myPinout.
            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(_imgIcon, 4, -24, 48, 48));
            svg.SetActiveGraphic(this.myPinout);
        }

        /// <summary>
        /// Empty, so property edits do nothing in this class.
        /// </summary>
        public override void propertyChanged()
        {
        }

        public override void initialise()
        {
            initialised = true;

            ptyName = Properties.createProperty(PTY_NAME);
            ptyName.Description = "The Name of the Translate Y Action ";
            Properties.add(ptyName);

            ptyFrame = Properties.createProperty(PTY_FRAME);
            ptyFrame.Description = "The Frame to control (Frame) ";
            Properties.add(ptyFrame);

            ptyDistanceX = Properties.createProperty(PTY_DISTANCE_X);
            ptyDistanceX.Description = "The Distance to travel in X when the expression is true ";
            Properties.add(ptyDistanceX);
            // Eight choices, the multiples of 14 from 14 to 112.
            ptyDistanceX.Options.AddItem("14");
            ptyDistanceX.Options.AddItem("28");
            ptyDistanceX.Options.AddItem("42");
            ptyDistanceX.Options.AddItem("56");
            ptyDistanceX.Options.AddItem("70");
            ptyDistanceX.Options.AddItem("84");
            ptyDistanceX.Options.AddItem("98");
            ptyDistanceX.Options.AddItem("112");

            ptyDistanceY = Properties.createProperty(PTY_DISTANCE_Y);
            ptyDistanceY.Description = "The Distance to travel in Y when the expression is true ";
            Properties.add(ptyDistanceY);
            // Y gets the same list as X, so each axis can be set to any of the eight distances on
            // its own.
            ptyDistanceY.Options.AddItem("14");
            ptyDistanceY.Options.AddItem("28");
            ptyDistanceY.Options.AddItem("42");
            ptyDistanceY.Options.AddItem("56");
            ptyDistanceY.Options.AddItem("70");
            ptyDistanceY.Options.AddItem("84");
            ptyDistanceY.Options.AddItem("98");
            ptyDistanceY.Options.AddItem("112");

            ptyExpression = Properties.createProperty(PTY_EXPRESSION);
            ptyExpression.Description = "The Logic expression to calculate XY Coordinate";
            Properties.add(ptyExpression);
        }
    }
}
