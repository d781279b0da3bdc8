/*
 * Describes a microcontroller package from an embedded XML footprint that lists each pin's number
 * and its Port, AN, RP and SF attributes. From that footprint it builds pin labels, a generated
 * SVG outline, and per-port and per-function arrays of voltage objects. The XML constructor loads
 * the shared doc and caches the default pin names. wirePins then stores the parent and port
 * interface, fills the index maps from the doc through populatePinMap, and resolves each map into
 * voltage arrays through MapPortDirect. registerChangeListeners has arrays to walk only after
 * wirePins has run, and subclasses supply the footprint name, SVG file name and signature and may
 * replace wirePins.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Reflection;
using Microsoft.VisualBasic;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    abstract class DevicePackage
    {

        /// <summary>
        /// XML footprint shared by every lookup in this class; it stays null when the parameterless
        /// constructor is used, and generateSVG replaces it with the document it loads.
        /// </summary>
        XmlDocument doc;

        /// <summary>
        /// Set by subclasses; nothing here derives it from the XML, whose pin count is read
        /// separately by getPinCount.
        /// </summary>
        protected int myPinCount = 0;

        // pin mapping by functionality
        protected IOpenBELNONORVoltage[] RPPins, ADCPins;
        // pin mapping by Port mapping
        protected IOpenBELNONORVoltage[] PORTAPins, PORTBPins, PORTCPins, PORTDPins, PORTEPins, PORTFPins,
            PORTGPins, PORTHPins, PORTJPins;
        /// <summary>
        /// Index maps filled by populatePinMap, where the slot is the AN/RP number or the bit
        /// position within the port and the value is the physical pin number; AN and RP numbers
        /// must fall in 0–24 and port bits in 0–8, and slots never set stay 0.
        /// </summary>
        protected int[] ANPinMap = new int[25];
        protected int[] RPPinMap = new int[25];
        protected int[] PORTAPinMap = new int[9];
        protected int[] PORTBPinMap = new int[9];
        protected int[] PORTCPinMap = new int[9];
        protected int[] PORTDPinMap = new int[9];
        protected int[] PORTEPinMap = new int[9];
        protected int[] PORTFPinMap = new int[9];
        protected int[] PORTGPinMap = new int[9];
        protected int[] PORTHPinMap = new int[9];
        protected int[] PORTJPinMap = new int[9];

        /// <summary>
        /// Both interfaces are stored by wirePins and kept for later use by subclasses.
        /// </summary>
        protected IopenBELNONORInterface parent;
        protected IopenBELNONORPortInterface portInterface;
        public abstract string FootprintName { get; }

        public abstract string SVGFileName { get; }

        public abstract string Signature { get; }

        public DevicePackage()
        {

        }


        /// <summary>
        /// Loads the named file from the assembly's embedded resources under this namespace prefix,
        /// so the resource name must match exactly; the default pin names are computed once, here.
        /// </summary>
        public DevicePackage(string xml)
        {
            Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("belnonor.componentImpl.PICMICROS." + xml);
            doc = new XmlDocument();
            doc.Load(xmlStream);
            defaultPins_ = getDefaultPinNames();

        }

        private string defaultPins_;

        public string DefaultPinNames { get { return defaultPins_; } }

        /// <summary>
        /// Builds a comma-terminated list with one entry per FOOTPRINT/PIN in document order:
        /// Port="RB0" with SF="INT" gives "RB0/INT,", Port="RA4" alone gives "RA4,", and a pin with
        /// neither still adds ",", so entry positions stay aligned with pin order.
        /// </summary>
        public string getDefaultPinNames()
        {
            string names = "";
            foreach (XmlNode pin in doc.SelectNodes("//FOOTPRINT/PIN"))
            {
                string port = "";
                string sf = "";
                if (pin.Attributes.GetNamedItem("Port") != null)
                    port = pin.Attributes.GetNamedItem("Port").Value;
                if (pin.Attributes.GetNamedItem("SF") != null)
                    sf = pin.Attributes.GetNamedItem("SF").Value;
                if (port != "" && sf != "")
                    names += port + "/" + sf + ",";
                else
                    names += port + sf + ",";
            }
            return names;
        }
        /// <summary>
        /// Tries the first special-function name and falls back to the second, so RX1 finds a pin
        /// tagged SF="RX" before one tagged SF="RX1"; "" means neither exists.
        /// </summary>
        private string SFPin(string A, string B)
        {
            string port = SFPin(A);
            if (port != "")
                return port;
            else
                return SFPin(B);
        }
        private string SFPin(string sf)
        {
            // The name goes straight into the XPath literal; the first matching PIN anywhere in
            // the document wins and its Port attribute is returned.
            XmlNode xn = doc.SelectSingleNode("//PIN[@SF='" + sf + "']");
            if (xn == null) return "";
            return xn.Attributes.GetNamedItem("Port").Value;
        }

        virtual public string RX1 { get { return SFPin("RX", "RX1");} }
        virtual public string TX1 { get { return SFPin("TX", "TX1"); } }

        virtual public bool createSVG(IopenVBBSVG svg, IopenNorroTo p, string svgPath)
        {
            return false;
        }

        virtual public void propertiesChanged(IopenNorroTo p)
        { }

        /// <summary>
        /// Names ending in ".xml" are treated as embedded footprint resources and drawn by
        /// generateSVG; any other name is read as a finished SVG from svgPath joined with a
        /// backslash.
        /// </summary>
        public string getFootprintSVG(string svgPath)
        {
            string fn = SVGFileName;
            if (fn.EndsWith(".xml"))
                return generateSVG(fn);
            else
            {
                return System.IO.File.ReadAllText(svgPath + "\\" + fn);
            }
        }


        int getPinCount()
        {
            // Reads the pins attribute of the first FOOTPRINT element; Convert.ToInt32 throws if
            // it is missing or not numeric.
            return Convert.ToInt32(doc.DocumentElement.SelectSingleNode("//FOOTPRINT").Attributes.GetNamedItem("pins").Value);

        }

        /// <summary>
        /// A missing attribute makes GetNamedItem return null, so .Value throws and the catch turns
        /// that into "", letting getPinDescription concatenate only the attributes that are
        /// present.
        /// </summary>
        string getAttribute(XmlNode pin, string name, string prefex)
        {
            try
            {
                return prefex + pin.Attributes.GetNamedItem(name).Value + "/";
            }
            catch (Exception e)
            {
                return "";
            }
        }

        string getPinDescription(XmlNode pin)
        {
            // Example: Port="RA0", AN="0", with no RP or SF, gives "RA0/AN0/"; the next line drops
            // the trailing slash, leaving "RA0/AN0".
            string ret = getAttribute(pin, "Port", "") + getAttribute(pin, "AN", "AN") + getAttribute(pin, "RP", "RP") + getAttribute(pin, "SF", "");
            ret = ret.Substring(0, ret.Length - 1);
            return ret;
         
        }

        XmlNode getPin(int id)
        {
            // Compares the no attribute numerically; returns null when no PIN has that number.
            return doc.DocumentElement.SelectSingleNode("//PIN[@no=" + id + "]");
        }

        /// <summary>
        /// Left-side pin: the connection point sits 14 units left of the body edge x, a lead runs
        /// back to x, and the label sits 5 units inside the body at the same y.
        /// </summary>
        string createLeftPin(int pin, int x, int y)
        {
            XmlNode pdata = getPin(pin);
            string ret = "<pin x=\"" + (x - 14) + "\" y=\"" + y + "\" pin=\"" + pin + "\"/>\r\n";
            ret += "<line x1=\"" + (x - 14) + "\" y1=\"" + y + "\" x2=\"" + x + "\" y2=\"" + y + "\"/>\r\n";
            ret += "<text x=\"" + (x + 5) + "\" y=\"" + y + "\" >" + getPinDescription(pdata) + "</text>\"\r\n";
            return ret;
        }

        /// <summary>
        /// Mirror of createLeftPin: the connection point sits 14 units right of x, and the label
        /// sits 5 units inside, marked writing-mode rl.
        /// </summary>
        string createRightPin(int pin, int x, int y)
        {
            XmlNode pdata = getPin(pin);
            string ret = "<pin x=\"" + (x + 14) + "\" y=\"" + y + "\" pin=\"" + pin + "\"/>\r\n";
            ret += "<line x1=\"" + (x + 14) + "\" y1=\"" + y + "\" x2=\"" + x +  "\" y2=\"" + y + "\"/>\r\n";
            ret += "<text x=\"" + (x-5) + "\" y=\"" + y + "\" writing-mode=\"rl\" >" + getPinDescription(pdata) + "</text>\"\r\n";
            return ret;
        }

        /// <summary>
        /// Replaces doc with this resource before reading it, so later lookups such as SFPin and
        /// wirePins use this document too.
        /// </summary>
        public string generateSVG(string filename)
        {
            Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("belnonor.componentImpl.PICMICROS." + filename);
            doc = new XmlDocument();
            doc.Load(xmlStream);


            int np = getPinCount();
            string ret = "<svg><g id=\"@REF\" fill=\"none\" stroke=\"black\" stroke-width=\"1\" font-family=\"times new roman\" font-size=\"8\">";
            // Body height grows 7 units per pin: 44 pins give 30 + 616/2 = 338.
            ret += "<rect x=\"0\" y=\"10\" width=\"210\" height=\"" + (30 + (14 * np) / 2) + "\"  /> \r\n";
            ret += "<text x=\"0\" y=\"0\" font-family=\"arial\" font-size=\"12\" stroke=\"black\" fill=\"black\">@DEVICE@SIGNATURE</text>\r\n";

            int x = 0;
            int y = 28;

            // Pins run down the left side from 1 and back up the right side from the highest
            // number, 14 units apart starting at y=28; with 44 pins the left side holds 1–22 (y 28
            // to 322) and the right side holds 44 at the top down to 23.
            for (int i = 1; i <= Math.Round((double)np / 2); i++)
            {
                ret += createLeftPin(i, x, y);
                y += 14;
            }
            x = 210;
            y = 28;
            for (int i = np; i >= Math.Round((double)np / 2 + 1); i--)
            {
                ret += createRightPin(i, x, y);
                y += 14;
            }
            x = 0;
            y = 28;

            // The second pass writes only the small pin numbers beside each lead, using the same
            // ordering and spacing so they line up with the pins drawn above.
            ret += "<g font-size=\"6\" >\r\n";
            for (int i = 1; i <= Math.Round((double)np / 2); i++)
            {
                ret += "<text x=\"" + (x - 12) + "\" y=\"" + (y - 3) + "\"  >" + i + "</text>\"\r\n";
                y += 14;
            }
            x = 210;
            y = 28;
            for (int i = np; i >= Math.Round((double)np / 2 + 1); i--)
            {
                ret += "<text x=\"" + (x + 15) + "\" y=\"" + (y - 3) + "\" writing-mode=\"rl\" >" + i + "</text>\"\r\n";
                y += 14;
            }
            ret += "</g>\r\n";

            ret += "</g></svg>";
            return ret;
        }

        public IOpenBELNONORVoltage[] MappedPins { get { return RPPins; } }

        public IOpenBELNONORVoltage[] ADC { get { return ADCPins; } }

        public IOpenBELNONORVoltage[] PORTA { get { return PORTAPins; } }

        public IOpenBELNONORVoltage[] PORTB { get { return PORTBPins; } }

        public IOpenBELNONORVoltage[] PORTC { get { return PORTCPins; } }

        public IOpenBELNONORVoltage[] PORTD { get { return PORTDPins; } }

        public IOpenBELNONORVoltage[] PORTE { get { return PORTEPins; } }

        public IOpenBELNONORVoltage[] PORTF { get { return PORTFPins; } }

        public IOpenBELNONORVoltage[] PORTG { get { return PORTGPins; } }

        public IOpenBELNONORVoltage[] PORTH { get { return PORTHPins; } }

        public IOpenBELNONORVoltage[] PORTJ { get { return PORTJPins; } }

        public int pinCount { get { return myPinCount; } }

        /// <summary>
        /// Subscribes cpu to every non-null voltage object in the nine port arrays; ADC and RP
        /// arrays are not registered separately, and before wirePins the arrays are null, so
        /// nothing is registered.
        /// </summary>
        public void registerChangeListeners(DebuggableCORE cpu)
        {
            // for things for cpu updates - things the simulator might change
            Collection portPins = new Collection();
            portPins.Add(PORTAPins);
            portPins.Add(PORTBPins);
            portPins.Add(PORTCPins);
            portPins.Add(PORTDPins);
            portPins.Add(PORTEPins);
            portPins.Add(PORTFPins);
            portPins.Add(PORTGPins);
            portPins.Add(PORTHPins);
            portPins.Add(PORTJPins);

            foreach (var item in portPins)
                {
                    if (item != null)
                    {
                        foreach (IOpenBELNONORVoltage v in (IOpenBELNONORVoltage []) item)
                        {
                            if (v != null)
                            {
                                v.RegisterAsVoltageListener(cpu);
                            }
                        }
                    }
                }
        }

        /// <summary>
        /// Expects a port letter followed by one digit, so "B3" selects PORTBPins[3]; only the
        /// second character is read as the index.
        /// </summary>
        public IOpenBELNONORVoltage PortPin(string pin)
        {
            string port = pin.Substring(0, 1);
            int index = Convert.ToInt32(pin.Substring(1, 1));
            return getPortIO(pin)[index];
        }

        /// <summary>
        /// Chooses the array from the first character; any letter outside A–H and J yields null.
        /// </summary>
        IOpenBELNONORVoltage[] getPortIO(string port)
        {
            IOpenBELNONORVoltage[] arr;

            switch (port[0])
            {
                case 'A': arr = PORTAPins; break;
                case 'B': arr = PORTBPins; break;
                case 'C': arr = PORTCPins; break;
                case 'D': arr = PORTDPins; break;
                case 'E': arr = PORTEPins; break;
                case 'F': arr = PORTFPins; break;
                case 'G': arr = PORTGPins; break;
                case 'H': arr = PORTHPins; break;
                case 'J': arr = PORTJPins; break;
                default: arr = null; break;
            }
            return arr;
        }

        int[] getMap(string port)
        {
            int[] arr;

            switch (port[0])
            {
                case 'A': arr = PORTAPinMap; break;
                case 'B': arr = PORTBPinMap; break;
                case 'C': arr = PORTCPinMap; break;
                case 'D': arr = PORTDPinMap; break;
                case 'E': arr = PORTEPinMap; break;
                case 'F': arr = PORTFPinMap; break;
                case 'G': arr = PORTGPinMap; break;
                case 'H': arr = PORTHPinMap; break;
                case 'J': arr = PORTJPinMap; break;
                default: arr = null; break;
            }
            return arr;
        }

        /// <summary>
        /// Example: &lt;PIN no="26" Port="C5" AN="7"/&gt; sets PORTCPinMap[5]=26 and
        /// ANPinMap[7]=26; port names starting with "GP" are rewritten to port A, so "GP2" fills
        /// PORTAPinMap[2].
        /// </summary>
        void populatePinMap()
        {
            foreach (XmlNode aNode in doc.DocumentElement.SelectNodes("//PIN"))
            {
                int pinNumber = Convert.ToInt32(aNode.Attributes.GetNamedItem("no").Value);
            
                // An unknown port letter (null map), a non-numeric bit or an out-of-range bit
                // throws here and is swallowed, leaving that pin out of the port maps; the AN and
                // RP lookups below sit outside this try, so their errors propagate.
                try {

                    XmlNode portNode = aNode.Attributes.GetNamedItem("Port");
                    if (portNode != null)
                    {
                        String port = portNode.Value;
                        if (port.StartsWith("GP"))
                        {
                            port = port.Replace("GP", "A");
                        }
                        int[] portMap = getMap(port);
                        int pinPosition = Convert.ToInt32(port.Substring(1));
                        portMap[pinPosition] = pinNumber;
                    }
                }
                catch (Exception e)
                {
                    // NO-OP
                }
                int anfun = GetPinFunction(aNode, "AN");
                if (anfun != -1)
                {
                    ANPinMap[anfun] = pinNumber;
                }

                int rpfun = GetPinFunction(aNode, "RP");
                if (rpfun != -1)
                {
                    RPPinMap[rpfun] = pinNumber;
                }
            }
        }

        /// <summary>
        /// Returns -1 when the attribute is absent so callers can skip it; a present value must be
        /// an integer or Convert throws.
        /// </summary>
        int GetPinFunction(XmlNode pin, String func)
        {
            if (pin == null) { return -1; }
            XmlNode aNode = pin.Attributes.GetNamedItem(func);
            if (aNode == null) { return -1; }
            return Convert.ToInt32(aNode.Value);
        }

        /// <summary>
        /// The result has one slot per map entry in the same order, so index i is bit or function
        /// i; slots stay null when portInterface is null or returns null for that pin, and unset
        /// map entries (still 0) ask for pin 0.
        /// </summary>
        public IOpenBELNONORVoltage[] MapPortDirect(IopenBELNONORPortInterface portInterface, Int32[] pins)
        {
            IOpenBELNONORVoltage[] ret = new IOpenBELNONORVoltage[pins.Length];
            if (portInterface != null)
            {
                int i;
                for (i = 0; i <= pins.Length - 1; i++)
                {
                    if (portInterface.getPin(pins[i]) != null)
                    {
                        ret[i] = portInterface.getPin(pins[i]);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Needs doc loaded; populatePinMap has to fill the index maps before they are resolved,
        /// since until then every map is all zeros.
        /// </summary>
        public virtual void wirePins(IopenBELNONORInterface parent, IopenBELNONORPortInterface portInterface, IopenBELNONORWiringErrors WiringErrors)
        {
            // get the pin connections from the portInterface and store them in Port and RP pin arrays



            this.parent = parent;
            this.portInterface = portInterface;

            // this is required before mapping the port!
            populatePinMap();

            // reverse lookup the pins from the portMap
            PORTAPins = MapPortDirect(portInterface, PORTAPinMap);
            PORTBPins = MapPortDirect(portInterface, PORTBPinMap);
            PORTCPins = MapPortDirect(portInterface, PORTCPinMap);
            PORTDPins = MapPortDirect(portInterface, PORTDPinMap);
            PORTEPins = MapPortDirect(portInterface, PORTEPinMap);
            PORTFPins = MapPortDirect(portInterface, PORTFPinMap);
            PORTGPins = MapPortDirect(portInterface, PORTGPinMap);
            PORTHPins = MapPortDirect(portInterface, PORTHPinMap);
            PORTJPins = MapPortDirect(portInterface, PORTJPinMap);

            // reverse lookup the pins from the pinmap
            ADCPins = MapPortDirect(portInterface, ANPinMap);
            // RP pins are resolved the same way as ADC pins; MappedPins returns this array and ADC
            // the one above, both indexed by function number.
            RPPins = MapPortDirect(portInterface, RPPinMap);
        }
    }
}
