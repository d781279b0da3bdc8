/*
 * Registers a servo shield that adds nothing to the behaviour of OpenBELNONORComponent.
 */
using System.Windows.Forms;
using System.Media;

using com.solvaria.sim;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.shields
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class VZ_SERVO : OpenBELNONORComponent
    {
        public VZ_SERVO()
            : base()
        {
        }
    }
}
