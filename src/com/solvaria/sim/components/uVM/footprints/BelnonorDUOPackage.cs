/*
 * Describes a board footprint that reuses the UNO Em pin definition XML with its own SVG
 * definition.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class BelnonorDUOPackage : PackagePinout
    {
        public const string PACKAGE_BELNONOR4_UNO = "BelnonorDUO";

        /// <summary>
        /// Only hands the pin XML and SVG definition names to the base constructor.
        /// </summary>
        public BelnonorDUOPackage(IVBBApp app)
			: base(app, "PACKAGE_ARDUINOUNO_EM.XML", "ButterBoardUNO.XML")
        {
        }

		public override string PackageName
		{
			get
			{
				return PACKAGE_BELNONOR4_UNO;
			}
		}
	}
}
