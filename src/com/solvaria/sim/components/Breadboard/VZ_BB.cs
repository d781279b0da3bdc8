/*
 * Draws a breadboard with a chosen column count, either as a full routable board with an optional
 * servo rail or, in preview mode, as a plain outline. initialise creates the Columns, ServoRail
 * and Preview properties. propertyChanged rounds the column count and redraws through
 * initSVGRenderer when columns, preview or servo rail change. wirePins registers no wiring of its
 * own.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class VZ_BB : OpenBELNONORComponent
    {
        IopenBELNONORXmlNode background;
        protected IopenBELNONORXmlNode myPinout;

        private const int PINR = 0;

        IopenBELNONORProperty ptyCols;
        IopenBELNONORProperty ptyPreview;
        IopenBELNONORProperty ptyServoRail;



        bool initialised;

        string previewValue;

        #region SVG
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = base.SVG;

            //define our pins
            myPinout = svg.createGroup();

            // propertyChanged compares against this cached ServoRail value to detect a change.
            _includeServoRail = this.ptyServoRail.Value;

            bool preview = ptyPreview.Value == "True";
            if (preview)
            { //preview
                createOutline();
            }
            else
            {
                // The board is built from the rounded colCount, not from Columns directly.
                // ServoRail becomes a bool by comparing it with "True".
                com.solvaria.svg.RoutableBoard.CreateRoutableBreadBoard(this.PlatformToolkit, myPinout, svg, this.colCount, 0, 0, "VZSection.png", 2, 1, 2, 1, _includeServoRail.Equals("True"));
            }

            //setactive gfx
            svg.SetActiveGraphic(myPinout);


        }

        private void createOutline()
        {
            // The outline is 14 units wide per column, so 30 columns give 420; the height is
            // fixed.
            myPinout.AppendChild(this.SVG.createRectangle(7, 0, this.colCount * 14, 320, "black", 4, "white", 1f));
        }
        #endregion

        public override void initialise()
        {

            ptyCols = Properties.createProperty("Columns");
            ptyCols.Description = "The number of Columns in the PCB. ";
            ptyCols.Options.AddItem("20");
            ptyCols.Options.AddItem("30");
            ptyCols.Options.AddItem("40");
            ptyCols.Options.AddItem("50");
            ptyCols.Options.AddItem("60");
            ptyCols.Options.AddItem("70");
            ptyCols.Options.AddItem("80");
            ptyCols.Options.AddItem("90");
            ptyCols.Options.AddItem("100");


            ptyCols.Value = "30";

            Properties.add(ptyCols);


            ptyServoRail = Properties.createProperty("ServoRail");
            ptyServoRail.Description = "Include Servo Rail";
            ptyServoRail.Value = "True";

            ptyServoRail.Options.AddItem("True");
            ptyServoRail.Options.AddItem("False");

            Properties.add(ptyServoRail);


            ptyPreview = Properties.createProperty("Preview");
            // Stored as the strings "True" and "False" and compared literally in initSVGRenderer.
            ptyPreview.Description = "Hidden property used when previewing the PCB. (visible = false)";
            ptyPreview.Value = "False";

            ptyPreview.Options.AddItem("True");
            ptyPreview.Options.AddItem("False");
            Properties.add(ptyPreview);


            initialised = true;

            initialised = true;

        }

        /// <summary>
        /// Rounded column count used for drawing; it starts at the Columns default of 30.
        /// </summary>
        int colCount = 30;
        string _includeServoRail;
        public override void propertyChanged()
        {
            int priorColCount = colCount;
            colCount = Convert.ToInt32(ptyCols.Value);
            // Rounds up to a multiple of 5, so 32 becomes 35 and 30 stays 30; every listed option
            // is already a multiple of 10.
            colCount = (int)(5 * Math.Ceiling(colCount / (double)5));
            if (initialised)
            {
                // previewValue still holds the previous call's value here. It starts null, so the
                // first call after initialise always redraws.
                if (priorColCount != colCount || previewValue != ptyPreview.Value || ptyServoRail.Value != this._includeServoRail)
                {
                    initSVGRenderer();
                }
            }

            // Recorded after the check so the next call compares against it; ptyPreview is null
            // until initialise assigns it.
            if (ptyPreview != null)
                previewValue = ptyPreview.Value;
        }

        private void createRail(IopenVBBSVG svg, int startCol, int row, int pinNo, int cols, int pinIndex)
        {
            int col = startCol;
            for (int j = 1; j <= cols; j++)
            {
                this.myPinout.AppendChild(svg.createPinCircle(col * 14, row * 14, 0, pinNo, pinIndex + j));
                col = col + 1;
            }
        }

        private void createCol(IopenVBBSVG svg, int col, int row, int pinNo, ref int pinIndex)
        {
            int pinY = row;
            for (int i = 1; i <= 5; i++)
            {
                myPinout.AppendChild(svg.createPinCircle(col * 14, pinY * 14, 0, pinNo, pinIndex));

                pinY = pinY + 1;
                pinIndex++;
            }
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
        }

        public override int PinCount
        {
            get 
            {
                // Fixed at 100 whatever the column count.
                return 100;
            }
        }
    }
}
