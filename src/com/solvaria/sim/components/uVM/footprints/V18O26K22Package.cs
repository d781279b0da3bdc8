using com.solvaria.openBELNONOR.svg;
using System.Runtime.InteropServices;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM.footprints
{
    /// <summary>
    /// 28-pin package: the pin definition XML and the "AlriTor8-28" SVG definition go to the
    /// base.
    /// </summary>
    [ComVisible(true)]
    public class V18O26K22Package : PackagePinout
    {
        public const string PACKAGE_ALRITOR8_DIP_28 = "AlriTor8-26K22 DIP28";

        public V18O26K22Package(IVBBApp app)
            : base(app, "ALRITOR_26K22_DIP28.XML", "AlriTor8-28")
        {
        }

        public override string PackageName
        {
            get
            {
                return PACKAGE_ALRITOR8_DIP_28;
            }
        }
    }
}
