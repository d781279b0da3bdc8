/*
 * Tag property component that draws a fixed icon. It defines a name, a description, a default
 * value and a comma-separated list of options for a user-defined property. Its propertyChanged is
 * empty, so edits to these properties do not redraw the icon.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.openBELNONOR.common;


namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Property {
	[ComVisibleAttribute(true)]
	public class TagControl:OpenBELNONORComponent{

        protected IopenBELNONORXmlNode myPinout;

		protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyDefault;
        protected IopenBELNONORProperty ptyDescription;
        protected IopenBELNONORProperty ptyValue;
        protected IopenBELNONORProperty ptyOptions;
        /// <summary>
        /// Static icon cache shared by every TagControl instance.
        /// </summary>
        static string _imgIcon;
		bool initialised=false;

        /// <summary>
        /// Each call creates a new group with the 48x48 icon at (4,-24) and makes that group
        /// active.
        /// </summary>
        public override void initSVGRenderer(){
         
            if (_imgIcon == null)
            {
                _imgIcon = PlatformToolkit.GetImage64Resource("TagProperty.png");
            }
            IopenVBBSVG graphics = SVG;
            this.myPinout = graphics.createGroup();
            this.myPinout.AppendChild(graphics.createImage(_imgIcon,4,-24,48,48));
            graphics.SetActiveGraphic(myPinout);

            
        }
		public override void propertyChanged()
		{

		}

		public override void initialise()
		{
			initialised=true;
            ptyName = Properties.createProperty("Name");
            ptyName.Description = "The Name of the property";
            Properties.add(ptyName);

            ptyDescription = Properties.createProperty("Description");
            ptyDescription.Description = "The description of the property to appear of the property";
            Properties.add(ptyDescription);

            ptyDefault = Properties.createProperty("Default Value");
            ptyDefault.Description = "The default value of  to show";
            Properties.add(ptyDefault);

            // Stored as free text; this class does not split the comma-separated list itself.
            ptyOptions = Properties.createProperty("Options");
            ptyOptions.Description = "A Comma Seperated Variable list of options that will appear in the property drop-down list";
            Properties.add(ptyOptions);
		}
	}
}
