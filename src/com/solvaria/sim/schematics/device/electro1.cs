/*
 * Draws the ELECTRO1 graphic in the shared CAP group; its value text sits lower than cap's, at
 * (21,52.5) instead of (21,38.5).
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a electro1
    /// </summary>
    [ComVisible(true)]
    public class electro1 : schematicWithText
    {
        public electro1()
            : base("ELECTRO1", "CAP", "Capacitor Value (Farads)", "100u", 21, 7, 21, 52.5f)
        {
        }
    }
}
