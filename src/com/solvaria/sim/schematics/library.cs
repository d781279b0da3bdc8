using System;
using System.Linq;
using com.solvaria.sim.components;
using com.solvaria.interfaces;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics
{
    /// <summary>
    /// this class displays a library element
    /// 
    /// This control does not automatically determine the pin configuration - where the 
    /// specific pins are located.
    /// </summary>
    [ComVisible(true)]
    public class library : OpenBELNONORComponent
    {
        internal IopenBELNONORXmlNode myGroup;

        private IopenBELNONORXmlNode myId;
        private IopenBELNONORXmlNode myValue;
        internal string myPartNo;

        private string mySVGLibrary;

        public library() : this("microchip.svg") { }

        public library(string svgLibrary)
            : base()
        {
            mySVGLibrary = svgLibrary;
            // The "U" group is created only once, so every library part shares one counter: U1,
            // U2, and so on.
            componentsManager.createGroup("U", "U1");
        }

        /// <summary>
        /// setup the voltage sources and any properties.
        /// </summary>
        public override void initialise()
        {
            // create properties for this control
            IopenBELNONORProperty pty = Properties.createProperty("Component");
            pty.Description = "Component Id";

            // Each call to initialise takes the next number from the shared counter.
            pty.Value = componentsManager.getNextComponentID("U");
            Properties.add(pty);

            pty= Properties.createProperty("Part");
            pty.Description = "Library Part";
            //populate options from the XML file.
            IopenBELNONORXmlDocument doc = createXMLDOM();
            doc.Load(mySVGLibrary);
            IopenBELNONORXmlNodeList nl = doc.SelectNodes("g");
            bool firstTime = true;

            foreach (IopenBELNONORXmlNode node in nl) {
                // Every top-level group must have an id attribute, or GetNamedItem returns null
                // and this line throws.
                String id = node.Attributes.GetNamedItem("id").Value;
                pty.Options.AddItem(id);
                // The first group in the file becomes the default part. If the file has no groups,
                // myPartNo stays null.
                if (firstTime) {
                    pty.Value = id;
                    myPartNo = id;
                    firstTime = false;
                }
            }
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

            // The group is built from the library file that was passed to the constructor.
            myGroup = svg.createGroup(mySVGLibrary, myPartNo);

            // Keeping the same id node means one text node is moved into each new group rather
            // than a new one made on each redraw.
            if (myId == null) // don't duplicate XML nodes.
            {
                myId = svg.createText(42, 14, componentsManager.DefaultFontName, componentsManager.DefaultFontSize, "black", getPropertyValueString("Component", "U"));
            }
            myGroup.AppendChild(myId);
            // The value text is made again each time because it shows the part number, which may
            // have changed.
            myValue = svg.createText(42, 28, componentsManager.DefaultFontName, componentsManager.DefaultFontSize, "black", myPartNo);
            myGroup.AppendChild(myValue);
            svg.SetActiveGraphic(myGroup);
        }

        /// <summary>
        /// called when one of the properties associated with this class has changed.
        /// </summary>
        public override void propertyChanged()
        {

            if (myId != null)
            {
                myId.Value = getPropertyValueString("Component", "U");
            }
            string newpn = getPropertyValueString("Part", myPartNo);
            // The graphic is rebuilt only when the part really changes, since each rebuild creates
            // new SVG nodes.
            if (!newpn.Equals(myPartNo))
            {
                myPartNo = newpn;
                initSVGRenderer();
            }
        }
    }
}
