/*
 * Draws the FUSE graphic with ids from the FUSE group, which it shares with fuse1, so numbering
 * continues across both.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a fuse
    /// </summary>
    [ComVisible(true)]
    public class fuse : schematicWithText
    {
        public fuse() : base("FUSE", "FUSE", "Device", "XXX", 14, 0, 14, 42) { }
    }
}
