/*
 * Draws the DIODE graphic with ids from the DIODE group, which diodeaka also numbers from.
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
    public class diode : schematicWithText
    {
        public diode()
            : base("DIODE", "DIODE", "Device", "XXX", 14, -14, 14, 42)
        {
        }
    }
}
