/*
 * Draws the PNP graphic with its own PNP group, so its ids are numbered apart from npn.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a pnp
    /// </summary>
    [ComVisible(true)]
    public class pnp : schematicWithText
    {
        public pnp() : base("PNP", "PNP", "Device", "XXX", 42, 14, 42, 42) { }
    }
}
