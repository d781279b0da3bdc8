/*
 * Describes a board footprint that reuses the UNO Em pin definition XML and draws with its own SVG
 * definition.
 */
using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    [ComVisible(true)]
    public class ButterBoardUNOPackage : PackagePinout
    {
        public const string PACKAGE_BUTTERBOARD_UNO = "BuuterBoardUNO";

        /// <summary>
        /// The names "BuuterBoardUNO" are used exactly as written.
        /// </summary>
        public ButterBoardUNOPackage(IVBBApp app)
			: base(app, "PACKAGE_ARDUINOUNO_EM.XML", "BuuterBoardUNO.XML")
        {
        }

		public override string PackageName
		{
			get
			{
				return PACKAGE_BUTTERBOARD_UNO;
			}
		}
	}
}
