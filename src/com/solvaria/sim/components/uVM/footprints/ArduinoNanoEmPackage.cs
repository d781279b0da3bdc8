/*
 * Describes the Nano footprint as a PackagePinout built from a Nano pin definition XML and SVG
 * definition.
 */
using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class ArduinoNanoEmPackage : PackagePinout
    {
        public const string PACKAGE_EM_NANO = "ArduinoJVM Nano";

        /// <summary>
        /// Only hands the two file names to the base constructor.
        /// </summary>
        public ArduinoNanoEmPackage(IVBBApp app)
			: base(app, "PACKAGE_NANO_EM.XML", "ArduinoNANO.XML")
        {
        }

		public override string PackageName
		{
			get
			{
                return PACKAGE_EM_NANO;
			}
		}
	}
}
