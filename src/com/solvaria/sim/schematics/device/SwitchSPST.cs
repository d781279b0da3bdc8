/*
 * Draws the SPST symbol with footprint SWITCH SPST; ids come from the SPST group as SPST1, SPST2
 * and so on.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a SwitchSPST
    /// </summary>
    [ComVisible(true)]
    public class SwitchSPST : schematicWithText
    {
        public SwitchSPST()
            : base("SPST", "SPST", FOOTPRINT_SWITCH_SPST, "Part No", "?", null, 14, 0, 14, 35)
        {
        }
    }
}
