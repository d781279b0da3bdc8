/*
 * Draws the FUSE1 graphic in the FUSE group it shares with fuse, so numbering continues across
 * both types.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a fuse, type 1
    /// </summary>
    [ComVisible(true)]
    public class fuse1 : schematicWithText
    {
        public fuse1() : base("FUSE1", "FUSE", "Device", "XXX", 14, 0, 14, 42) { }
    }
}
