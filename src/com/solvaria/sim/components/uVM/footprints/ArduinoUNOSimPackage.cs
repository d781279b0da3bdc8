/*
 * Describes a UNO footprint as a PackagePinout whose pin XML and SVG definition are its own,
 * separate from the UNO Em files.
 */
using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class ArduinoUNOSimPackage : PackagePinout
    {
        public const string PACKAGE_ARDUINO_SIM_UNO = "ArduinoSim UNO";

        /// <summary>
        /// Only hands the two file names to the base constructor.
        /// </summary>
        public ArduinoUNOSimPackage(IVBBApp app)
			: base(app, "PACKAGE_ARDUINOUNO_SIM.XML", "ArduinoUNO-SIM.XML")
        {
        }

		public override string PackageName
		{
			get
			{
				return PACKAGE_ARDUINO_SIM_UNO;
			}
		}
	}
}
