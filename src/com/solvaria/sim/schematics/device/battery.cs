/*
 * Draws a battery with footprint BATTERY and ids from the BAT group, such as BAT1.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a battery.
    /// </summary>
    [ComVisible(true)]
    public class battery : schematicWithText
    {
        /// <summary>
        /// Five voltages fill the value list, and 2.4V seeds the starting value only when the BAT
        /// group is first created.
        /// </summary>
        public battery()
            : base("BATTERY", "BAT", FOOTPRINT_BATTERY, "Battery Voltage", "2.4V", new string[] { "9V", "6V", "4.8V", "3V", "2.4V" }, 14,-7,14,42)
        {
        }
    }
}
