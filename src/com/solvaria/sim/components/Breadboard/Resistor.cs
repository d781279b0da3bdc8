/*
 * Models a resistor that can be drawn as a schematic symbol or as a breadboard part with colour
 * bands, and whose Function property decides how it joins the circuit. propertyChanged normalises
 * the function name, recomputes the band colours from the resistance text, and rebuilds the
 * drawing whenever resistance, spacing, function, view mode or ID changes. wirePins registers the
 * pins as pull-ups, pull-downs or a joined fuse. For a fuse, sweepPins then breaks or remakes the
 * join on each sweep, using the v1 and v2 pins and the _joined and _wiredFuse flags that wirePins
 * sets.
 */
using System;
using System.ComponentModel;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.common;
using com.solvaria.sim.schematics;

namespace com.solvaria.sim.components.Breadboard
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class Resistor : OpenBELNONORComponent
    {
        private string colorBand1 = "red";
        private string colorBand2 = "green";
        private string colorBand3 = "blue";
        private IOpenBELNONORVoltage v1, v2;
        private IopenBELNONORXmlNode background;
        protected IopenBELNONORXmlNode myPinout;

        private IopenBELNONORProperty ptyResistance;
        private IopenBELNONORProperty ptySpacing;
        private IopenBELNONORProperty ptyFunction;

        private string _resistance, _spacing;
        private bool intialised = false;
        private bool _joined = false; // resistor wires up two pins as one if set up as a fuse
        private bool _wiredFuse = false; // if resistor is set up as a fuse then we have to dynamically wire and dewire it
        private bool _isSchematic = false; //Is this component being rendered as a schematic symbol (or as a breadboard)?
        private string _id;

        /// <summary>
        /// Maps a digit 0 to 9 to its resistor colour-code name; any other index, including a
        /// negative one, falls back to white.
        /// </summary>
        private String getColor(int index)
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

        /// <summary>
        /// Builds the breadboard view: two pin holes joined by a lead, then a frame holding the
        /// body, highlight, three value bands and a gold band, scaled down to sit between the
        /// holes.
        /// </summary>
        private void RenderBreadboard(IopenVBBSVG svg)
        {
            myPinout = svg.createGroup();
            int pinNo = 1;
            int pinNo2 = 2;

            // For wire, the second hole reuses pin 1, so both ends form one net and PinCount
            // reports 1. For open-circuit, both holes are plain circles with no pin, matching
            // PinCount 0. The names normal and document are handled the same as wire and
            // open-circuit.
            bool openCircuit = (ptyFunction.Value == "open-circuit" || ptyFunction.Value=="document");
            if (ptyFunction.Value == "wire" || ptyFunction.Value == "normal")
            {
                pinNo2 = pinNo;
            }

            if (openCircuit)
            {
                myPinout.AppendChild(svg.createCircle(0, 0, 4, "black", "none"));
            }
            else
            {
                myPinout.AppendChild(svg.createPinCircle(0, 0, 4, pinNo));
            }

            // Spacing below 3 is raised to 3 and then scaled by 14, so the default 4 gives w = 56;
            // a non-numeric spacing makes Convert.ToInt32 throw.
            int w = Math.Max(Convert.ToInt32(ptySpacing.Value), 3) * 14;

            if (openCircuit)
            {
                myPinout.AppendChild(svg.createCircle(w, 0, 4, "black", "none"));
            }
            else
            {
                myPinout.AppendChild(svg.createPinCircle(w, 0, 4, pinNo2));
            }

            String darkBand = "rgb(100,100,100)";
            String darkHole = "rgb(64,64,64)";
            myPinout.AppendChild(svg.createRectangle(0, -2, w, 4, darkBand, darkBand));
            myPinout.AppendChild(svg.createCircle(0, 0, 2, darkBand));
            myPinout.AppendChild(svg.createCircle(w, 0, 2, darkBand));
            myPinout.AppendChild(svg.createCircle(0, 1, 1, darkHole));
            myPinout.AppendChild(svg.createCircle(w, 1, 1, darkHole));
            myPinout.AppendChild(svg.createRectangle(0, -2, w, 4, darkBand, darkBand));
            myPinout.AppendChild(svg.createRectangle(0, 0, w, 2, darkHole, darkHole));
            svg.SetActiveGraphic(myPinout);

            // The body is built at full size, 448 units long with bands at x 140, 210 and 280 plus
            // a shadow path, and the whole frame is shrunk afterwards.
            IopenVBBSVGFrame resistorFrame = svg.createFrame();
            String res = "<g>";

            const String resBodyStart = "<path fill-opacity=\"1\"  stroke=\"rgb(217,180,119)\" stroke-width = \"1\" fill=\"rgb(217,180,119)\" d=\"M0,0 c0,-84 14,-98 28,-98 M28,-98 c42,0 56,0 70,14 M98,-84 c14,14 28,14 42,14 M140,-70 c56,0 126,0 168,0 M308,-70 c14,0 28,0 42,-14 M350,-84 c14,-14 28,-14 70,-14 M420,-98 c14,0 28,14 28,98 M448,0 c0,84 -14,98 -28,98 M420,98 c-42,0 -56,0 -70,-14 M350,84 c-14,-14 -28,-14 -42,-14 M308,70 c-42,0 -112,0 -168,0 M140,70 c-14,0 -28,0 -42,14 M98,84 c-14,14 -28,14 -70,14 M28,98 c-14,0 -28,-14 -28,-98 \" />";
            res += resBodyStart;

            const String bodyEnd = "<circle cx=\"56\" cy=\"-56\" r=\"18\" fill-opacity=\".5\" stroke=\"none\" fill=\"white\" stroke-width=\"0\" /> ";
            res += bodyEnd;

            const String resBand1 = "<rect x=\"140\" y=\"-70\" width=\"42\" height=\"140\" stroke=\"none\" fill=\"{0}\" stroke-width=\"0\" /> ";
            res = res + String.Format(resBand1, colorBand1);

            const String resBand2 = "<rect x=\"210\" y=\"-70\" width=\"42\" height=\"140\" stroke=\"none\" fill=\"{0}\" stroke-width=\"0\" /> ";
            res = res + String.Format(resBand2, colorBand2);

            const String resBand3 = "<rect x=\"280\" y=\"-70\" width=\"42\" height=\"140\" stroke=\"none\" fill=\"{0}\" stroke-width=\"0\" /> ";
            res = res + String.Format(resBand3, colorBand3);

            const String resBandGold = "<rect x=\"380\" y=\"-98\" width=\"28\" height=\"196\" stroke=\"none\" fill=\"gold\" stroke-width=\"0\" /> ";
            res += resBandGold;

            res += "</g>";          

            resistorFrame.append(svg.createGroup(res));

            String res1 = "<g transform=\"translate(14,70)\">";
            res1 += "<path fill-opacity=\".2\"  stroke=\"none\" stroke-width = \"1\" fill=\"black\" d=\"M0,0 c0,14 14,28 42,28 M42,28 c28,0 42,-14 42,-14 M84,14 c14,-14 28,-14 56,-14 M140,0 c28,0 42,0 140,0 M280,0 c28,0 42,0 56,14 M336,14 c0,0 14,14 42,14 M378,28 c28,0 42,-14 42,-28 M420,0 c0,-28 -28,-56 -70,-56 M350,-56 c-98,0 -196,0 -280,0 M70,-56 c-42,0 -70,28 -70,56  \" />";
            res1 = res1 + "</g>";

            resistorFrame.append(svg.createGroup(res1));
            
            // At scale 0.0625 the 448-unit body becomes 28 units long, so (w − 28) / 2 centres it;
            // for w = 56 the offset is 14.
            resistorFrame.translate((w - 28) / 2, 0);
            resistorFrame.scalor(.0625f);
        }

        override public void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;
            // Caches the ID and the chosen view so propertyChanged can tell when either has
            // changed since the last render.
            _id = this.Id;

            if (this.IsSchematic)
            {
                SchematicRenderer schem = new SchematicRenderer("RES1", "RES", "RESISTOR", "Resistor Value (Ohms)", "1k", null, 14, 0, 14, 35);
                schem.Id = _id;
                schem.Value = ptyResistance.Value;
                schem.Render(svg);
                _isSchematic = true;
            }
            else
            {
                RenderBreadboard(svg);
                _isSchematic = false;
            }
        }

        private String Id
        {
            get
            {
                //Get the property called "ID", if it exists
                return this.getPropertyValueString("ID", "R?");
            }            
        }


        /// <summary>
        /// Turns _resistance into three band colours. The value is multiplied by 100 so two
        /// fractional digits survive as integers; the first two digits give bands 1 and 2, and the
        /// digit count sets the multiplier band.
        /// </summary>
        private void computeColors()
        {
            int mult = 1;
            String resNum = _resistance;
            // Only a lowercase k suffix is recognised here, while an M anywhere selects mega; in
            // both cases the last character is removed before parsing.
            if (resNum.EndsWith("k"))
            {
                mult = 1000;
                resNum = resNum.Substring(0, resNum.Length - 1);
            }
            else
                if (resNum.Contains("M"))
            {
                mult = 1000000;
                resNum = resNum.Substring(0, resNum.Length - 1);
            }

            // Example 1k: resNum 1 and mult 1000 give val 100000, six digits, so the bands are
            // brown, black and getColor(2) = red, meaning 10 × 100. For 4.7, val is 470, so
            // yellow, violet, gold. For 1M, val is 100000000, nine digits, giving a green
            // multiplier.
            int val = (int)(100 * BELNONORConverter.ToDouble(resNum) * mult);
            String val2 = Convert.ToString(val);

            // For a resistance of 0, val2 is the single digit 0 and the second Substring throws;
            // the catch then leaves band 1 black and bands 2 and 3 at their previous colours.
            try
            {
                colorBand1 = getColor(BELNONORConverter.ToInt32(val2.Substring(0, 1)));
                colorBand2 = getColor(BELNONORConverter.ToInt32(val2.Substring(1, 1)));
                // Length 2 means a value below 1 and gets silver, and length 3 means a value below
                // 10 and gets gold; longer values use length − 4 as the power-of-ten index.
                switch (val2.Length)
                {
                    case 2:
                        colorBand3 = "silver";
                        break;
                    case 3:
                        colorBand3 = "gold";
                        break;
                    default:
                        colorBand3 = getColor(val2.Length - 4);
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        override public void propertyChanged()
        {
            if (intialised)
            {
                String res = ptyResistance.Value;
                String space = ptySpacing.Value;
                String fun = ptyFunction.Value;
                bool schem = IsSchematic;
                String id = this.Id;

                // normal is rewritten to wire and document to open-circuit, both in the property
                // and in the local copy used for the comparison below.
                if (fun.Equals("normal"))
                {
                    ptyFunction.Value = "wire";
                    fun = "wire";
                }

                if (fun.Equals("document"))
                {
                    ptyFunction.Value = "open-circuit";
                    fun = "open-circuit";
                }        



                // The first call after initialise always redraws, because the cached fields start
                // null or empty. Colours are recomputed before rendering so the new bands are
                // drawn.
                if (_resistance != res || _spacing != space || theFunction != fun || schem != _isSchematic || id != _id)
                {
                    _resistance = res;
                    _spacing = space;
                    theFunction = fun;

                    computeColors();
                    this.initSVGRenderer();
                }
            }
        }

        /// <summary>
        /// Normalised function name read by PinCount; it stays empty until the first
        /// propertyChanged, so PinCount reports 2 until then.
        /// </summary>
        private String theFunction = "";

        override public void initialise()
        {
            ptyResistance = Properties.createProperty("Resistance");
            ptyResistance.Description = "Sets the value of the resistance in ohms ";
            // The list follows the E6 steps 1, 1.5, 2.2, 3.3, 4.7 and 6.8 in each decade up to
            // 680k, plus 0 and 1M.
            String[] rvalues = { "0", "1", "1.5", "2.2", "3.3", "4.7", "6.8", "10", "15", "22", "33", "47", "68", "100", "150", "220", "330", "470", "680", "1k", "1.5k", "2.2k", "3.3k", "4.7k", "6.8k", "10k", "15k", "22k", "33k", "47k", "68k", "100k", "150k", "220k", "330k", "470k", "680k", "1M" };
            IopenBELNONORList list = ptyResistance.Options;
            for (int i = 0; i <= rvalues.Length - 1; i++)
            {
                list.AddItem(rvalues[i]);
            }
            ptyResistance.Value = "1k";
            Properties.add(ptyResistance);

            ptySpacing = Properties.createProperty("Spacing");
            ptySpacing.Description = "Sets the spacing the resistor in hundreds of mil";
            ptySpacing.Value = "4";
            // Spacing choices start at 3, the same floor RenderBreadboard applies.
            String[] pvalues = { "3", "4", "5", "6", "7", "8", "9", "10" };
            list = ptySpacing.Options;
            for (int i = 0; i <= pvalues.Length - 1; i++)
            {
                list.AddItem(pvalues[i]);
            }
            Properties.add(ptySpacing);

            ptyFunction = Properties.createProperty("Function");
            ptyFunction.Description = "Determines the runtime function of the resistor";
            // Default is fuse; normal and document are not offered as options, but propertyChanged
            // still converts them if they appear.
            ptyFunction.Value = "fuse";
            ptyFunction.Options.AddItem("fuse");
            ptyFunction.Options.AddItem("wire");
            ptyFunction.Options.AddItem("pullup");
            ptyFunction.Options.AddItem("pulldown");
            ptyFunction.Options.AddItem("open-circuit");
            Properties.add(ptyFunction);

            // Set last so propertyChanged ignores calls made while the properties are being
            // created.
            intialised = true;

        }

        /// <summary>
        /// Looks up both pins on every wiring pass, and both branches clear the fuse flags first,
        /// so an earlier fuse state never carries over.
        /// </summary>
        override public void wirePins(IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors errors)
        {
            v1 = portInterface.getPin(1);
            v2 = portInterface.getPin(2);

            // During static analysis or in schematic view, the resistor only registers as a sink
            // on whichever pins exist.
            if (errors.IsStaticAnalysis || this._isSchematic)
            {
                _wiredFuse = false;
                _joined = false;
                if (v1 != null)
                {
                    v1.RegisterAsVoltageSink(this);
                }
                    
                if (v2 != null)
                {
                    v2.RegisterAsVoltageSink(this);
                }
                    
                return;
            }
            else
            {
                _wiredFuse = false;
                _joined = false;
                

                // Pull-up and pull-down register the parsed ohms on each pin that exists; wire and
                // open-circuit match no case and register nothing here.
                switch (ptyFunction.Value)
                {
                    case "pullup":
                        if (v1 != null)
                        {
                            v1.RegisterAsPullup(getResistance());
                        }
                        if (v2 != null)
                        {
                            v2.RegisterAsPullup(getResistance());
                        }
                        break;

                    case "pulldown":

                        if (v1 != null)
                        {
                            v1.RegisterAsPullDown(getResistance());
                        }
                        if (v2 != null)
                        {
                            v2.RegisterAsPullDown(getResistance());
                        }

                        break;
                    case "fuse":
                        // A fuse needs both pins: it registers on both, joins them into one net,
                        // and sets the flags that hand control to sweepPins.
                        if (v1 != null && v2 != null)
                        {
                            v1.RegisterAsVoltageSink(this);
                            v2.RegisterAsVoltageSink(this);
                            v1.makeJoin(v2, null);
                            _joined = true;
                            _wiredFuse = true;
                        }
                        break;
                }
            }
        }

        /// We can use the sweep to determine if the resitor should be wired up as a fuse
        public override void sweepPins(double elapsedTime)
        {
            // Nothing happens unless wirePins set up a fuse. While the pins are joined, any
            // non-zero RuntimeFlags on either pin breaks the join.
            if (_wiredFuse)
            {
                if (_joined)
                {
                    if (v1.RuntimeFlags != 0 || v2.RuntimeFlags != 0)
                    {
                        v1.breakJoin(v2, null, true);
                        _joined = false;
                    }
                }
                else
                {
                    // While broken, the join is remade only when exactly one side has a voltage
                    // source; if both or neither do, the pins stay apart.
                    if (v1.hasAVoltageSource())
                    {
                        if (!v2.hasAVoltageSource())
                        {
                            v1.makeJoin(v2, null);
                            _joined = true;
                        }
                    }
                    else
                        if (v2.hasAVoltageSource())
                        {
                            if (!v1.hasAVoltageSource())
                            {
                                v1.makeJoin(v2, null);
                                _joined = true;
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Parses the resistance text as ohms after upper-casing it: K multiplies by 1000 and M by
        /// 1000000, so 4.7k gives 4700 and 1M gives 1000000. The invariant culture fixes the
        /// decimal point as a dot, and Convert.ToInt32 rounds halves to even, so 1.5 becomes 2.
        /// </summary>
        int getResistance()
        {
            String resistance = ptyResistance.Value;

            resistance = resistance.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            if (resistance.Contains("K"))
            {
                return Convert.ToInt32(1000 * Decimal.Parse(resistance.Replace("K", ""), System.Globalization.CultureInfo.InvariantCulture));

            }
            else
             if (resistance.Contains("M"))
            {
                return Convert.ToInt32(1000000 * Decimal.Parse(resistance.Replace("M", ""), System.Globalization.CultureInfo.InvariantCulture));

            }
            else
            {
                return Convert.ToInt32(Decimal.Parse(resistance, System.Globalization.CultureInfo.InvariantCulture));
            }
        }



        public override int PinCount
        {
            get
            {
                // Matches the pin numbering in RenderBreadboard: open-circuit draws no pins, wire
                // shares one pin across both holes, and fuse, pullup and pulldown use two.
                switch (theFunction)
                {
                    case "open-circuit":
                        return 0;
                    case "wire":
                        return 1;
                    default:
                        return 2;
                }
            }
        }
    }
}
