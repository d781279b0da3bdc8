/*
 * Draws the DIODEAKA graphic; it shares the DIODE group with diode, so both draw on one counter.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a diode
    /// </summary>
    [ComVisible(true)]
    public class diodeaka : schematicWithText
    {
        public diodeaka() : base("DIODEAKA", "DIODE", "Device", "XXX", 56, 14, 56, 42) { }
    }
}
