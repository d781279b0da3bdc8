/*
 * Describes the Mega board footprint as a PackagePinout built from its own pin definition XML and
 * SVG definition.
 */
using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class ArduinoMegaEmPackage : PackagePinout
    {
        public const string PACKAGE_MEGA = "ArduinoJVM Mega";

        /// <summary>
        /// Both file names go straight to the base constructor.
        /// </summary>
        public ArduinoMegaEmPackage(IVBBApp app)
			: base(app, "PACKAGE_ARDUINOMEGA_EM.XML", "ArduinoMEGA.XML")
        {
        }

		public override string PackageName
		{
			get
			{
				return PACKAGE_MEGA;
			}
		}
	}
}
