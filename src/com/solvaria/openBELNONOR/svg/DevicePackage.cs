using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.openBELNONOR.svg
{
    /// <summary>
    /// Device of Device Package
    /// </summary>
    [ComVisible(true)]
    public abstract class DevicePackage
    {
        /// <summary>
        /// Name of the device package.
        /// </summary>
        public abstract string PackageName { get; }

        /// <summary>
        /// Map Arduino pins to real pins. Note -1 represents no pin.
        /// </summary>
        private int[] _arduinoPinMap = null;

        /// <summary>
        /// Map all the device pins to real pins. Note that -1 represents no pin.
        /// </summary>
        private int[] _pinMap = null;

        private int[] _analogPinMap = null;

        /// <summary>
        /// These pins are tied to ground. They typically represent the Gnd, AGnd and DGnd pins used on ADC parts.
        /// </summary>
        private int[] _fixedGND = new int[0];

        /// <summary>
        /// These pins are tied to VDD. They typically represent the VDD and AVdd pins used on ADC parts.
        /// </summary>
        private int[] _fixedVDD = new int[0];

        /// <summary>
        /// Total number of pins in the device package.
        /// </summary>
        private int _pinCount;

        /// <summary>
        /// Arduino receive pin
        /// </summary>
        private int _RXPin = -1;

        /// <summary>
        /// Arduino Transmit pin
        /// </summary>
        private int _TXPin = -1;

        /// <summary>
        /// The ADC pin
        /// </summary>
        private int _pinA0 = -1;

        /// <summary>
        /// The Arduino ADC pin
        /// </summary>
        private int _arduinoA0 = -1;

        private IopenBELNONORXmlDocument _doc = null;
        private IVBBApp _appInfo = null;
        private string _xmlPinDef;
        private string _xmlSvgDef;

        public DevicePackage(IVBBApp appInfo, string xmlPinDef, string xmlSvgDef)
        {
            _appInfo = appInfo;
            _xmlPinDef = xmlPinDef;
            _xmlSvgDef = xmlSvgDef;
        }

        public void Load()
        {
            _doc = _appInfo.PlatformToolkit.CreateXmlDocument(_xmlPinDef);
            // Load must run before any map or pin query, since it parses the pin definition and
            // builds every map here; a missing FOOTPRINT node or pincount attribute throws before
            // CreateMaps runs.
            _pinCount = int.Parse(_doc.SelectSingleNode("//FOOTPRINT").Attributes.GetNamedItem("pincount").Value);
            CreateMaps();
            //Load the svg xml
            if (_xmlSvgDef != null)
            {
                try
                {
                    // The SVG definition is treated as a resource key and replaced by the resource
                    // text; if the lookup throws, the original string is kept as the SVG
                    // definition itself.
                    _xmlSvgDef = _appInfo.PlatformToolkit.GetStringResource(_xmlSvgDef);
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// SDI pin on a SPI bus.
        /// </summary>
        /// <returns>pin no</returns>
        public int SDI { get; set; }
        /// <summary>
        /// SCK pin on a SPI bus
        /// </summary>
        /// <returns>pin no</returns>
        public int SCK { get; set; }
        /// <summary>
        /// SDO pin on a SPI bus
        /// </summary>
        /// <returns>pin no</returns>
        public int SDO { get; set; }


        /// <summary>
        /// The Arduino ADC pin. 
        /// </summary>
        public int A0
        {
            get
            {
                return _arduinoA0;
            }
        }
        /// <summary>
        /// The ADC pin. 
        /// </summary>
        public int PinA0
        {
            get
            {
                return _pinA0;
            }
        }
        /// <summary>
        /// The total number of pins in the device package
        /// </summary>
        public int PinCount
        {
            get
            {
                return _pinCount;
            }
        }

        /// <summary>
        /// This method sets creates the SVG graphic user interface for the device and its package.
        /// Normally it will just call an svg method call or load an xml record for the gui graphic.
        /// It is a good practice to return a nmed sub-graphic given by the svg.createGroup method.
        /// This would normally be the method of choice when the gui has multiple internal layers.
        /// It is often convenient to save the reference so it can be retrieved by name from the
        /// svg.GetGraphicsForId(String id) method. 
        /// </summary>
        /// <param name="svg">This is the containing svg object.</param>
        public virtual void CreateGraphic(IopenVBBSVG svg)
        {
            svg.SetActiveGraphic(svg.createGroup(_xmlSvgDef));
        }

        /// <summary>
        /// This method maps the Arduino analog pins to the the package pin numbers
        /// </summary>
        /// <param name="i">The analog pin (0-5)</param>
        /// <returns>The pin number</returns>
        public int MapArduinoPin(int i)
        {
            return _arduinoPinMap[i];
        }

        /// <summary>
        /// This method maps the "register" pins that ordinarily directly control 
        /// the pins to the package pin numbers.
        /// </summary>
        /// <param name="i">The register pin</param>
        /// <returns>The package pin number</returns>
        public int MapPin(int i)
        {
            return _pinMap[i];
        }

        /// <summary>
        /// Offset between the register pins and the device pins. Usually zero
        /// </summary>
        public virtual int PinOffset
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Return the arduino receive pin; none (-1) unless overridden
        /// </summary>
        public virtual int RXPin
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Return the arduino transmit pin; none (-1) unless overridden
        /// </summary>
        public virtual int TXPin
        {
            get
            {
                return -1;
            }
        }

        /// <summary>
        /// Return the arduino pins A0-A5 as device pins
        /// </summary>
        public virtual int[] AnalogPins
        {
            get
            {
                return _analogPinMap;
            }
        }

        public virtual int[] FixedGnd
        {
            get
            {
                return _fixedGND;
            }
        }

        public virtual int[] FixedVDD
        {
            get
            {
                return _fixedVDD;
            }
        }

        /// <summary>
        /// Create maps from arduino pins and "register pins" (whatever they might be) to
        /// device package pins.
        /// </summary>
        protected void CreateMaps()
        {
            /*Initialize the list for the Fixed Pins*/
            List<int> GndList = new List<int>();
            List<int> VcList = new List<int>();
            List<int> AnalogList = new List<int>();

            // The Arduino map has a fixed 80 slots, so an Arduino attribute whose number is 80 or
            // more throws IndexOutOfRangeException while loading.
            _arduinoPinMap = new int[80];
            for (int i = 0; i < 80; ++i)
            {
                _arduinoPinMap[i] = -1;
            }
            // Sized PinCount + 1 so package pin numbers can be used directly as indexes from 1 to
            // PinCount; slot 0 stays -1 unless a PIN uses no="0".
            _pinMap = new int[PinCount + 1];
            for (int i = 0; i <= PinCount; ++i)
            {
                _pinMap[i] = -1;
            }
            foreach (IopenBELNONORXmlNode n in _doc.SelectNodes("//PIN"))
            {
                // A pin number above PinCount throws when used as an index into the register map.
                int no = int.Parse(n.Attributes.GetNamedItem("no").Value);
                IopenBELNONORXmlNode p = n.Attributes.GetNamedItem("Map"); //Get the register pin number
                // The map is indexed by package pin and holds the register number, so MapPin(i)
                // returns the Map value of package pin i, not a reverse lookup.
                if (p != null) _pinMap[no] = int.Parse(p.Value);
                IopenBELNONORXmlNode a = n.Attributes.GetNamedItem("Arduino"); //Get the arduino referent
                int arduino = -1;
                if (a != null)
                {
                    // The first character is dropped and the rest parsed, so "D13" maps slot 13; a
                    // value of one character parses an empty string and throws.
                    arduino = int.Parse(a.Value.Substring(1));
                    // Indexed by Arduino number and holding the package pin; if two pins name the
                    // same Arduino number the later PIN in document order wins.
                    _arduinoPinMap[arduino] = no; //Reverse map
                }
                IopenBELNONORXmlNode AN = n.Attributes.GetNamedItem("AN"); //This is an analog pin
                if (AN != null)
                {
                    AnalogList.Add(no);
                }
                IopenBELNONORXmlNode s = n.Attributes.GetNamedItem("SF"); //Get special function
                if (s != null)
                {
                    // One pin may carry several comma separated functions, for example "GND,VSS"
                    // lists the pin once under ground for each match, so a pin can appear twice in
                    // FixedGnd.
                    string[] f = s.Value.Split(new char[] { ',' }); ;
                    for (int i = 0; i < f.Length; i++)
                    {
                        string C_SpecialFunction = f[i];
                        switch (C_SpecialFunction)
                        {
                            case "VSS":
                            case "GND":
                                GndList.Add(no);
                                break;
                            case "VDD":
                            case "5V":
                                VcList.Add(no);
                                break;
                            case "RX1":
                                // The last RX1 or TX1 pin in document order wins. These fields are
                                // never read here: RXPin and TXPin return -1 unless overridden.
                                _RXPin = no;
                                break;
                            case "TX1":
                                _TXPin = no;
                                break;
                            case "A0":
                                _pinA0 = no;
                                // Records the Arduino number of the same PIN element, or -1 when
                                // that pin has no Arduino attribute.
                                _arduinoA0 = arduino;
                                break;
                        }
                    }
                }
            }

            // Replaced on every CreateMaps call, so repeated loads do not accumulate pins.
            _fixedGND = GndList.ToArray();
            _fixedVDD = VcList.ToArray();
            _analogPinMap = AnalogList.ToArray();
        }

        /// <summary>
        /// Create a comma seperated list of pin device da and sf fields for use by the
        /// schematic version of the graphics
        /// </summary>
        /// <returns>And comma seperated list with an equal number of entries as pins</returns>
        protected string CreatePinNames()
        {
            string r = "";
            foreach (IopenBELNONORXmlNode n in _doc.SelectNodes("//PIN"))
            {
                IopenBELNONORXmlNode da = n.Attributes.GetNamedItem("Port"); //Get the port name
                IopenBELNONORXmlNode sf = n.Attributes.GetNamedItem("SF"); //Get special function

                // Each PIN yields exactly one entry in document order, for example Port="RB0" and
                // SF="INT" give "RB0/INT,"; the trailing comma leaves an extra empty entry after
                // splitting.
                if (da != null) r = r + da.Value;
                if (sf != null)
                {
                    if (da != null) r = r + "/";
                    r = r + sf.Value;
                }
                r = r + ",";
            }
            return r;
        }
    }
}
