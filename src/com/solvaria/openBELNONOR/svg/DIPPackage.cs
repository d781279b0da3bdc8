/*
 * Abstract dual in-line package that keeps a display name and draws itself as a DIP, using its pin
 * count, a spacing of 3 and the pin names from its pin XML.
 */
using System.Runtime.InteropServices;
using com.solvaria.interfaces;
using com.solvaria.svg.utils;

namespace com.solvaria.openBELNONOR.svg
{
    /// <summary>
    /// Dual in-line device package.
    /// </summary>
    [ComVisible(true)]
    public abstract class DIPPackage : DevicePackage
    {
        /// <summary>
        /// The SVG definition is null, so Load skips the resource lookup.
        /// </summary>
        public DIPPackage(IVBBApp appInfo, string xml, string name) : base(appInfo, xml, null)
        {
            _name = name;
        }
        public string Name
        {
            get
            {
                return _name;
            }
        }

        public override void CreateGraphic(IopenVBBSVG svg)
        {
            // CreatePinNames reads the parsed pin document, so Load must run before this call.
            svg.createDIP(PinCount, 3, Name, "", CreatePinNames(), null, false);
        }

        private string _name;
    }

}
