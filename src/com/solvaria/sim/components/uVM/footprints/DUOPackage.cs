/*
 * Describes a board footprint that reuses the UNO Em pin definition XML with the "DUO.XML" SVG
 * definition.
 */
using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class DUOPackage : PackagePinout
    {
        public const string PACKAGE_DUO = "DUO";

        /// <summary>
        /// Only hands the two file names to the base constructor.
        /// </summary>
        public DUOPackage(IVBBApp app)
			: base(app, "PACKAGE_ARDUINOUNO_EM.XML", "DUO.XML")
        {
        }

		public override string PackageName
		{
			get
			{
                return PACKAGE_DUO;
			}
		}
	}
}
