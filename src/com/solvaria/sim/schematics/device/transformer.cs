/*
 * Draws the TRANSFORMER graphic with ids from the T group, which it shares with transformer1, and
 * places its text above the origin.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a transformer
    /// </summary>
    [ComVisible(true)]
    public class transformer : schematicWithText
    {
        public transformer()
            : base("TRANSFORMER", "T", "Part", "", 14, -35, 14, -21)
        {
        }
    }
}
