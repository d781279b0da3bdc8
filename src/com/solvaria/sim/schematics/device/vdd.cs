/*
 * Draws only the VDD graphic from Schematics.svg as the active graphic, with no id or value text.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a vdd
    /// </summary>
    [ComVisible(true)]
    public class vdd : schematic
    {
        public vdd()
            : base("VDD")
        {
        }
    }
}
