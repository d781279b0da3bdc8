/*
 * Describes a 28-pin DIP footprint as a PackagePinout whose SVG definition is given as "328"
 * instead of an XML file name.
 */
using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;


namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class ArduinoUNOEmDIP28Package:PackagePinout
    {
        public const string PACKAGE_DIP_28 = "ArduinoJVM DIP28";
        /// <summary>
        /// ArduinoUNOSimDIP28Package passes the same "328" SVG definition with a different pin XML.
        /// </summary>
        public ArduinoUNOEmDIP28Package(IVBBApp app)
            : base(app, "PACKAGE_ATMEGA_EM_DIP28.XML", "328")
        {
        }

        public override string PackageName
        {
            get
            {
                return PACKAGE_DIP_28;
            }
        }
    }
}
