/*
 * Draws a shield board from an XML resource, either as the full board with a routable breadboard
 * area or as a lighter preview, and adds one pin circle for the red rail at a height set by the
 * chosen voltage. propertyChanged rebuilds the drawing when the Preview flag or the red rail
 * choice changes, using previewValue and _railVoltage as the last values seen. The part reports
 * 100 pins.
 */
using System.ComponentModel;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using System.Runtime.InteropServices;
using com.solvaria.svg;

namespace com.solvaria.sim.components.Breadboard
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class VZ_Shield : OpenBELNONORComponent
    {
        /// <summary>
        /// Sizes for the helper drawing methods; createBreadboard divides colCount by 5, so 30
        /// gives six 70-unit sections.
        /// </summary>
        private int colCount = 30;
        private int rowCount = 1;
        protected IopenBELNONORXmlNode myPinout;
        private const int PINR = 0;

        private bool initialised = false;

        private IopenBELNONORProperty ptyRedRail;
        private IopenBELNONORProperty ptyOrangeRail;
        private IopenBELNONORProperty ptyPreview;
        private IopenBELNONORProperty ptyCols;
        private IopenBELNONORProperty ptyServoRail;

        private string previewValue;
        private string _railVoltage;



        override public void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;

            // Preview is on only for the exact text True; any other value draws the full board.
            if (ptyPreview.Value != "True")
            {
                myPinout = svg.createGroup(PlatformToolkit.GetStringResource("VZ_Shield.XML"));
                RoutableBoard.CreateRoutableBreadBoard(PlatformToolkit, myPinout, svg, 16, 28, 14, "VZSectionX4.png", 2, 1, 2, 43, true);
            }
            else
                myPinout = svg.createGroup(PlatformToolkit.GetStringResource("VZ_Shield_Preview.XML"));

            _railVoltage = ptyRedRail.Value;
            // The rail pin is pin 1 at x 14: 5V at y 196, 3V3 at 182 and Vin at 238, which at 14
            // units per row are rows 14, 13 and 17. None, or any other value, adds no rail pin.
            switch (_railVoltage)
            {
                case "5V":

                    myPinout.AppendChild(svg.createPinCircle(14, 196, 0, 1));
                    break;

                case "3V3":

                    myPinout.AppendChild(svg.createPinCircle(14, 182, 0, 1));
                    break;

                case "Vin":

                    myPinout.AppendChild(svg.createPinCircle(14, 238, 0, 1));
                    break;

            }

            svg.SetActiveGraphic(myPinout);



        }

        override public void propertyChanged()
        {
            if (initialised)
            {
                // previewValue is recorded on every call, even before initialisation, while
                // _railVoltage changes only when initSVGRenderer runs.
                if (previewValue != ptyPreview.Value || this._railVoltage != ptyRedRail.Value)
                {
                    this.initSVGRenderer();
                }
            }
            previewValue = ptyPreview.Value;

        }

        private void createBreadboard()
        {
            // Sections start at x 7 and sit edge to edge, so six sections end at x 427.
            int x = 7;
            int numShieldSections = colCount / 5;
            for (int i = 1; i <= numShieldSections; i++)
            {
                myPinout.AppendChild(SVG.createImage(PlatformToolkit.GetImage64Resource("VZShieldSection.png"), x, 1, 70, 320));
                x += 70;
            }
        }

        override public void initialise()
        {
            ptyRedRail = this.Properties.createProperty("Red Bus");
            ptyRedRail.Description = "Red Rail connection";
            ptyRedRail.Value = "5V";
            ptyRedRail.Options.AddItem("5V");
            ptyRedRail.Options.AddItem("3V3");
            ptyRedRail.Options.AddItem("Vin");
            ptyRedRail.Options.AddItem("None");
            this.Properties.add(ptyRedRail);


            ptyPreview = Properties.createProperty("Preview");
            ptyPreview.Description = "Hidden property used when previewing the PCB. (visible = false)";
            ptyPreview.Value = "False";
            ptyPreview.Options.AddItem("True");
            ptyPreview.Options.AddItem("False");
            Properties.add(ptyPreview);

            // Set before Columns and ServoRail are created; neither of those is compared in
            // propertyChanged, so changing them does not redraw.
            initialised = true;

            ptyCols = Properties.createProperty("Columns");
            ptyCols.Description = "The number of Columns in the PCB. (visible = false) ";
            ptyCols.Value = "16";
            Properties.add(ptyCols);

            ptyServoRail = Properties.createProperty("ServoRail");
            ptyServoRail.Description = "Include Servo Rail (visible = false) ";
            ptyServoRail.Value = "True";
            ptyServoRail.Options.AddItem("True");
            ptyServoRail.Options.AddItem("False");
            Properties.add(ptyServoRail);
        }


        private void createRail(IopenVBBSVG svg, int startCol, int row, int pinNo, int cols, int pinIndex)
        {
            int x = startCol;

            // Pin indexes run from pinIndex + 1 to pinIndex + cols, one per hole, all sharing the
            // same pin number.
            for (int i = 1; i <= cols; i++)
            {
                myPinout.AppendChild(svg.createPinCircle(x * 14, row * 14, 0, pinNo, pinIndex + i));
                x++;
            }
        }

        /// <summary>
        /// pinIndex is passed by reference and advances by 5, so consecutive calls continue the
        /// numbering where the previous column stopped.
        /// </summary>
        private void createCol(IopenVBBSVG svg, int col, int row, int pinNo, ref int pinIndex)
        {
            int y = row;
            for (int i = 1; i <= 5; i++)
            {
                myPinout.AppendChild(svg.createPinCircle(col * 14, y * 14, 0, pinNo, pinIndex));
                y++;
                pinIndex++;
            }
        }

        override public void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            if (!errors.IsStaticAnalysis)
            {
                for (int i = 0; i < 100; i++)
                {
                    IOpenBELNONORVoltage pin = portInterface.getPin(i);

                }
            }
        }


        public override int PinCount
        {
            get { return 100; }
        }
    }
}
