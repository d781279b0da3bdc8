/*
 * Draws the BRIDGE graphic with ids from the B group, such as B1, and footprint UNKNOWN because
 * this constructor omits it.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a bridge
    /// </summary>
    [ComVisible(true)]
    public class bridge : schematicWithText
    {
        public bridge()
            : base("BRIDGE", "B", "Part", "", 70, 0, 70, 14)
        {
        }
    }
}
