using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    /// <summary>
    /// UNO board package. Its pin definition XML is shared by ButterBoardUNOPackage, DUOPackage and
    /// BelnonorDUOPackage.
    /// </summary>
    [ComVisible(true)]
    public class ArduinoUNOEmPackage : PackagePinout
    {
        public const string PACKAGE_ARDUINO_UNO = "ArduinoJVM UNO";

        public ArduinoUNOEmPackage(IVBBApp app)
			: base(app, "PACKAGE_ARDUINOUNO_EM.XML", "ArduinoUNO.XML")
        {
        }

		public override string PackageName
		{
			get
			{
				return PACKAGE_ARDUINO_UNO;
			}
		}
	}
}
