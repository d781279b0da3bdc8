using System;
using System.Linq;
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using com.solvaria.openBELNONOR.common;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics
{
    /// <summary>
    /// this class is similar to SchematicWithText but doesn't make any requests 
    /// from the interface. This allows the renderer to be used from legacy components.
    /// 
    /// The IDs of schematic components can not have decimal points. To provide this functionality,
    ///     the library will look for nodes with an id that starts with "Pin-".  
    ///     The PinCount is the highest pin number found.
    ///     It is important the group nodes containing the individual pins not be nested.
    ///     
    /// </summary>
    [ComVisible(true)]
    public class SchematicRenderer
    {

        public const string FOOTPRINT_UNKNOWN = "UNKNOWN";
        public const string FOOTPRINT_RESISTOR = "RESISTOR";
        public const string FOOTPRINT_SWITCH_SPST = "SWITCH SPST";
        public const string FOOTPRINT_LED = "LED";
        public const string FOOTPRINT_BATTERY = "BATTERY";
        public const string FOOTPRINT_BATTERY2AA = "BATTERY 2AA";
        private const string PTY_PART_NO = "Part ID";

        internal IopenBELNONORXmlNode myGroup;
        protected internal IopenBELNONORXmlNode myId;
        protected internal IopenBELNONORXmlNode myValue;

        private string mySVGGraphic;
        private string myGroupName;
        private string myValueDescription;
        private string myDefaultValue;
        private float myX1, myX2, myY1, myY2;
        private string[] myOptions;
        private string myFootprint;
        private int _pinCount;

        public SchematicRenderer( string svgBaseGraphic,
            string groupName,
            string footprint, 
            string valueDescription,
            string defaultValue,
            string[] options,
            float x1, float y1, float x2, float y2)
        {
            myFootprint = footprint;
            mySVGGraphic = svgBaseGraphic;
            myGroupName = groupName;
            myValueDescription = valueDescription;
            myDefaultValue = defaultValue;
            myX1 = x1;
            myX2 = x2;
            myY1 = y1; 
            myY2 = y2;
            myOptions = options;
        }

        public String Id { get; set; }
        public String Value { get; set; }


        public void Render()
        {
        }

        public void Render(IopenVBBSVG svg)
        {
            // Each call builds a fresh group with new text nodes, and the earlier ones are not
            // reused.
            myGroup = svg.createGroup("Schematics.svg", mySVGGraphic);
            myId = svg.createText(myX1, myY1, componentsManager.DefaultFontName, componentsManager.DefaultFontSize, "black", Id);
            myGroup.AppendChild(myId);
            myValue = svg.createText(myX2, myY2, componentsManager.DefaultFontName, componentsManager.DefaultFontSize, "black", this.Value);
            myGroup.AppendChild(myValue);
            int maxPin = 0;
            // Only direct "g" children are searched, which is why pin groups must not be nested.
            foreach (IopenBELNONORXmlNode child_node in myGroup.SelectNodes("g")) {
                if (child_node.Attributes.GetNamedItem("id") != null) {
                    string xml_id = child_node.Attributes.GetNamedItem("id").Value;
                    if (xml_id.StartsWith("Pin-")) {
                        // int.Parse throws FormatException if the text after "Pin-" is not an
                        // integer, for example "Pin-A". Groups "Pin-1", "Pin-3" and "Pin-2" give a
                        // PinCount of 3.
                        int pinnum = int.Parse(xml_id.Substring(4));
                        maxPin = (pinnum > maxPin ? pinnum : maxPin);     
                    }
                }
            }
            // Stays 0 when the graphic has no "Pin-" groups.
            _pinCount = maxPin;
            svg.SetActiveGraphic(myGroup);
        }

        public int PinCount { get { return _pinCount; } }
    }
}
