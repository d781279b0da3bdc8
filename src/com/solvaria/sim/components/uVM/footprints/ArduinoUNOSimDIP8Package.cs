using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.svg;

namespace com.solvaria.sim.components.uVM.footprints
{
    /// <summary>
    /// The name equals ArduinoUNOEmDIP8Package's, so PackageName alone cannot tell these two apart.
    /// </summary>
    [ComVisible(true)]
    public class ArduinoUNOSimDIP8Package : PackagePinout
    {
        public const string PACKAGE_DIP_8 = "ArduinoJVM DIP8";

        public ArduinoUNOSimDIP8Package(IVBBApp app)
            : base(app, "PACKAGE_ATMEGA_SIM_DIP8.XML", "ATtiny")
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
