/*
 * Defines an opacity action control that draws its icon on the SVG canvas and exposes a name, HIGH
 * and LOW opacity choices and a logic expression as properties. initialise creates the properties
 * and sets the initialised flag, and initSVGRenderer draws the icon. propertyChanged turns the
 * current name and HIGH opacity into a drawing parameter registered with the SVG renderer once all
 * three watched values are filled in.
 */
using System;
using System.Web;


using com.solvaria.interfaces;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class OpacityControl : OpenBELNONORComponent
    {
        /// <summary>
        /// Static, so the icon is fetched on the first initSVGRenderer call and then shared by
        /// every OpacityControl instance.
        /// </summary>
        private static string _imgIcon;
        protected IopenBELNONORXmlNode myPinout;

        protected IopenBELNONORProperty ptyOpacityHigh;
        protected IopenBELNONORProperty ptyOpacityLow;
        protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyExpression;
        private bool initialised = false;
        private string name_, opacityMAX_, opacityMIN_;

        public override void initSVGRenderer()
        {
            if (_imgIcon == null) { _imgIcon = PlatformToolkit.GetImage64Resource("ActionOpacity.png"); }

            IopenVBBSVG svg = SVG;

            // A new group holding the 48 by 48 icon at (4, -24) becomes the active graphic, and
            // myPinout keeps a reference to it.
            myPinout = svg.createGroup();
            myPinout.AppendChild(svg.createImage(_imgIcon, 4, -24, 48, 48));
            svg.SetActiveGraphic(this.myPinout);
        }

        public override void propertyChanged()
        {
            if (!initialised) return;

            string name = ptyName.Value;
            string opacityMAX = ptyOpacityHigh.Value;
            string opacityMIN = ptyOpacityLow.Value;

            // Name and both opacity values take part in the change check and in the non-empty test
            // below; the cache is refreshed even when nothing is registered.
            if (name != name_ || opacityMAX_ != opacityMAX || opacityMIN_ != opacityMIN)
            {
                name_ = name; opacityMAX_ = opacityMAX; opacityMIN_ = opacityMIN;

                if (!string.IsNullOrEmpty(name_) && !string.IsNullOrEmpty(opacityMAX_) && !string.IsNullOrEmpty(opacityMIN_))
                {
                    // The parameter gets the name and an empty second argument, with Opacity set
                    // on the next line.
                    ZalraTro.DrawParameter dp = new ZalraTro.DrawParameter(name_, "");
                    // Scales the converted Opacity HIGH value to the 255 scale: a converted 100
                    // gives 255 and 0 gives 0, and the int cast drops any fraction.
                    dp.Opacity = (int)(255 * (com.solvaria.openBELNONOR.common.BELNONORConverter.RangePropertyValue(opacityMAX_) / 100));
                    SVG.registerDrawingParameter(dp);
                }
            }
        }

        public override void initialise()
        {
            initialised = true;

            ptyName = Properties.createProperty("Name");
            ptyName.Description = "The Name of the opacity Action ";
            Properties.add(ptyName);

            ptyOpacityHigh = Properties.createProperty("Opacity HIGH");
            ptyOpacityHigh.Description = "The Opacity color when the expression is true ";
            Properties.add(ptyOpacityHigh);
            // Four choices from 0% to 100%; the LOW property gets the same list.
            ptyOpacityHigh.Options.AddItem("0%");
            ptyOpacityHigh.Options.AddItem("25%");
            ptyOpacityHigh.Options.AddItem("50%");
            ptyOpacityHigh.Options.AddItem("100%");

            ptyOpacityLow = Properties.createProperty("Opacity LOW");
            ptyOpacityLow.Description = "The Intensity color when the expression is false";
            Properties.add(ptyOpacityLow);
            ptyOpacityLow.Options.AddItem("0%");
            ptyOpacityLow.Options.AddItem("25%");
            ptyOpacityLow.Options.AddItem("50%");
            ptyOpacityLow.Options.AddItem("100%");

            ptyExpression = Properties.createProperty("Expression");
            ptyExpression.Description = "The Logic expression to calculate Opacity";
            Properties.add(ptyExpression);
        }
    }
}
