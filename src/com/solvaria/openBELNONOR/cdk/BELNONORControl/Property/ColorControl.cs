/*
 * Named colour property component that draws a fixed icon. It defines a name, a default colour
 * picked from the shared named-colour list, and a list of valid colours that starts as "all". Once
 * initialised, a change to Name or Default Color with both non-empty registers a drawing parameter
 * under that name. That parameter carries the default colour converted to an SVG colour.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Property {
	[ComVisibleAttribute(true)]
	public class ColorControl : OpenBELNONORComponent{

        protected IopenBELNONORXmlNode myPinout;

		protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyDefault;
        protected IopenBELNONORProperty ptyColors;
        /// <summary>
        /// Static, so all instances share one icon that is loaded on the first render.
        /// </summary>
        static string _imgIcon;
        /// <summary>
        /// Previous Name and Default Color values, compared on each call to decide whether to
        /// register again.
        /// </summary>
        string name_ = "";
        string color_;
        bool initialised = false;
        ZalraTro.DrawParameter param;

        public ColorControl()
        {
        }

        public override void initSVGRenderer()
        {
         
            if (_imgIcon == null)
            {
                _imgIcon = PlatformToolkit.GetImage64Resource("ColorProperty.png");
			}
            IopenVBBSVG graphics = SVG;
            this.myPinout = graphics.createGroup();
            this.myPinout.AppendChild(graphics.createImage(_imgIcon, 4, -24, 48, 48));
            graphics.SetActiveGraphic(myPinout);

            
        }
		public override void propertyChanged()
		{

            if (!initialised) { return; }
            if (name_ != ptyName.Value | color_ != ptyDefault.Value)
            {
                name_ = ptyName.Value;
                color_ = ptyDefault.Value ;
                if (!string.IsNullOrEmpty(name_) && !string.IsNullOrEmpty(color_))
                {
                    // The alias argument is left empty here, and the colour travels in ColorRGB
                    // instead.
                    ZalraTro.DrawParameter param = new ZalraTro.DrawParameter(name_, "");
                    param.ColorRGB = PlatformToolkit.GetGraphics().getSVGColor(color_);
                    SVG.registerDrawingParameter(param);
                }
            }
		}

		public override void initialise()
		{
			initialised=true;
            ptyName = Properties.createProperty("Name");
            ptyName.Description = "The Name of the Color property";
            Properties.add(ptyName);

            ptyDefault = Properties.createProperty("Default Color");
            ptyDefault.Description = "The default color to show";

            // Options are filled from the shared colour table before the property is registered.
            OpenBELNONORConsts.PopulateColors(ptyDefault.Options);
            
            Properties.add(ptyDefault);

            ptyColors = Properties.createProperty("Valid Colors");
            ptyColors.Description = "A list of the valid colors, eg red,blue,yellow. Use \"all\" all for all the named colors.";
            // "all" is the starting value, which the description defines as every named colour.
            ptyColors.Value = "all";
            Properties.add(ptyColors);
		}

	}
}
