/*
 * Draws the MOSFET-N graphic with ids from the MOSFET group, which it shares with mosfetp so both
 * draw on one counter.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a mosfetn
    /// </summary>
    [ComVisible(true)]
    public class mosfetn : schematicWithText
    {
        public mosfetn() : base("MOSFET-N", "MOSFET", "Device", "XXX", 56, 14, 56, 42) { }
    }
}
