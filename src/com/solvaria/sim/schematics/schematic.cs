using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.schematics
{
    /// <summary>
    /// base class for displaying components that just use SVG and no string inputs
    /// </summary>
    [ComVisible(true)]
    public class schematic : OpenBELNONORComponent
    {
        private string mySchematic;

        public schematic() : this("RELAY") { }

        public schematic(string schematicName) : base()
        {
            mySchematic = schematicName;
        }

        /// <summary>
        /// this function is called after all properties have been read and is the correct location 
        /// to initialise the display. It can also be called in initialise() if they are hard coded into the creation
        /// of the class.
        /// </summary>
        public override void initSVGRenderer()
        {
            IopenVBBSVG svg = SVG;
            // Each call creates a new group and makes it the active graphic.
            svg.SetActiveGraphic(svg.createGroup("Schematics.svg", mySchematic));
        }
    }
}
