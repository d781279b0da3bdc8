/*
 * Defines the VZ-PIC24 board by passing its name to the VZ_X base constructor.
 */
using System.Runtime.InteropServices;

using com.solvaria.interfaces;

namespace com.solvaria.sim.components.Breadboard
{
    [ComVisible(true)]
    public class VZ_PIC24 : VZ_X
    {
        public VZ_PIC24()
            : base("VZ-PIC24")
        {
        }
    }
}
