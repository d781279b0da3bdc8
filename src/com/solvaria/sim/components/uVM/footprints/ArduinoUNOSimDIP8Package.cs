using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.openBELNONOR.svg;

namespace com.solvaria.sim.components.uVM.footprints
{
    /// <summary>
    /// Named as the simulator's Package property offers it (DeviceSim.PACKAGE_DIP_8), apart from
    /// ArduinoUNOEmDIP8Package's "ArduinoJVM DIP8".
    /// </summary>
    [ComVisible(true)]
    public class ArduinoUNOSimDIP8Package : PackagePinout
    {
        public const string PACKAGE_DIP_8 = "ArduinoSim DIP8";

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
