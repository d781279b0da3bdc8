/*
 * Draws only the SWNC graphic from Schematics.svg through the schematic base, with no id or value
 * text.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a MomentarySwitchNC
    /// </summary>
    [ComVisible(true)]
    public class MomentarySwitchNC : schematic
    {
        public MomentarySwitchNC() : base("SWNC") { }
    }
}
