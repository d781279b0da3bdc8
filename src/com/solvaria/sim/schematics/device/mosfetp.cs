/*
 * Draws the MOSFET-P graphic with ids from the MOSFET group, which it shares with mosfetn so both
 * draw on one counter.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a mosfetp
    /// </summary>
    [ComVisible(true)]
    public class mosfetp : schematicWithText
    {
        public mosfetp() : base("MOSFET-P", "MOSFET", "Device", "XXX", 56, 14, 56, 42) { }
    }
}
