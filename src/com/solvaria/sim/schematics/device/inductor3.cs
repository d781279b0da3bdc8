using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a inductor 3
    /// </summary>
    [ComVisible(true)]
    public class inductor3 : schematicWithText
    {
        public inductor3()
            : base("INDUCTOR3", "I", "Part", "", 14, -35, 14, -21)
        {
        }
    }
}
