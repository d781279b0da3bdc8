/*
 * Draws a capacitor in the CAP group, which it shares with capvar, electro1 and electro2; one cap
 * followed by one electro1 become CAP1 and CAP2.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a capacitor
    /// </summary>
    [ComVisible(true)]
    public class cap : schematicWithText
    {
        public cap()
            : base("CAP", "CAP", "Capacitor Value (Farads)", "100u", 21, 7, 21, 38.5f)
        {
        }
    }
}
