/*
 * Draws an axial resistor whose colour bands come from its Resistance value. For the pullup and
 * pulldown functions it also ties each connected pin to a rail through that resistance.
 * propertyChanged caches Resistance, Spacing and Function, then recomputes the band colours with
 * computeColors before redrawing with initSVGRenderer, which reads those colours. Function sets
 * the pin layout: "normal" puts pin 1 at both ends, pullup and pulldown use pins 1 and 2, and
 * "document" draws plain circles. wirePins reads Function and Resistance directly, using
 * getResistance for ohms.
 */
using System;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class Resistor1 : OpenBELNONORComponent
    {
        IopenBELNONORXmlNode background;
        protected IopenBELNONORXmlNode myPinout;

        IopenBELNONORProperty ptyResistance;
        IopenBELNONORProperty ptySpacing;
        IopenBELNONORProperty ptyFunction;
        string resistance_;
        string spacing_;
        private bool intialised;

        string theFunction;


        /// <summary>
        /// Band colours read by initSVGRenderer; they keep these starting values until
        /// computeColors runs from propertyChanged.
        /// </summary>
        string colorBand1 = "red";
        string colorBand2 = "green";
        string colorBand3 = "blue";

        /// <summary>
        /// Maps a digit 0–9 to the usual resistor colour-code colour; any other value, including
        /// negatives, gives white.
        /// </summary>
        private string getColor(int index)
        {

            switch (index)
            {

                case 0:
                    return "black";

                case 1:
                    return "brown";

                case 2:
                    return "red";

                case 3:
                    return "orange";
                case 4:
                    return "yellow";
                case 5:
                    return "green";
                case 6:
                    return "blue";
                case 7:
                    return "violet";
                case 8:
                    return "grey";
                case 9:
                    return "white";
                default:
                    return "white";


            }



        }

        #region SVG
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = base.SVG;
            myPinout = svg.createGroup();

            int pinPosition = 1;
            int secondPin = 2;
            // "document" draws plain black circles instead of pins. "normal" reuses pin 1 for the
            // second end, so both leads are one node. Any other value draws pins 1 and 2.
            bool isVirtual = ptyFunction.Value == "document";
            bool isNormal = ptyFunction.Value == "normal";
            if (isNormal)
            {
                secondPin = pinPosition;
            }


            if (isVirtual)
            {
                myPinout.AppendChild(svg.createCircle(0f, 0, 4f, "black", "none"));
            }
            else
            {
                myPinout.AppendChild(svg.createPinCircle(0f, 0, 4f, pinPosition));
            }

            // Lead length is 14 units per spacing step with a floor of 4 steps. For "7" this gives
            // 98, and the body offset below is (98 - 28) / 2 = 35.
            int ySize = 14 * Math.Max(Convert.ToInt32(ptySpacing.Value), 4);

            if (isVirtual)
            {
                myPinout.AppendChild(svg.createCircle(ySize, 0, 4f, "black", "none"));
            }
            else
            {
                myPinout.AppendChild(svg.createPinCircle(ySize, 0, 4f, secondPin));
            }

            string COLR1 = "rgb(100,100,100)";
            string COLR2 = "rgb(64,64,64)";

            myPinout.AppendChild(svg.createRectangle(0f, -2f, ySize, 4f, COLR1, COLR1));
            myPinout.AppendChild(svg.createCircle(0f, 0f, 2f, COLR1));
            myPinout.AppendChild(svg.createCircle(ySize, 0f, 2f, COLR1));
            myPinout.AppendChild(svg.createCircle(0f, 1f, 1f, COLR2));
            myPinout.AppendChild(svg.createCircle(ySize, 1, 1f, COLR2));

            myPinout.AppendChild(svg.createRectangle(0, -2f, ySize, 4f, COLR1, COLR1));
            myPinout.AppendChild(svg.createRectangle(0, 0f, ySize, 2f, COLR2, COLR2));


            svg.SetActiveGraphic(myPinout);

            IopenVBBSVGFrame frame = svg.createFrame();

            string gd = null;


            // The body artwork uses coordinates 16 times those of the leads and is shrunk by
            // scalor(1f / 16). The three computed bands sit at x 140, 210 and 280, followed by a
            // fixed gold band.
            gd = "<g>" +
                    "<path fill-opacity=\"1\"  stroke=\"rgb(217,180,119)\" stroke-width = \"1\" fill=\"rgb(217,180,119)\"" +
                    " d=\"M0,0 c0,-84 14,-98 28,-98 M28,-98 c42,0 56,0 70,14 M98,-84 c14,14 28,14 42,14 M140,-70 c56,0 126,0 168,0 " +
                    "M308,-70 c14,0 28,0 42,-14 M350,-84 c14,-14 28,-14 70,-14 M420,-98 c14,0 28,14 28,98 " +
                    "M448,0 c0,84 -14,98 -28,98 M420,98 c-42,0 -56,0 -70,-14 M350,84 c-14,-14 -28,-14 -42,-14 " +
                    "M308,70 c-42,0 -112,0 -168,0 M140,70 c-14,0 -28,0 -42,14 M98,84 c-14,14 -28,14 -70,14 " +
                    "M28,98 c-14,0 -28,-14 -28,-98 \" />";

          

                gd = gd + "<circle cx=\"56\" cy=\"-56\" r=\"18\" fill-opacity=\".5\" stroke=\"none\" fill=\"white\" stroke-width=\"0\" /> ";
                gd = gd + "<rect x=\"140\" y=\"-70\" width=\"42\" height=\"140\" stroke=\"none\" fill=\"" + this.colorBand1 +"\" stroke-width=\"0\" /> ";
                gd = gd + "<rect x=\"210\" y=\"-70\" width=\"42\" height=\"140\" stroke=\"none\" fill=\"" + this.colorBand2 + "\" stroke-width=\"0\" /> ";
                gd = gd + "<rect x=\"280\" y=\"-70\" width=\"42\" height=\"140\" stroke=\"none\" fill=\"" + this.colorBand3 + "\" stroke-width=\"0\" /> ";
                gd = gd + "<rect x=\"380\" y=\"-98\" width=\"28\" height=\"196\" stroke=\"none\" fill=\"gold\" stroke-width=\"0\" /> ";

                

                gd = gd + "</g>";
                   frame.append(svg.createGroup(gd));

                   gd = "<g transform=\"translate(14,70)\">" +
                "<path fill-opacity=\".2\"  stroke=\"none\" stroke-width = \"1\" fill=\"black\"" +
                " d=\"M0,0 c0,14 14,28 42,28 M42,28 c28,0 42,-14 42,-14 M84,14 c14,-14 28,-14 56,-14 M140,0 c28,0 42,0 140,0 " +
                "M280,0 c28,0 42,0 56,14 M336,14 c0,0 14,14 42,14 M378,28 c28,0 42,-14 42,-28 M420,0 c0,-28 -28,-56 -70,-56 " +
                "M350,-56 c-98,0 -196,0 -280,0 M70,-56 c-42,0 -70,28 -70,56  \" />" +
                "</g>";

            frame.append(svg.createGroup(gd));


            frame.translate((ySize - 28) / 2, 0);
            frame.scalor(1f / 16);


        }
#endregion

        /// <summary>
        /// Turns resistance_ into hundredths of an ohm. The first two digits become bands 1 and 2,
        /// and the digit count picks the multiplier band. "4.7k" gives 100 × 4.7 × 1000 = 470000,
        /// six digits, so yellow, violet and getColor(6 - 4) red, i.e. 47 × 100. "1.5" gives 150,
        /// three digits, so gold (×0.1). A two-digit result such as 47 gives silver (×0.01).
        /// </summary>
        private void computeColors()
        {
            int mult = 1;
            string resistance = resistance_;

            // The "k" test is case-sensitive and looks only at the last character. "M" is matched
            // anywhere, but both suffixes are removed by dropping the last character, so "1M"
            // becomes "1" with mult 1000000.
            if (resistance.EndsWith("k"))
            {
                mult = 1000;
                resistance = resistance.Substring(0, resistance.Length - 1);
            }
            else if (resistance.Contains("M"))
            {
                mult = 1000000;
                resistance = resistance.Substring(0, resistance.Length - 1);
            }
            // The cast truncates toward zero. "1M" yields 100000000, nine digits, so brown, black
            // and getColor(5) green.
            int value = (int)(100 * BELNONORConverter.ToDouble(resistance) * mult);
            string sValue = Convert.ToString(value);

            // "0" yields the one-character string "0", so the second Substring throws. Band 1 has
            // already become black, and the catch leaves bands 2 and 3 at their previous colours.
            try
            {

                this.colorBand1 = getColor(BELNONORConverter.ToInt32(sValue.Substring(0, 1)));
                this.colorBand2 = getColor(BELNONORConverter.ToInt32(sValue.Substring(1, 1)));


                switch (sValue.Length)
                {
                    case 2:
                        this.colorBand3 = "silver";
                        break;
                    case 3:
                        this.colorBand3 = "gold";
                        break;

                    default:
                        this.colorBand3 = getColor(sValue.Length - 4);
                        break;


                }
            }
            catch (Exception ex)
            {
            }


        }

        public override void propertyChanged()
        {
            if (intialised)
            {
                string newResistance = ptyResistance.Value;
                string newSpacing = ptySpacing.Value;
                string functionVal = ptyFunction.Value;

                if (resistance_ != newResistance || spacing_ != newSpacing || theFunction != functionVal)
                {
                    resistance_ = newResistance;
                    spacing_ = newSpacing;
                    theFunction = functionVal;

                    // Colours must be recomputed before the redraw because initSVGRenderer reads
                    // the band fields.
                    computeColors();
                    initSVGRenderer();
                }
            }
        }

        public override void initialise()
        {
            ptyResistance = Properties.createProperty("Resistance");
            ptyResistance.Description = "Sets the value of the resistance in ohms ";

            // E6-style values from 0 to 1M, written with lowercase "k" and uppercase "M", the
            // forms that computeColors and getResistance both parse.
            string[] vals =
                { 
                        "0", "1", "1.5", "2.2" ,"3.3", "4.7",  "6.8",  "10" 
                        , "15", "22", "33", "47",  "68",  "100" 
                        , "150", "220", "330", "470",  "680",  "1k" 
                        , "1.5k", "2.2k", "3.3k", "4.7k",  "6.8k",  "10k" 
                        , "15k", "22k", "33k", "47k",  "68k",  "100k" 
                        , "150k", "220k", "330k", "470k",  "680k",  "1M" };
            IopenBELNONORList ls = ptyResistance.Options;
            for (int i = 0; i <= vals.Length - 1; i++)
            {
                ls.AddItem(vals[i]);
            }

            ptyResistance.Value = "1k";

            Properties.add(ptyResistance);

            ptySpacing = Properties.createProperty("Spacing");
            ptySpacing.Description = "Sets the spacing the resistor in hundreds of mil";
            ptySpacing.Value = "4";
            vals = (new string[] { "4", "5", "6", "7", "8", "9", "10" });
            ls = ptySpacing.Options;
            for (int i = 0; i <= vals.Length - 1; i++)
            {
                ls.AddItem(vals[i]);
            }
            Properties.add(ptySpacing);

            ptyFunction = Properties.createProperty("Function");
            ptyFunction.Description = "Determines the runtime function of the resistor";
            ptyFunction.Value = "normal";

            ptyFunction.Options.AddItem("normal");
            ptyFunction.Options.AddItem("pullup");
            ptyFunction.Options.AddItem("pulldown");
            ptyFunction.Options.AddItem("document");
            Properties.add(ptyFunction);

            intialised = true;
        }

        public override void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            string funciton = ptyFunction.Value;
            // Only "pullup" and "pulldown" contain "pull", so "normal" and "document" register
            // nothing. Each connected pin gets its own pull of the full resistance, and a null pin
            // is skipped.
            if (funciton.Contains("pull"))
            {
                IOpenBELNONORVoltage vout1 = portInterface.getPin(1);
                IOpenBELNONORVoltage vout2 = portInterface.getPin(2);

                if (funciton == "pullup")
                {
                    if (vout1 != null)
                    {
                        vout1.RegisterAsPullup(getResistance());
                    }
                    if (vout2 != null)
                    {
                        vout2.RegisterAsPullup(getResistance());
                    }
                }
                else
                {
                    if (vout1 != null)
                    {
                        vout1.RegisterAsPullDown(getResistance());
                    }
                    if (vout2 != null)
                    {
                        vout2.RegisterAsPullDown(getResistance());
                    }
                }
            }
        }

        /// <summary>
        /// Parses a value such as "2.2k" or "1M" into whole ohms using the invariant culture, so
        /// "2.2k" gives 2200. Plain values such as "1.5" are parsed as decimals and rounded.
        /// </summary>
        private int getResistance()
        {
            string val = this.ptyResistance.Value;

            // Uppercasing lets the list's lowercase "k" match the "K" test.
            val = val.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

            if (val.Contains("K"))
            {
                return Convert.ToInt32(new decimal(1000) * decimal.Parse(val.Replace("K", ""), System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (val.Contains("M"))
            {
                return Convert.ToInt32(new decimal(1000000) * decimal.Parse(val.Replace("M", ""), System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                return Convert.ToInt32(decimal.Parse(val, System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public override int PinCount
        {
            get 
            {
                // Reads the cached theFunction. "normal" reports 1 because both leads use pin 1,
                // and "document" reports 0. Pullup, pulldown, or a still-null value before the
                // first propertyChanged, report 2.
                switch (theFunction)
                {
                    case "normal":
                        return 1;

                    case "document":
                        return 0;

                    default:
                        return 2;

                }
            }
        }
    }
}
