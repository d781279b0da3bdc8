using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a inductor 1
    /// </summary>
    [ComVisible(true)]
    public class inductor1 : schematicWithText
    {
        public inductor1()
            : base("INDUCTOR1", "I", "Part", "", 14, -35, 14, -21)
        {
        }
    }
}
