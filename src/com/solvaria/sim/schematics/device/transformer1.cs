/*
 * Draws the TRANSFORMER1 graphic with ids from the T group, which it shares with transformer, and
 * places its text above the origin.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;
using com.solvaria.openBELNONOR.common;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a transformer, type 1
    /// </summary>
    [ComVisible(true)]
    public class transformer1 : schematicWithText
    {
        public transformer1()
            : base("TRANSFORMER1", "T", "Part", "", 14, -35, 14, -21)
        {
        }
    }
}
