using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.microchip
{
    /// <summary>
    /// create a type of library for different devices
    ///  there is only one in this library - the same one
    ///  It will list all of the parts it can display
    /// </summary>
    [ComVisible(true)]
    public class micros : library
    {
        public micros() : base("microchip.svg") {
        }
    }
}
