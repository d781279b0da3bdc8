using System;
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.schematics
{
    /// <summary>
    /// A schematic with one or more text components that need processing
    /// IMPORTANT : The IDs of schematic components can not have decimal points.
    /// To provide this functionality, and avoid hardcoding the pin count to schematic components, 
    /// the library will look for nodes with an id that starts with "Pin-"
    /// The PinCount is the highest pin number found.
    /// It is important the group nodes containing the individual pins not be nested.
    /// </summary>
    [ComVisible(true)]
    public class schematicWithText:OpenBELNONORComponent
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

        /// <summary>
        /// The last two numbers map to y1 and x2 here, so y2 is left at 0 and this chain passes the
        /// default value through as the options array.
        /// </summary>
        public schematicWithText() 
            : this("RES", "RES", "Dummy", "Dummy", 0, 0, 0, 0) { 
            }

        public schematicWithText(string svgBaseGraphic, string groupName, string valueDescription, string defaultValue,
                string[] options, float x1, float y1, float x2, float y2) : 
                this( svgBaseGraphic,  groupName, FOOTPRINT_UNKNOWN, valueDescription,  defaultValue, options, x1, y1, x2,  y2) { }


        public schematicWithText( string svgBaseGraphic, 
            string groupName,
            string footprint, 
            string valueDescription,
            string defaultValue,
            string[] options,
            float x1, float y1, float x2, float y2) :base()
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
            // Only the first instance of a group sets its default value; later instances with
            // other defaults do not change it.
            componentsManager.createGroup(groupName, defaultValue);
        }


        public schematicWithText( string svgBaseGraphic,
            string groupName, 
            string valueDescription, 
            string defaultValue, float x1, float y1, float x2, float y2) : this(svgBaseGraphic, groupName, valueDescription, defaultValue, null, x1, y1, x2, y2) { }



        /// <summary>
        /// setup the voltage sources and any properties.
        /// </summary>
        public override void initialise()
        {
            // create properties for this control
            IopenBELNONORProperty pty = Properties.createProperty(PTY_PART_NO);
            pty.Description = "Component Id";
            // This takes a number on every call, so each initialise call uses one id, for example
            // RES1 and then RES2.
            pty.Value = componentsManager.getNextComponentID(myGroupName);
            Properties.add(pty);

            pty = Properties.createProperty("Footprint");
            pty.Description = "The type of this component that appears in the netlist";
            pty.Value = myFootprint;
            Properties.add(pty);

            pty = Properties.createProperty("Value");
            if (myOptions != null)
            {
                for (int i = 0; i < myOptions.Length; i++)
                {
                    pty.Options.AddItem(myOptions[i]);
                }
            }
            pty.Description = myValueDescription;
            // The value starts from the last one used in this group rather than from
            // myDefaultValue, so a new resistor copies the previous resistor's value.
            pty.Value = componentsManager.getLastValue(myGroupName);
            
            Properties.add(pty);
        }


        /// <summary>
        /// this function is called after all properties have been read and is the correct location 
        /// to initialise the display. It can also be called in initialise() if they are hard coded into the creation
        /// of the class.
        /// </summary>
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;
            myGroup = svg.createGroup("Schematics.svg", mySVGGraphic);
            // The fallback texts "RES" and "1K" are used only when the property cannot be read,
            // and they apply to every device type.
            myId = svg.createText(this.myX1, myY1, componentsManager.DefaultFontName, componentsManager.DefaultFontSize, "black", getPropertyValueString(PTY_PART_NO, "RES"));
            myGroup.AppendChild(myId);
            myValue = svg.createText(myX2, myY2, componentsManager.DefaultFontName, componentsManager.DefaultFontSize, "black", getPropertyValueString("Value", "1K"));
            myGroup.AppendChild(myValue);
            int maxPin = 0;
            foreach (IopenBELNONORXmlNode child_node in myGroup.SelectNodes("g"))
            {
                if (child_node.Attributes.GetNamedItem("id") != null)
                {
                    string xml_id = child_node.Attributes.GetNamedItem("id").Value;
                    if (xml_id.StartsWith("Pin-"))
                    {
                        // The same pin search as in SchematicRenderer, but it uses
                        // BELNONORConverter instead of int.Parse.
                        int pinnum = BELNONORConverter.ToInt32(xml_id.Substring(4));
                        maxPin = (pinnum > maxPin ? pinnum : maxPin);
                    }
                }
            }
            _pinCount = maxPin;
            svg.SetActiveGraphic(myGroup);
        }

        public override int PinCount { get { return _pinCount; } }

        /// <summary>
        /// called when one of the properties associated with this class has changed.
        /// </summary>
        public override void propertyChanged()
        {
            try
            {
                if (myId != null)
                {
                    // Here the fallback is the group name, unlike the "RES" used when rendering.
                    myId.Value = getPropertyValueString( PTY_PART_NO, myGroupName);
                }
                if (myValue != null)
                {
                    
                    // Storing the value first makes it the default for the next part placed in
                    // this group.
                    componentsManager.setLastValue( myGroupName, getPropertyValueString("Value", myDefaultValue));
                    myValue.Value = componentsManager.getLastValue(myGroupName);
                }
            }
            catch(Exception)
            {
            }
        }

    }

}
