/*
 * Draws the RES1 graphic but uses the same RES group, footprint and text positions as resistor.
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
    public class resistor1 : schematicWithText
    {
        public resistor1()
            : base("RES1", "RES", FOOTPRINT_RESISTOR, "Resistor Value (Ohms)", "1k", null, 14, 0, 14, 35)
        {
        }
    }
}
