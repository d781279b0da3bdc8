/*
 * Describes an 8-pin DIP footprint as a PackagePinout with its own pin XML and the "ATtiny" SVG
 * definition.
 */
using com.solvaria.interfaces;
using System.Runtime.InteropServices;


using com.solvaria.openBELNONOR.svg;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class ArduinoUNOEmDIP8Package : PackagePinout
    {
        public const string PACKAGE_DIP_8 = "ArduinoJVM DIP8";
        /// <summary>
        /// Only hands the two names to the base constructor.
        /// </summary>
        public ArduinoUNOEmDIP8Package(IVBBApp app)
			: base(app, "PACKAGE_ATMEGA_EM_DIP8.XML", "ATtiny")
        {
        }

		public override string PackageName
		{
			get
			{
				return PACKAGE_DIP_8;
			}
		}
	}
}
