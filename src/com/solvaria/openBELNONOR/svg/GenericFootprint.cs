using System;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.common;
using com.solvaria.svg.utils;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.svg
{
    [ComVisible(true)]
    public class GenericFootprint
    {
        /// <summary>
        /// Compute offset for naming the pins of a dual in-line device package
        /// </summary>
        /// <param name="pinNames">This is an array of 'pin names'.</param>
        /// <param name="pinCount">This is the number of pins in the array including blank pins.</param>
        private static int HeightOffset(string[] pinNames, int pinCount)
        {
            // d1 and d2 keep the index, plus leading blanks seen so far, of the last named pin on
            // each side.
            int d1 = 0;
            int d2 = 0;
            int offset1 = 0;
            int offset2 = 0;
            for (int i = 0; i < pinCount / 2; ++i)
            {
                if (i < pinNames.Length)
                {
                    string s = pinNames[i];
                    if ((s != null) && (s.Length != 0))
                    {
                        // Each leading blank adds one row of space before that name, and the count
                        // carries over to every later pin on the same side.
                        while (s.StartsWith(" "))
                        {
                            offset1 = offset1 + 1;
                            s = s.Substring(1);   /*Remove blanks for the initial pin*/
                        }
                        d1 = i + offset1;
                    }
                }
            }
            for (int i = 0; i < pinCount / 2; i = i + 1)
            {
                int k = i + pinCount / 2;
                if (k < pinNames.Length)
                {
                    string s = pinNames[k];
                    if ((s != null) && (s.Length != 0))
                    {
                        while (s.StartsWith(" "))
                        {
                            offset2 = offset2 + 1;
                            s = s.Substring(1);
                        }
                        d2 = i + offset2;
                    }
                }
            }
            // Returns how many rows the taller side extends past pinCount / 2; for 8 pins with the
            // last left name at index 3 after two blanks, 3 + 2 - 4 = 1.
            return Math.Max(d1, d2) - pinCount / 2;
        }

        /// <summary>
        /// Create an SVG representation of a schematic view of the device
        /// </summary>
        /// <param name="svg">The container SVG object</param>
        /// <param name="pinCount">Number of pins</param>
        /// <param name="label">The label for the device.</param>
        /// <param name="names">The device pin names</param>
        public static IopenBELNONORXmlNode createSchematic(IopenVBBSVG svg, int pinCount, string label, string names)
        {
            // pinNames may be shorter than pinCount; missing or empty entries are left as
            // unconnected pins.
            string[] pinNames = names.Split(',');
            PassiveChip chip = new PassiveChip();
            int offset = HeightOffset(pinNames, pinCount);
            // Height grows by the extra rows from HeightOffset so blank-padded names still fit in
            // the symbol.
            chip.beginSVG(label, 2, pinCount, 6, 10, pinCount / 2 + 2 + offset, 5);
            int n = 1; /*Blank pins come in from the shift-register with a null or empty string*/
            for (int i = 0; i < pinCount / 2; ++i)
            {
                if (i < pinNames.Length)
                {
                    string s = pinNames[i];
                    if ((s != null) && (s.Length != 0))
                    {
                        while (s.StartsWith(" "))
                        {
                            n = n + 1;
                            s = s.Substring(1);   /*Remove blanks for the initial pin*/
                        }
                        // Left side pins get package numbers 1 to pinCount / 2, drawn downwards
                        // with the blank count shifting the row.
                        chip.addPin(s, 2, i + n, i + 1);
                    }
                }
            }
            /*
             * Here -1 is subtracted because "addpin" about works upwards, subtract an additional 1 for 0/1 based arrays.
            */
            n = -1 - offset;
            for (int i = 0; i < pinCount / 2; ++i)
            {
                int k = i + pinCount / 2;
                if (k < pinNames.Length)
                {
                    string s = pinNames[k];
                    if ((s != null) && (s.Length != 0))
                    {
                        while (s.StartsWith(" "))
                        {
                            n = n + 1;
                            s = s.Substring(1);
                        }
                        // Right side pins get package numbers pinCount / 2 + 1 to pinCount, placed
                        // in reverse order as in a DIP outline.
                        chip.addPin(s, 1, (pinCount / 2) - i - n, k + 1);
                    }
                }
            }
            IopenBELNONORXmlNode gr = svg.createGroup(chip.SchematicDeviceSVG);
            /*
             * Select the 'gr' as the default group if graphics downstream are added to the package.
            */
            svg.SetActiveGraphic(gr);
            return gr;
        }

        /// <summary>
        /// Creat the SVG representation of a dual in-line device (DIP).
        /// </summary>
        /// <param name="svg">The container SVG object.</param>
        /// <param name="g">The graphics context for handling colors and images.</param>
        /// <param name="pinCount">The number of pins.</param>
        /// <param name="pinSpacing">The Dual in line spacing</param>
        /// <param name="label">The label for the part.</param>
        /// <param name="logo">The product logo.</param>
        /// <param name="names">The pin names.</param>
        /// <param name="dev">When false, shrink the SVG by a factor of 8</param>
        public static IopenBELNONORXmlNode createDIP(IopenVBBSVG svg, IGraphics g, int pinCount, int pinSpacing, string label,
            string logo, string names, bool dev)
        {
            IopenBELNONORXmlNode gr = svg.createGroup();
            int p = 1;
            // Dev graphics are drawn at 8 times the scale of the pin circle grid.
            if (dev) p = 8;
            int pinHalf = pinCount / 2;
            if (names != "none")
            {/* If the names are specified as "none" don't create the connective arrows */
                int pinNo = 1;
                int yOrigin;
                for (int i = 0; i <= pinHalf - 1; ++i)
                {
                    // The first half of the pins runs left to right along the row at y = 14 *
                    // pinSpacing, scaled by p.
                    gr.AppendChild(svg.createPinCircle(p * i * 14, p * 14 * pinSpacing, 4f, pinNo));
                    ++pinNo;
                }
                yOrigin = 0;
                // The second half returns right to left along y = 0, so numbering runs
                // counter-clockwise like a real DIP.
                for (int i = pinHalf - 1; i >= 0; --i)
                {
                    gr.AppendChild(svg.createPinCircle(p * i * 14, p * 14 * yOrigin * pinSpacing, 4f, pinNo));
                    ++pinNo;
                }
            }
            // The pin circles group becomes active before the body frame is created, so the body
            // is added to it.
            svg.SetActiveGraphic(gr);
            IopenVBBSVGFrame gf = svg.createFrame();
            gf.append(svg.createGroup(createDIPSVG(g, pinCount, pinSpacing, label, logo, names, dev)));
            if (!dev)
            {
                // Body coordinates use 112 units per pin pitch, 8 times the 14 unit pin grid, so
                // 8/64 brings it back to the grid.
                gf.scalor(8.0f / 64.0f); /* Shrink by a factor of 8 as for a Xilinx CPLD PLCC44. */
            }
            return gr;
        }

        
        /// <summary>
        /// Create the Svg for a regular dual in-line device.
        /// </summary>
        /// <param name="g">The graphics context</param>
        /// <param name="pinCount">Number of pins</param>
        /// <param name="pinSpacing">The dual in-line pin spacing.</param>
        /// <param name="label">The writing for the top of the device</param>
        /// <param name="logo">Image </param>
        public static string createDIPSVG(IGraphics g, int pinCount, int pinSpacing, string label,
            string logo, string names, bool dev)
        {
            int pinHalf = pinCount / 2;
            // For 8 pins: cW = 3 * 112 + 84 = 420 and, with pinSpacing 3, cH = 3 * 112 - 56 = 280.
            int cW = (pinHalf - 1) * 112 + 84;
            int cH = pinSpacing * 112 - 56;
            string r = "<g transform=\"translate(-42,28) \">";
            r = r + "<rect x=\"0\" y = \"0\" width = \"" + BELNONORConverter.ToString(cW) + "\"   height =\"" + BELNONORConverter.ToString(cH)
                    + "\"  stroke=\"none\" stroke-width = \"1\" fill=\"rgb(48,48,48)\"  /> ";
            // These four trapezoids shade the left, top, right and bottom bevels 28 units deep
            // around the body.
            r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\" d=\"M0,0  l14,28  l0," + BELNONORConverter.ToString(cH - 56) + "  l-14,28   \" /> ";
            r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(64,64,64)\" d=\"M0,0  l14,28 l" + BELNONORConverter.ToString(cW - 28) + " ,0  l14,-28 \" /> ";
            r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(16,16,16)\" d=\"M" + BELNONORConverter.ToString(cW) + ",0  l-14,28  l0," +
                BELNONORConverter.ToString(cH - 56) + " l14,28 \" />";
            r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"black\" d=\"M0," + BELNONORConverter.ToString(cH) + "  l14,-28  l" + BELNONORConverter.ToString(cW - 28) +
                ",0   l14,28  \" />";
            r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(64,64,64)\" d=\"M14," + BELNONORConverter.ToString(28 + cH / 2) +
                " c14,0 28,-14 28,-28 M42," + BELNONORConverter.ToString(cH / 2) + " c14,0 28,0 28,0 M70," +
                BELNONORConverter.ToString(cH / 2) + " c0,28 -28,56 -56,56 M014," + BELNONORConverter.ToString(cH / 2 + 56) + " c0,-14 0,-28 0,-28  \" />";
            r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\" d=\"M70," + BELNONORConverter.ToString(cH / 2) + " c-14,0 -28,0 -28,0 M42," +
                BELNONORConverter.ToString(cH / 2) + " c0,-14 -14,-28 -28,-28 M14," + BELNONORConverter.ToString(-28 + cH / 2) + " c0,-14 0,-28 0,-28 M14," +
                BELNONORConverter.ToString(-56 + cH / 2) + " c28,0 56,28 56,56   \" />";
            r = r + "<circle cx=\"70\" cy = \"" + BELNONORConverter.ToString(cH - 70) + "\" r = \"25\" stroke=\"none\" stroke-width = \"1\" fill=\"rgb(32,32,32)\"  /> ";
            if (names != "none")
            {
                // The outer legs on each end are drawn separately because they have one straight
                // edge instead of two tapered ones.
                r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M14,-28  l56,0  l0,14  l14,14  l0,14  l-70,0  l0,-14  l0,-14  l0,-14   \" />";
                r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M14," + BELNONORConverter.ToString(cH - 14) + " l0,14  l0,14  l0,14  l56,0  l0,-14  l14,-14  l0,-14   \" />";
                for (int i = 1; i <= pinHalf - 2; ++i)
                {
                    r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(14 + 112 * i) +
                        ",-28  l56,0  l0,14  l14,14  l0,14  l-84,0  l0,-14  l14,-14  l0,-14   \" />";
                    r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(112 * i) + "," +
                        BELNONORConverter.ToString(cH - 14) + "  l0,14  l14,14  l0,14  l56,0  l0,-14  l14,-14  l0,-14  \" />";
                }
                r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(14 + 112 * (pinHalf - 1)) +
                    ",-28  l56,0  l0,14  l0,14  l0,14  l-70,0  l0,-14  l14,-14  l0,-14   \" />";
                r = r + "<path   stroke=\"none\" stroke-width = \"1\" fill=\"grey\" d=\"M" + BELNONORConverter.ToString(112 * (pinHalf - 1)) +
                    "," + BELNONORConverter.ToString(cH - 14) + "  l0,14  l14,14  l0,14  l56,0  l0,-14  l0,-14  l0,-14  \" />";
            }
            if (!string.IsNullOrEmpty(logo))
            {
                IBitmap bi = g.createB64Image(logo);
                int h = bi.Height;
                int hL = cH - 84;
                // The logo height leaves a 42 unit margin top and bottom and the width keeps the
                // bitmap's aspect ratio; a zero height bitmap divides by zero.
                int wL = bi.Width * hL / bi.Height;
                r = r + "<image  x=\"" + BELNONORConverter.ToString((cW - wL) / 2) + "\" y = \"42\" height=\"" + BELNONORConverter.ToString(hL) + "\" width=\"" + BELNONORConverter.ToString(wL) + "\" bitmap=\"" + logo + "\" />";
            }
            // An empty name list or "none" draws no pin labels.
            if (!((string.IsNullOrEmpty(names) | names == "none")))
            {
                // Under rotate(-90) the text y follows the pin row and x runs across the body, so
                // labels read along each leg.
                r = r + "<g transform=\"rotate(-90)\" >\r\n";
                int n = 1;
                string[] ary = names.Split(',');
                for (int i = 0; i <= pinHalf - 1; ++i)
                {
                    r = r + "<text y=\"" + BELNONORConverter.ToString(56 + 112 * i) + "\" x=\"" + BELNONORConverter.ToString(-cH + 28) +
                        "\" stroke = \"rgb(96,96,96)\" font-family=\"Arial\" font-size=\"24\" writing-mode=\"lr\" >" +
                        ary[n - 1] + "</text>";
                    ++n;
                    // A list shorter than pinCount stops labeling early instead of reading past
                    // the array.
                    if (n > ary.Length) break;
                }
                if (n <= ary.Length)
                {
                    // The second half of the names runs back along the other edge, matching pin
                    // numbering.
                    for (int i = pinHalf - 1; i >= 0; --i)
                    {
                        r = r + "<text y=\"" + BELNONORConverter.ToString(56 + 112 * i) + "\" x=\"-28" +
                        "\" stroke = \"rgb(96,96,96)\" font-family=\"Arial\" font-size=\"24\" writing-mode=\"rl\" >" +
                        ary[n - 1] + "</text>";
                        ++n;
                        if (n > ary.Length) break;
                    }
                }
                r = r + "</g>\r\n";
            }
            if (!string.IsNullOrEmpty(label))
            {
                string[] ary = label.Split(',');
                /*
                 * An XML node can have more than 1 <text> node, buy you need to 'absolutely' add to the
                 * x position parameter to write and then position the second line on the first line.
                 * You cannot position in the y direction erelative to the first line.
                */
                int n = cH / 2 + 63 - ary.Length * 28;
                for (int i = 0; i <= (ary.Length - 1); ++i)
                {
                    r = r + "<text x=\"84\" y=\"" + BELNONORConverter.ToString(n + 70 * i) + "\" width =\"" +
                  BELNONORConverter.ToString(cW - 70) + "\" height=\"70\" stroke = \"rgb(220,220,220)\" font-family=\"OCR A Extended\" font-size=\"56\" writing-mode=\"lr\" >" +
                  ary[i] + "</text>";
                }
            }
            r = r + "</g>";
            return r;
        }

    }
}
