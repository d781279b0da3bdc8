/*
 * Builds the breadboard image from a left edge, ten repeated centre sections and a right edge,
 * then overlays pin circles that define its 140 connection nets. Each power rail is one pin number
 * shared by 25 holes, and each vertical column of five holes shares one pin number, so parts
 * placed in the same rail or column land on the same net.
 */
using System;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.components.Breadboard
{
    [System.Runtime.InteropServices.ComVisible(true)]  
    public class Breadboard : OpenBELNONORComponent
    {
        
        private IopenBELNONORXmlNode background;
        protected IopenBELNONORXmlNode myPinout;
        private const int PINR = 0;

        override public void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;
           
            myPinout = svg.createGroup();


            // Images sit edge to edge: x starts at 1, moves to 43 after the left edge, then steps
            // by 84 through the ten sections, placing the right edge at 883.
            int x = 1;
            myPinout.AppendChild(svg.createImage(PlatformToolkit.GetImage64Resource("BreadboardLEFT.png"), x, 1, 42, 292));
            x += 42;

            String im = PlatformToolkit.GetImage64Resource("BreadboardSection.png");
            for (int i = 1; i <= 10; i++)
            {
                myPinout.AppendChild(svg.createImage(im, x, 1, 84, 292));
                x += 84;
            }
            myPinout.AppendChild(svg.createImage(PlatformToolkit.GetImage64Resource("BreadboardRIGHT.png"), x, 1, 34, 292));

            // Pins 1 to 4 are the two top rails split into left and right halves, and pins 5 to 8
            // are the matching bottom rails.
            createRail(svg, 4, 1, 1);
            createRail(svg, 4, 2, 2);
            createRail(svg, 34, 1, 3);
            createRail(svg, 34, 2, 4);

             createRail(svg, 4, 19, 5);
            createRail(svg, 4, 20, 6);
            createRail(svg, 34, 19, 7);
            createRail(svg, 34, 20, 8);
       
            
            // Columns 2 to 64 get pins 10 to 72 in the upper block (rows 5 to 9) and pins 77 to
            // 139 in the lower block (rows 12 to 16).
            for (int c = 2; c < 65; c++)
            {
                createCol(svg, c, 5, 8+c);
                createCol(svg, c, 12, 75+c);
            }

            svg.SetActiveGraphic(myPinout);
        }

        private void createRail(IopenVBBSVG svg, int startCol, int row, int pinNo)
        {
            int x = startCol;

            // Holes come in groups of five with one skipped column after each group, so 25 holes
            // span 30 columns; from column 4 they fill 4 to 8, 10 to 14 and so on.
            for (int i = 1; i <= 25; i++)
            {
                myPinout.AppendChild(svg.createPinCircle(x * 14, row * 14, 0, pinNo));
                x++;
                if (i % 5 == 0)
                    x++;
            }
        }

        private void createCol(IopenVBBSVG svg, int col, int row, int pinNo)
        {
            int y = row;
            for (int i = 1; i <= 5; i++)
            {
                myPinout.AppendChild(svg.createPinCircle(col * 14, y * 14, 0, pinNo));
                y++;
                if (i % 5 == 0)
                    y++;
            }
        }

        override public void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            
        }

        public override int PinCount
        {
            get { return 140; }
        }
    }
}
