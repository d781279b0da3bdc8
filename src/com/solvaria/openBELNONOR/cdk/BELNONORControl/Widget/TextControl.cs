/*
 * Text widget whose content is set by an expression. initialise defines a name, font, size, stroke
 * colour, writing direction and an Expression property, and initSVGRenderer draws a placeholder
 * "TEXT" with those settings. Each public add helper creates and registers a new property.
 * Rendering reads the font, size, stroke and direction fields, so initialise must have run first
 * or those references are null.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim;

namespace com.solvaria.openBELNONOR.cdk.BELNONORControl.Widget {
	[ComVisibleAttribute(true)]
	public class TextControl : OpenBELNONORComponent {

        protected IopenBELNONORXmlNode myPinout;
        protected const string PTY_FONT_SIZE="FontSize";
        protected const string PTY_FONT="Font";
        protected const string PTY_STROKE = "Stroke";
        protected const string PTY_DIRECTION="Direction";

		protected IopenBELNONORProperty ptyName;
        protected IopenBELNONORProperty ptyExpression;
        
        protected IopenBELNONORProperty ptyFontSize;
        protected IopenBELNONORProperty ptyStroke;
        protected IopenBELNONORProperty ptyFontName;
        protected IopenBELNONORProperty ptyTextDirection;

		bool initialised=false;
        ZalraTro.DrawParameter param;
        private IopenBELNONORXmlNode txt;

        /// <summary>
        /// Each call builds a new group and text node and makes that group active; txt keeps the
        /// most recent text node.
        /// </summary>
        public override void initSVGRenderer(){

            IopenVBBSVG graphics=SVG;
            this.myPinout=graphics.createGroup();
            // Convert.ToInt32 turns a null size into 0 and throws on text that is not an integer.
            this.txt = graphics.createText(0, 0, ptyFontName.Value, Convert.ToInt32(ptyFontSize.Value), ptyStroke.Value, "TEXT", GetDirection());
            this.myPinout.AppendChild(this.txt);
            graphics.SetActiveGraphic(this.myPinout);
        }

        /// <summary>
        /// "right-to-left" gives "rl"; "left-to-right", any other value and null all fall through
        /// to "lr".
        /// </summary>
        string GetDirection()
        {
            switch (ptyTextDirection.Value)
            {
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

            // Ignores calls made before initialise; after that it redraws on any property change
            // while FontSize can be read as an integer.
            if(!initialised){return;}
            int size;
            // For example, "abc" returns here without redrawing, while a null size passes on and
            // is drawn at size 0.
            if(ptyFontSize.Value != null && !int.TryParse(ptyFontSize.Value, out size)){return;}
            this.initSVGRenderer();

        }

        /// <summary>
        /// Offers the sizes 6 through 18 inclusive, 13 entries in all.
        /// </summary>
        public void addFontSize(string defaultSize)
        {
            ptyFontSize = Properties.createProperty(PTY_FONT_SIZE);
            ptyFontSize.Value = defaultSize;
            Properties.add(ptyFontSize);
            for (int i = 6; i <= 18; i++)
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

            // Creates Font with Verdana first and then replaces the value with the given one.
            addFont();
            ptyFontName.Value = defaultFont;
        }

        /// <summary>
        /// When called directly, Verdana is the value; the picker lists five font names.
        /// </summary>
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

            addFont("Arial");
            addFontSize("12");
            addStroke("black");
            
            addWritingMode();

            // Expression is added last, with no description and no default value.
            ptyExpression=Properties.createProperty("Expression");
            Properties.add(ptyExpression);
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
