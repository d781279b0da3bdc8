/*
 * Draws the JFET-P graphic with ids from the JFET group, which it shares with jfetn so both draw
 * on one counter.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a jfetp
    /// </summary>
    [ComVisible(true)]
    public class jfetp : schematicWithText
    {
        public jfetp()
            : base("JFET-P", "JFET", "Device", "XXX", 56, 14, 56, 42)
        {
        }
    }
}
