/*
 * Draws the JFET-N graphic with ids from the JFET group, which it shares with jfetp so both draw
 * on one counter.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a jfetn
    /// </summary>
    [ComVisible(true)]
    public class jfetn : schematicWithText
    {
        public jfetn()
            : base("JFET-N", "JFET", "Device", "XXX", 56, 14, 56, 42)
        {
        }
    }
}
