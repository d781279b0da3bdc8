/*
 * Defines the VZ-BS2 board by passing its name to the VZ_X base constructor.
 */
using System.Runtime.InteropServices;

using com.solvaria.interfaces;

namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class VZ_BS2 : VZ_X
    {
        public VZ_BS2()
            : base("VZ-BS2")
        {
        }
    }
}
