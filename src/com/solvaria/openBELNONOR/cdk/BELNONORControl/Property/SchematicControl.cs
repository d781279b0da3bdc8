/*
 * Schematic binding component that draws a fixed icon. It defines two properties: the schematic
 * name to bind, and an SVG text value that starts empty and is edited through a "comment" custom
 * editor.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.sim;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Property {
	[ComVisibleAttribute(true)]
	public class SchematicControl : OpenBELNONORComponent{

         protected IopenBELNONORProperty ptyFritzingSVG;
         protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORXmlNode myPinout;
        /// <summary>
        /// Static, so the icon is loaded once for all instances.
        /// </summary>
        static string _imgIcon;
		bool initialised=false;

        public override void initSVGRenderer()
        {
         
            if (_imgIcon == null)
            {
                _imgIcon = PlatformToolkit.GetImage64Resource("SchematicSymbol.png");
			}
            IopenVBBSVG graphics = SVG;
            this.myPinout = graphics.createGroup();
            this.myPinout.AppendChild(graphics.createImage(_imgIcon, 4, -24, 48, 48));
            graphics.SetActiveGraphic(myPinout);

            
        }

		public override void initialise()
		{
			initialised=true;
           ptyName = Properties.createProperty("Schematic");
            ptyName.Description = "The Name of the schematic to bind";
            Properties.add(ptyName);
          
            ptyFritzingSVG = Properties.createProperty("SVG");
            // Set to an empty string before the custom editor is attached, so the property holds a
            // string from the start.
            ptyFritzingSVG.Value = "";
            ptyFritzingSVG.Description = "Fritzing binary64 SVG";
            ptyFritzingSVG.setCustomEditor("comment","");
            Properties.add(ptyFritzingSVG);

		}

	}
}
