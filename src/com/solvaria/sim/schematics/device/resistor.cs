/*
 * Draws a resistor with footprint RESISTOR; its ids, such as RES1, come from the RES group it
 * shares with resistor1.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a resistor
    /// </summary>
    [ComVisible(true)]
    public class resistor : schematicWithText
    {
        public resistor()
            : base("RES", "RES", FOOTPRINT_RESISTOR, "Resistor Value (Ohms)", "1k", null,  14, 0, 14, 35)
        {
        }
    }
}
