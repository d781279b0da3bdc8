/*
 * Draws the NPN graphic with its own NPN group, so its ids are numbered apart from pnp.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a npn
    /// </summary>
    [ComVisible(true)]
    public class npn : schematicWithText
    {
        public npn() : base("NPN", "NPN", "Device", "XXX", 42, 14, 42, 42) { }
    }
}
