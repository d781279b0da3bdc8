/*
 * Widget that shows a named property as text. initialise defines a name, font, font size, stroke
 * colour, writing direction and the property to display, and initSVGRenderer draws a placeholder
 * "TEXT" element with those settings. After initialise, any property change rebuilds the text as
 * long as FontSize parses as an integer. Rendering reads the font, size, stroke and direction
 * fields, so initialise must have run first or those references are null.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Widget {
	[ComVisibleAttribute(true)]
	public class PropertyControl:OpenBELNONORComponent{

        protected IopenBELNONORXmlNode myPinout;
        protected const string PTY_FONT_SIZE="FontSize";
        protected const string PTY_FONT="Font";
        protected const string PTY_STROKE = "Stroke";
        protected const string PTY_DIRECTION="Direction";

		protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyProperty;
        
        protected IopenBELNONORProperty ptyFontSize;
        protected IopenBELNONORProperty ptyStroke;
        protected IopenBELNONORProperty ptyFontName;
        protected IopenBELNONORProperty ptyTextDirection;

		bool initialised=false;
        ZalraTro.DrawParameter param;
        private IopenBELNONORXmlNode txt;

        public override void initSVGRenderer(){

            IopenVBBSVG graphics=SVG;
            this.myPinout=graphics.createGroup();
            // Font size goes through Convert.ToInt32, so a null size becomes 0 and a non-numeric
            // one throws.
            this.txt = graphics.createText(0, 0, ptyFontName.Value,Convert.ToInt32(ptyFontSize.Value),ptyStroke.Value,"TEXT",GetDirection());
            this.myPinout.AppendChild(this.txt);
            graphics.SetActiveGraphic(this.myPinout);
        }

        /// <summary>
        /// Maps the editor's direction names to short codes: "right-to-left" gives "rl", while
        /// "left-to-right" and any other value, including null, give "lr".
        /// </summary>
        string GetDirection(){
            switch (ptyTextDirection.Value){
                case "right-to-left":
                    return "rl";
                case "left-to-right":
                    return "lr";
                default:
                    return "lr";
            }
        }
		public override void propertyChanged()
		{

            // Property fields are null until initialise runs, so earlier notifications are
            // ignored.
            if(!initialised){return;}
            int size;
            // A null size is let through and renders as 0; a value such as "12pt" fails TryParse
            // and stops the redraw before Convert.ToInt32 can see it.
            if(ptyFontSize.Value != null && !int.TryParse(ptyFontSize.Value, out size)){return;}
            this.initSVGRenderer();

        }

        /// <summary>
        /// Offers the sizes 6 through 18 inclusive, 13 entries, each turned into text by
        /// BELNONORConverter.
        /// </summary>
        public void addFontSize(string defaultSize)
        {
            ptyFontSize = Properties.createProperty(PTY_FONT_SIZE);
            ptyFontSize.Value = defaultSize;
            Properties.add(ptyFontSize);
            for(int i=6;i<=18;i++)
            {
                ptyFontSize.Options.AddItem(BELNONORConverter.ToString(i));
            }

        }

        public void addStroke(string defaultStroke)
        {
            ptyStroke = Properties.createProperty(PTY_STROKE);
            ptyStroke.Value = defaultStroke;
            Properties.add(ptyStroke);
            ptyStroke.Description="(ColorAction)";
        }
        public void addFont(string defaultFont)
        {

            // Creates the Font property with Verdana and then overrides the value, so
            // addFont("Arial") leaves Arial selected.
            addFont();
            ptyFontName.Value = defaultFont;
        }

        public void addFont()
        {
            ptyFontName=Properties.createProperty(PTY_FONT);
            ptyFontName.Value="Verdana";
            Properties.add(ptyFontName);
            ptyFontName.Options.AddItem("Arial");
            ptyFontName.Options.AddItem("Courier New");
            ptyFontName.Options.AddItem("Times new Roman");
            ptyFontName.Options.AddItem("Tahoma");
            ptyFontName.Options.AddItem("Verdana");
        }

        public override void initialise()
        {
            initialised=true;

            ptyName=Properties.createProperty("Name");
            ptyName.Value="Verdana";
            Properties.add(ptyName);

            // Properties are added in this order: Name, Font, FontSize, Stroke, Direction, then
            // Property.
            addFont("Arial");
            addFontSize("12");
            addStroke("black");
			addWritingMode();

            ptyProperty=Properties.createProperty("Property");
            ptyProperty.Description="named property to display (named properties)";
            Properties.add(ptyProperty);

		}

        public void addWritingMode()
        {
            ptyTextDirection = Properties.createProperty(PTY_DIRECTION);
            // The default matches a GetDirection case that yields "lr".
            ptyTextDirection.Value = "left-to-right";
            ptyTextDirection.Options.AddItem("right-to-left");
            ptyTextDirection.Options.AddItem("left-to-right");
            Properties.add(ptyTextDirection);
        }

	}
}
