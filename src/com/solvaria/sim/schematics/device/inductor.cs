using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a inductor
    /// </summary>
    [ComVisible(true)]
    public class inductor : schematicWithText
    {
        public inductor()
            : base("INDUCTOR", "I", "Part", "", 14, -35, 14, -21)
        {
        }
    }
}
