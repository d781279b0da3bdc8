/*
 * Describes a 28-pin DIP footprint that derives from DIPPackage, not from PackagePinout, so the
 * pin lookups in PackagePinout do not apply to it.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.svg;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class ArduinoUNOSimDIP28Package : DIPPackage
    {
        public const string PACKAGE_DIP_28 = "ArduinoSim DIP28";

        /// <summary>
        /// The base receives this package's own pin XML and the "328" SVG definition.
        /// </summary>
        public ArduinoUNOSimDIP28Package(IVBBApp app)
			: base(app, "PACKAGE_ATMEGA_SIM_DIP28.XML", "328")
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
