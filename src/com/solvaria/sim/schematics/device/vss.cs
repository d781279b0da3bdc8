/*
 * Draws only the VSS graphic from Schematics.svg as the active graphic, with no id or value text.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a vss
    /// </summary>
    [ComVisible(true)]
    public class vss : schematic
    {
        public vss()
            : base("VSS")
        {
        }
     }
}
