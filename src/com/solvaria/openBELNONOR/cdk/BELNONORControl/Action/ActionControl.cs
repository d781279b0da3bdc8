/*
 * Base for action components: on render it draws an icon chosen by the name passed to the
 * constructor. It also gives subclasses a helper that turns a flat list of name/description pairs
 * into registered properties.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.sim;
using System.Runtime.InteropServices;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Action {
    [ComVisibleAttribute(true)]
    public abstract class ActionControl : OpenBELNONORComponent
    {
        protected IopenBELNONORXmlNode myPinout;
        /// <summary>
        /// Icon loaded for this instance's action name, so each subclass shows its own icon.
        /// </summary>
        string _imgIcon;
        private string name;
  
        public ActionControl(string name)
        {
            this.name = name;
        }

        public override void initSVGRenderer()
        {
            if (_imgIcon == null)
            {
                // Loaded on the first render of this instance only, then reused; e.g. the name
                // "Brightness" gives the resource "ActionBrightness.png".
                _imgIcon = PlatformToolkit.GetImage64Resource("Action" + name + ".png");
            }
            IopenVBBSVG graphics = SVG;
            this.myPinout = graphics.createGroup();
            this.myPinout.AppendChild(graphics.createImage(_imgIcon, 4, -24, 48, 48));
            graphics.SetActiveGraphic(myPinout);

        }

        protected void createProperties(string[] propertyValues)
        {
            IopenNorroTo props = Properties;
            // Reads the array as (name, description) pairs: with 5 entries i takes 0 and 2, so the
            // odd last entry is dropped, and an empty array adds nothing.
            for (int i = 0; i <= propertyValues.Length - 2; i += 2)
            {
                IopenBELNONORProperty pty = props.createProperty(propertyValues[i]);
                pty.Description = propertyValues[i + 1];
                props.add(pty);
            }
        }
    }
}
