/*
 * Declares an empty public class with no fields or methods.
 */
using System.Windows.Forms;
using com.solvaria.interfaces;

namespace belnonor.componentImpl.PICMICROS
{
    public class VoltageProxy
    {
    }
}
