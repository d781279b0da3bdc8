/*
 * Declares an empty public HexLoader class in the PICMICROS namespace, with no fields or methods.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using System.Windows.Forms;
using com.solvaria.interfaces;

using com.solvaria.openBELNONOR;

using belnonor.componentImpl.PICMICROS.interruptControl;

namespace belnonor.componentImpl.PICMICROS
{
    public class HexLoader
    {

    }

}
