/*
 * Draws only the SWNO graphic from Schematics.svg through the schematic base, with no id or value
 * text.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;


namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a MomentarySwitchNO
    /// </summary>
    [ComVisible(true)]
    public class MomentarySwitchNO : schematic
    {
        public MomentarySwitchNO() : base("SWNO") { }
    }
}
