/*
 * Builds the breadboard drawing of a dual-in-line IC whose pin count, row spacing, label text, pin
 * names and logo are editable properties. initialise registers the properties. propertyChanged
 * first unpacks any library selection into them, then compares their values with cached copies; on
 * any difference it stores the new values and calls initSVGRenderer. That call passes the cached
 * values to createDIP, which makes numbered pin circles the active graphic and wraps the body
 * markup from createDIPSVG in a frame. Both builders use a coordinate space where one pin pitch is
 * 112 units, which is 14 scaled by 8 in dev mode.
 */
using System;
using System.Windows.Forms;

using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.svg.utils;



namespace com.solvaria.sim.components.Breadboard
{
    /// <summary>
    /// Component that draws a DIP body with pins, optional leg outlines, pin-name text, a centred
    /// logo and a multi-line label, and reports its pin count from the last rendered settings.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DIPIC : OpenBELNONORComponent
    {

        /// <summary>
        /// Returns the pin group, and as side effects makes it the active graphic and appends the
        /// body to a new frame. Pins run counterclockwise: pins 1..side lie on the row at y =
        /// 14*scaling*pinSpacing, left to right, then pins side+1..pinCount lie on the row at y =
        /// 0, right to left. Example with dev true, 8 pins and spacing 3: pins 1-4 sit at x 0, 112,
        /// 224, 336 and y 336, and pins 5-8 at x 336, 224, 112, 0 and y 0. An odd pinCount drops
        /// the last pin, since side is pinCount / 2.
        /// </summary>
        public static IopenBELNONORXmlNode createDIP(IopenVBBSVG  svg , int pinCount , int pinSpacing , string label , string logo , string names , bool dev)
        {

            IopenBELNONORXmlNode pinout = svg.createGroup();  // allocate a container for the pins 

            int scaling = 1;            // scalling factor for dev svg mode 

            if (dev) scaling = 8;

            int side = pinCount / 2;        // calc # pins on each side 

            bool addName = false;

            // Only the exact text "none" suppresses the pin circles and leaves the returned group
            // empty; an empty or null names value still gets pins.
            if (names != "none") addName = true;  // next calc depends on if pin names are enabled or not 



            if (addName)
            {

                int pinNumber = 1;


                int inverter = 1;
                int count = 0;

                for (count = 0; count <= side - 1; count++)
                {       // create left hand side pins 
                    pinout.AppendChild(svg.createPinCircle((scaling * count * 2 * 7), (scaling * 2 * 7 * inverter * pinSpacing), 4, pinNumber));
                    ++pinNumber;
                }//for

                // Zero removes the y term, putting the second row on y = 0.
                inverter = 0;

                for (count = side - 1; count >= 0; count--)
                {       // create right hand side pins 
                    pinout.AppendChild(svg.createPinCircle((scaling * count * 2 * 7), (scaling * 2 * 7 * inverter * pinSpacing), 4, pinNumber));
                    ++pinNumber;
                }//for 

            }//if 


            // create the default - graphic and the enable toggling between default / override 

            svg.SetActiveGraphic(pinout);

            IopenVBBSVGFrame f = svg.createFrame();

            f.append(svg.createGroup(createDIPSVG(svg, pinCount, pinSpacing, label, logo, names, dev)));

            // Outside dev mode the frame is drawn at 1/8 size, which brings the body's fixed
            // 112-unit pitch down to the 14-unit pitch of the unscaled pins.
            if (!dev)
            {
                f.scalor(0.125f);

            }//if 
            return pinout;
        }//createDIP


        /// <summary>
        /// Builds the body as one SVG string in units where one pin pitch is 112. length spans the
        /// pins plus 84, and width is pinSpacing*112 - 56. Example: 8 pins at spacing 3 give side
        /// 4, length 3*112+84 = 420 and width 3*112-56 = 280; spacing 6 gives width 616.
        /// </summary>
        private static String createDIPSVG(IopenVBBSVG svg, int pinCount, int pinSpacing, string label, string logo, string names, bool dev)
        {

            int scaling = 1;            // scalling factor for dev svg mode 

            if (dev) scaling = 8;

            int side = pinCount / 2;        // calc # pins on each side 


            int length = ((side - 1) * 112) + 68 + 16;
            int width = (pinSpacing * 112) - 56;



            // Everything below is drawn inside this group, shifted by (-42,28), and the final
            // "</g>" closes it.
            String D = "<g transform=\"translate(-42,28) \">";
            D = D + "<rect x=\"0\" y = \"0\" width = \"" + BELNONORConverter.ToString(length) + "\"   height =\"" + BELNONORConverter.ToString(width) + "\"  stroke=\"none\" stroke-width = \"1\" fill=\"rgb(48,48,48)\"  /> ";
            // These four trapezoids are 14-unit bevels on the left, top, right and bottom edges.
            // Each spans the full width or length, and the fills are graded so the top is lightest
            // and the bottom black.
            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\" d=\"M0,0  l14,28  l0," + BELNONORConverter.ToString(width - 56) + "  l-14,28   \" /> ";
            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(64,64,64)\" d=\"M0,0  l14,28 l" + BELNONORConverter.ToString(length - 28) + " ,0  l14,-28 \" /> ";
            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(16,16,16)\" d=\"M" + BELNONORConverter.ToString(length) + ",0  l-14,28  l0," + BELNONORConverter.ToString(width - 56) + " l14,28 \" />";
            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"black\" d=\"M0," + BELNONORConverter.ToString(width) + "  l14,-28  l" + BELNONORConverter.ToString(length - 28) + ",0   l14,28  \" />";

            // Notch at the middle of the left end, built from lighter and darker curve halves
            // around y = width/2. The circle after it sits 70 units in from the bottom-left
            // corner.
            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(64,64,64)\" d=\"M14," + BELNONORConverter.ToString(28 + (width / 2)) + " c14,0 28,-14 28,-28 M42," + BELNONORConverter.ToString(width / 2) + " c14,0 28,0 28,0 M70," + BELNONORConverter.ToString(width / 2) + " c0,28 -28,56 -56,56 M014," + BELNONORConverter.ToString((width / 2) + 56) + " c0,-14 0,-28 0,-28  \" />";

            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\" d=\"M70," + BELNONORConverter.ToString(width / 2) + " c-14,0 -28,0 -28,0 M42," + BELNONORConverter.ToString(width / 2) + " c0,-14 -14,-28 -28,-28 M14," + BELNONORConverter.ToString(-28 + (width / 2)) + " c0,-14 0,-28 0,-28 M14," + BELNONORConverter.ToString(-56 + (width / 2)) + " c28,0 56,28 56,56   \" />";

            D = D + "<circle cx=\"70\" cy = \"" + BELNONORConverter.ToString(width - 70) + "\" r = \"25\" stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\"  /> ";



            // Leg outlines use the same condition as the pins in createDIP, so they are drawn
            // unless names is "none". Each column gets one tab above y = 0 and one below y =
            // width. The two end columns are flat on their outer side, while the side - 2 middle
            // columns taper on both sides; with side 4 the middle legs sit at x offsets 112 and
            // 224.
            if (names != "none") {
            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M14,-28  l56,0  l0,14  l14,14  l0,14  l-70,0  l0,-14  l0,-14  l0,-14   \" />";

            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M14," + BELNONORConverter.ToString(width - 14) + " l0,14  l0,14  l0,14  l56,0  l0,-14  l14,-14  l0,-14   \" />";

            int count = 0;
            for (count = 1; count <= side - 2; count++)
            {
                D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(14 + 112 * count) + ",-28  l56,0  l0,14  l14,14  l0,14  l-84,0  l0,-14  l14,-14  l0,-14   \" />";
                D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(112 * count) + "," + BELNONORConverter.ToString(width - 14) + "  l0,14  l14,14  l0,14  l56,0  l0,-14  l14,-14  l0,-14  \" />";
            }//for

            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(14 + 112 * (side - 1)) + ",-28  l56,0  l0,14  l0,14  l0,14  l-70,0  l0,-14  l14,-14  l0,-14   \" />";

            D = D + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(112 * (side - 1)) + "," + BELNONORConverter.ToString(width - 14) + "  l0,14  l14,14  l0,14  l56,0  l0,-14  l0,-14  l0,-14  \" />";

            }




            if (!string.IsNullOrEmpty(logo))
            {


                // The logo is a base64 image, the format the "b64" editor on the logo property
                // uses. It is scaled to a height of width - 84 with its aspect ratio kept, then
                // centred along the body. Example: width 280 gives height 196; a 100x50 bitmap
                // then gets imageWidth 100*196/50 = 392, and with length 420, x = (420-392)/2 =
                // 14.
                IBitmap bitmap = svg.GetGraphics.createB64Image(logo);
                int imageHeight = bitmap.Height;
                int height = (width - 84);
                int imageWidth = (bitmap.Width * height / bitmap.Height);

 
                D = D + "<image  x=\"" + BELNONORConverter.ToString((length - imageWidth) / 2) + "\" y = \"42\" height=\"" + BELNONORConverter.ToString(height) + "\" width=\"" + Convert.ToString(imageWidth) + "\" bitmap=\"" + logo + "\" />";

            }



            if (!(string.IsNullOrEmpty(names) || names == "none"))
            {

                // Rotating by -90 maps a text point (x,y) to (y,-x). A text y therefore becomes
                // the position along the body, and a negative text x becomes the distance down
                // from the top.
                D = D + "<g transform=\"rotate(-90)\" >\r\n";

                int name_position = 1;

                string[] labels = names.Split(new char[] { ',' });

                // Names are used in pin order: first along the row at y = width - 28 for pins
                // 1..side, left to right, then along the row at y = 28, right to left, following
                // the pin numbering in createDIP. Each loop stops as soon as the list runs out, so
                // fewer names leave the last pins blank and names beyond pinCount are ignored.
                // Example: with 8 pins, "A,B,C" fills pins 1-3 and skips the second loop.
                for (int count = 0; count <= side - 1; count++)
                {
                    D = D + "<text y=\"" + BELNONORConverter.ToString(56 + 112 * count) + "\" x=\"" + BELNONORConverter.ToString(-width + 28) + "\" stroke = \"rgb(96,96,96)\" font-family=\"Arial\" font-size=\"24\" writing-mode=\"lr\" >" + labels[name_position - 1] + "</text>";
                    name_position = name_position + 1;

                    if (name_position > labels.Length) break;
                }//for


                if (name_position <= labels.Length)
                {

                    for (int count = side - 1; count >= 0; count--)
                    {
                        D = D + "<text y=\"" + BELNONORConverter.ToString(56 + 112 * count) + "\" x=\"-28\" stroke = \"rgb(96,96,96)\" font-family=\"Arial\" font-size=\"24\" writing-mode=\"rl\" >" + labels[name_position - 1] + "</text>";
                        name_position = name_position + 1;

                        if (name_position > labels.Length) break;
                    }//for

                }//if 

                D = D + "</g>\r\n";
            }



            if (!string.IsNullOrEmpty(label))
            {

                string[] lines = label.Split(new char[] { ',' });

                // Lines are 70 units apart, and the first baseline moves up from the body's middle
                // by 28 per line. Example: width 280 with "A,B" gives 63+140-56 = 147, so the
                // baselines are at 147 and 217.
                int line_height = 63 + (width / 2) - ((lines.Length) * 28);
                for (int count = 0; count <= lines.Length - 1; count++)
                {
                    D = D + "<text x=\"84\" y=\"" + BELNONORConverter.ToString(line_height + (70) * count) + "\" width =\"" + BELNONORConverter.ToString(length - 70) + "\" height=\"70\" stroke = \"rgb(220,220,220)\" font-family=\"OCR A Extended\" font-size=\"56\" writing-mode=\"lr\" >" + lines[count] + "</text>";
                }//for 


            }//if 



            D = D + "</g>";

            return D;
        }//end create default svg

        private IopenBELNONORXmlNode background;
        /// <summary>
        /// Pin group returned by the last createDIP call.
        /// </summary>
        protected IopenBELNONORXmlNode myPinout;


        private IopenBELNONORProperty ptyPinCount;
        private IopenBELNONORProperty ptySpacing;
        private IopenBELNONORProperty ptyNames;
        private IopenBELNONORProperty ptyLabel;
        private IopenBELNONORProperty ptyLogo;
        private IopenBELNONORProperty ptyLibrary;

        /// <summary>
        /// Values used by the last render. propertyChanged compares fresh property values with
        /// these to decide whether to redraw, and initSVGRenderer draws from these fields rather
        /// than from the properties.
        /// </summary>
        protected string logo_;
        protected string label_;
        protected int pinCount_;
        protected int pinSpacing_;
        protected string names_;
        private bool _isSchematic;
        /// <summary>
        /// Set only at the end of initialise, so property values assigned while the properties are
        /// built cause no redraw.
        /// </summary>
        private bool intialised;


        /// <summary>
        /// Always renders in dev mode, so pins use the 112-unit pitch and the frame is left
        /// unscaled.
        /// </summary>
        public override void initSVGRenderer()
        {

            myPinout =  createDIP(this.SVG, this.pinCount_, this.pinSpacing_, this.label_, this.logo_, this.names_, true);

        }//initSVGRenderer


        public override  void propertyChanged()
        {
            if (intialised)
            {
                string libraryComponent = ptyLibrary.Value;

                if (!string.IsNullOrEmpty(libraryComponent))
                {
                    try
                    {

                        string[] properties = libraryComponent.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

                        if (properties.Length == 4)
                        {
                            ptyLabel.Value = properties[0];
                            ptyPinCount.Value = properties[2]; 
                            ptyNames.Value = properties[3]; 
                        }//now load the properties
                        ptyLibrary.Value = "";
                    }
                    catch { }



                }//if

                // Non-numeric text in either property makes Convert.ToInt32 throw a
                // FormatException, which is not caught here.
                int pinCount = System.Convert.ToInt32(ptyPinCount.Value);
                int pinSpacing = System.Convert.ToInt32(ptySpacing.Value);
                string names = ptyNames.Value;
                string logo = ptyLogo.Value;
                string label = ptyLabel.Value;



                // The redraw is skipped only when the schematic flag and all five values equal the
                // cached ones; string == compares by value.
                if ((this.IsSchematic == this._isSchematic) && (pinCount == this.pinCount_) && (pinSpacing == this.pinSpacing_) && (names ==  this.names_ ) && (logo ==  this.logo_ ) && (label == this.label_)) return;


                // Build new SVG 
                this.pinSpacing_ = pinSpacing;
                // The cache must be updated before initSVGRenderer, because that method reads the
                // cached fields, not the properties.
                this.pinCount_ = pinCount;
                this.names_ = names;
                this.label_ = label;
                this.logo_ = logo;
                this._isSchematic = IsSchematic; 

                this.initSVGRenderer();

            }//if 

             
        }//propertyChanged

        public override void initialise()
        {

            // Registers six properties with these defaults: empty label, logo, names and library,
            // 8 pins and spacing 3. An empty names value draws pins and legs but no name text.
            this.ptyLabel = this.Properties.createProperty("Part Label");
            this.ptyLabel.Description = "Sets the Label of the part";
            this.ptyLabel.Value = "";
            this.Properties.add(ptyLabel);

            this.ptyLogo = this.Properties.createProperty("Part Logo");
            this.ptyLogo.Description = "Sets the optional Logo to be used in the part";
            this.ptyLogo.Value = "";
            this.ptyLogo.setCustomEditor("b64", ""); 
            this.Properties.add(ptyLogo);

            this.ptyPinCount = this.Properties.createProperty("PinCount");
            this.ptyPinCount.Description = "The number of pins of the DIP IC ";
            // Pin count options are the even values from 8 to 28 except 16 and 26; the choice is
            // stored as text and parsed in propertyChanged.
            string[] options ={ "8", "10", "12", "14", "18", "20" , "22" , "24" , "28" };
            for (int i = 0; i <= options.Length - 1; i++)
            {
                this.ptyPinCount.Options.AddItem(options[i]);
            }//for
            this.ptyPinCount.Value = "8";
            this.Properties.add(ptyPinCount);

            this.ptySpacing = this.Properties.createProperty("Spacing");
            this.ptySpacing.Description = "Sets the spacing the resistor in hundreds of mil";
            this.ptySpacing.Value = "3";
            // Spacing 3 and 6 give body widths of 280 and 616 in createDIPSVG.
            this.ptySpacing.Options.AddItem("3");
            this.ptySpacing.Options.AddItem("6");
            this.Properties.add(ptySpacing);

            this.ptyNames = this.Properties.createProperty("Pin Names");
            this.ptyNames.Description = "Sets the names of the Comma Seperated Names of Pins";
            this.ptyNames.Value = "";
            this.Properties.add(ptyNames);

            this.ptyLibrary = this.Properties.createProperty("Library");
            this.ptyLibrary.Description = "Select a component from the library ";
            this.ptyLibrary.Value = "";
            // Text set in this property is unpacked by propertyChanged into the label, pin count
            // and names, then cleared.
            this.ptyLibrary.setCustomEditor("component", "");
            this.Properties.add(ptyLibrary);

            this.intialised = true; 
        }//initialise

        public override void  wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
  		
        }//wirePins

    
        /// <summary>
        /// Returns the cached count, so it changes only when propertyChanged redraws.
        /// </summary>
        public override int PinCount
        {
            get
            {
                return this.pinCount_;
            }//get
        }//PinCount

    }//DIPIC
}//namespace
