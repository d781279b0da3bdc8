/*
 * Draws the LED symbol with footprint LED and numbers the parts LED1, LED2 and so on.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a LED
    /// </summary>
    [ComVisible(true)]
    public class LED : schematicWithText
    {
        /// <summary>
        /// The id text sits at (14,-14) and the value text at (14,42).
        /// </summary>
        public LED() : base("LED", "LED", FOOTPRINT_LED, "Part No", "?", null, 14, -14, 14, 42)
        {
        }
    }
}
