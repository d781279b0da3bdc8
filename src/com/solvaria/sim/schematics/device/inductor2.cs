using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a inductor 2
    /// </summary>
    [ComVisible(true)]
    public class inductor2 : schematicWithText
    {
        public inductor2()
            : base("INDUCTOR2", "I", "Part", "", 14, -35, 14, -21)
        {
        }
    }
}
