/*
 * Defines the VZ-PI board by passing its name to the VZ_X base constructor.
 */
using System.Runtime.InteropServices;

using com.solvaria.interfaces;

namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class VZ_PI : VZ_X
    {
        public VZ_PI()
            : base("VZ-PI")
        {
        }
    }
}
