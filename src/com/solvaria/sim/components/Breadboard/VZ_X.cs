/*
 * Draws a board made of a microcontroller graphic, chosen by the SideKick property and loaded as
 * an XML resource, with a breadboard area to its right whose width follows the Columns property.
 * initialise must run first, since it creates the properties that the drawing and change-handling
 * methods read. propertyChanged rounds the column count up to a multiple of five. Once
 * initialised, it redraws through initSVGRenderer only when the columns, preview or sidekick
 * differ from the last seen values. wirePins registers pins 28 and 29 as fixed voltage sources.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.svg;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Breadboard
{
    /// <summary>
    /// PCB,s with a MCU on one end of a breaboard and a routable breadboard on the right. +ve rail allocated pin 29 -ve rail pin 28
    /// </summary>
    [ComVisible(true)]
    public class VZ_X : OpenBELNONORComponent
    {
        #region data

        IopenBELNONORXmlNode background;
        /// <summary>
        /// createOutline, createBreadboard and the pin helpers all append to this group, so it must
        /// be non-null before any of them runs.
        /// </summary>
        protected IopenBELNONORXmlNode myPinout;
        const int PINR = 0;

        IopenBELNONORProperty ptyVirtualise;
        IopenBELNONORProperty ptyCols;
        IopenBELNONORProperty ptyPreview;
        IopenBELNONORProperty ptyAutoNets;

        bool initialised = false;
        /// <summary>
        /// Last Preview value seen by propertyChanged. Because it starts as null, the first change
        /// after initialise always differs from it and triggers a redraw.
        /// </summary>
        string previewValue = null;
        string previousSideKick = null;

        int colCount = 30;
        int rowCount = 1;
        string defaultSideKick = "VZ-NANO";

        #endregion data

        public VZ_X() : base() { }
        public VZ_X(string side) { defaultSideKick = side; }

        public override void initSVGRenderer()
        {
            var SVG = this.SVG;
            var sideKick = ptyVirtualise.Value;
            var strXML = PlatformToolkit.GetStringResource(sideKick + ".XML");
            var group = SVG.createGroup(strXML);
            // Each column takes 14 units plus a 7-unit margin, so 30 columns give a breadboard
            // area 427 units wide.
            colCount = Convert.ToInt32(ptyCols.Value);
            int width = 0, left = 0;
            // These two sidekick graphics are 42 units wider, so everything to their right shifts
            // along, for example from 232 to 274.
            if (sideKick == "VZ-PROP" || sideKick == "VZ-PI")
            {
                width = 42;
            }

            // The preview draws only a white-filled outline, while the normal view draws a filled
            // background and builds the routable breadboard on top of it.
            if (ptyPreview.Value == "True")
            {
                group.AppendChild(SVG.createRectangle(232 + width, 2, colCount * 14 + 7, 319, "black", 4, "white", 1));
            }
            else
            {
                group.AppendChild(SVG.createRectangle(232 + width, 0, colCount * 14 + 7, 322, "black", "darkvbb"));
                RoutableBoard.CreateRoutableBreadBoard(PlatformToolkit, group, SVG, colCount, 224 + width, 0, 
                    "VZSection.png", 200, 29, 28, 29, true);
            }
            SVG.SetActiveGraphic(group);
            // Remembered so propertyChanged can tell when the sidekick has changed.
            previousSideKick = sideKick;
        }

        void createOutline()
        {
            var sideKick = ptyVirtualise.Value;
            var strXML = PlatformToolkit.GetStringResource(sideKick + ".XML");
            var group = this.SVG.createGroup(strXML);
            colCount = Convert.ToInt32(ptyCols.Value);
            int width = 0, left = 0;
            if (sideKick == "VZ-PROP" || sideKick == "VZ-PI")
            {
                width = 42;
            }
            group.AppendChild(this.SVG.createRectangle(232 + width, 0, colCount * 14 + 7, 322, "black", "darkvbb"));
            RoutableBoard.CreateRoutableBreadBoard(PlatformToolkit, group, this.SVG, colCount, 224 + width, 0,
                "VZSection.png", 200, 29, 25, 29, true);
            // The outline spans both the sidekick and the breadboard: with 30 columns and no extra
            // width it is 644 units wide.
            myPinout.AppendChild(this.SVG.createRectangle(7, 0, colCount * 14 + 224 + width, 320, "black", 4, "white", 1));
        }

        void createBreadboard()
        {
            int start = 7;
            // One 70-unit image covers five 14-unit columns. Integer division drops any remainder,
            // so 23 columns give four images at 7, 77, 147 and 217.
            int iterations = colCount / 5;
            string img = PlatformToolkit.GetImage64Resource("VZSection.png");
            for (int i = 1; i <= iterations; i++)
            {
                myPinout.AppendChild(SVG.createImage(img, start, 1, 70, 320));
                start += 70;
            }
        }

        /// <summary>
        /// Initilise for the visual properties for this device. Add Cols and Preview properties
        /// </summary>
        public override void initialise()
        {
            ptyVirtualise = Properties.createProperty("SideKick");
            ptyVirtualise.Options.AddItem("VZ-AVR");
            ptyVirtualise.Options.AddItem("VZ-NANO");
            ptyVirtualise.Options.AddItem("VZ-MINI");
            ptyVirtualise.Options.AddItem("VZ-PIC18");
            ptyVirtualise.Options.AddItem("VZ-PIC24");
            ptyVirtualise.Options.AddItem("VZ-PIC32");
            ptyVirtualise.Options.AddItem("VZ-PROP");
            ptyVirtualise.Options.AddItem("VZ-PI");
            ptyVirtualise.Options.AddItem("VZ-BS2");
            // The default comes from the constructor argument when one was given, otherwise
            // VZ-NANO.
            ptyVirtualise.Value = defaultSideKick;
            Properties.add(ptyVirtualise);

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

            ptyPreview = Properties.createProperty("Preview");
            ptyPreview.Description = "Hidden property used when previewing the PCB. (visible = false)";
            ptyPreview.Value = "False";
            ptyPreview.Options.AddItem("True");
            ptyPreview.Options.AddItem("False");
            Properties.add(ptyPreview);

            ptyAutoNets = Properties.createProperty("Nets");
            ptyAutoNets.Description = "Are pin nets automatically assigned";
            ptyAutoNets.Value = "ON";
            ptyAutoNets.Options.AddItem("ON");
            ptyAutoNets.Options.AddItem("OFF");
            Properties.add(ptyAutoNets);
            // Set last, so propertyChanged only redraws once every property exists.
            initialised = true;
        }
        public override void propertyChanged()
        {
            var oldCols = colCount;
            colCount = Convert.ToInt32(ptyCols.Value);
            // Rounds up to a multiple of five: 23 becomes 5 × ceil(4.6) = 25, while 30 stays 30.
            colCount = Convert.ToInt32(5 * Math.Ceiling(colCount / 5.0));
            if (initialised)
            {
                if (oldCols != colCount || previewValue != ptyPreview.Value || previousSideKick!=ptyVirtualise.Value)
                {
                    initSVGRenderer();
                }
            }
            // ptyPreview is null until initialise has run.
            if (ptyPreview != null)
                previewValue = ptyPreview.Value;
        }

        /// <summary>
        /// Create a number of pins in a horizontal line. Associate and increase the pin number and pin index with each pin
        /// </summary>
        void createRail(IopenVBBSVG svg, int startCol, int row, int pinNo, int cols, int pinIndex)
        {
            // Pins sit on a 14-unit grid. Their indexes run from pinIndex + 1 to pinIndex + cols,
            // and the caller's pinIndex is not advanced.
            int xPos = startCol;
            for (int pinCount = 1; pinCount <= cols; pinCount++)
            {
                myPinout.AppendChild(svg.createPinCircle(xPos * 14, row * 14, 0, pinNo, pinIndex + pinCount));
                xPos++;
            }
        }

        /// <summary>
        /// Places five pins down one column and advances pinIndex by five through the ref
        /// parameter, so consecutive calls number their pins without gaps.
        /// </summary>
        void createCol(IopenVBBSVG svg, int col, int row, int pinNo, ref int pinIndex)
        {
            int yPos = row;
            for (int pinCount = 1; pinCount <= 5; pinCount++)
            {
                myPinout.AppendChild(svg.createPinCircle(col * 14, yPos * 14, 0, pinNo, pinIndex));
                yPos++;
                pinIndex++;
            }
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            // Nothing is registered during static analysis.
            if (errors.IsStaticAnalysis) return;
            var posstreem4 = portInterface.getPin(28);
            var negstreem4 = portInterface.getPin(29);
            // Either pin may be missing from the port interface, hence the null checks. Pin 28 is
            // registered with 0 and pin 29 with 1.
            if (posstreem4 != null) posstreem4.RegisterAsFixedVoltageSource(this, 0);
            if (negstreem4 != null) negstreem4.RegisterAsFixedVoltageSource(this, 1);
        }
        public override int PinCount
        {
            // Fixed at 100 regardless of the Columns setting.
            get { return 100; }
        }
    }
}
