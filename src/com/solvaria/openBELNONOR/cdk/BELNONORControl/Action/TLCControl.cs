/*
 * Defines a TLC request action control that draws its icon on the SVG canvas and exposes a name, a
 * command, an expression and a pin as properties. initSVGRenderer loads the TLC.png resource once
 * per class and makes a group holding it the active graphic. initialise creates the properties and
 * sets the initialised flag; propertyChanged is not overridden in this class.
 */
using System;
using System.Web;

using com.solvaria.interfaces;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class TLCControl : OpenBELNONORComponent
    {
        public const string PTY_NAME = "Name";
        public const string PTY_COMMAND = "Command";
        public const string PTY_PIN = "Pin";

        /// <summary>
        /// Static, so the icon is fetched on the first initSVGRenderer call and shared by all
        /// TLCControl instances.
        /// </summary>
        private static string _imgIcon;
        protected IopenBELNONORXmlNode myPinout;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyCommand;
        protected IopenBELNONORProperty ptyExpression;
        protected IopenBELNONORProperty ptyPin;
        private bool initialised = false;
        private string name_;

        public override void initSVGRenderer()
        {
            if (_imgIcon == null) { _imgIcon = PlatformToolkit.GetImage64Resource("TLC.png"); }

            IopenVBBSVG svg = SVG;

            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(_imgIcon, 4, -24, 48, 48));
            svg.SetActiveGraphic(this.myPinout);
        }

        public override void initialise()
        {
            initialised = true;

            ptyName = Properties.createProperty(PTY_NAME);
            ptyName.Description = "The Name of the TLC Request ";
            Properties.add(ptyName);

            ptyCommand = Properties.createProperty(PTY_COMMAND);
            ptyCommand.Description = "The Command to issue ";
            Properties.add(ptyCommand);
            // DigitalWrite is the only command offered.
            ptyCommand.Options.AddItem("DigitalWrite");

            // Created from the literal "Expression", since this class declares no constant for it.
            ptyExpression = Properties.createProperty("Expression");
            ptyExpression.Description = "The Logic expression to issue TLC request on change";
            Properties.add(ptyExpression);

            ptyPin = Properties.createProperty(PTY_PIN);
            ptyPin.Description = "The Pin to expose the virtualization feature (Pin) ";
            Properties.add(ptyPin);
        }
    }
}
