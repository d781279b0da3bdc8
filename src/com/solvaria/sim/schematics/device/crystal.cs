/*
 * Draws a crystal with ids from the CRYSTAL group and a value chosen from a fixed list of
 * frequencies.
 */
using com.solvaria.interfaces;
using com.solvaria.sim.components;
using System.Runtime.InteropServices;

namespace com.solvaria.sim.schematics.device
{
    /// <summary>
    /// display a crystal
    /// </summary>
    [ComVisible(true)]
    public class crystal : schematicWithText
    {
        /// <summary>
        /// The options fill the Value property's choices in the order listed; 1.0Mhz seeds the
        /// group's last value only when the group is new.
        /// </summary>
        public crystal()
            : base("CRYSTAL", "CRYSTAL", "Device Frequency", "1.0Mhz", new string[] { "1.000MHZ", "2.000MHZ", "3.000MHZ", "4.000MHZ",
                "5.000MHZ","6.000MHZ","8.000MHZ","10.000MHZ","12.000MHZ","16.000MHZ","20.000MHZ","24.000MHZ","30.000MHZ","33.000MHZ","40.000MHZ",
                "1.8432MHZ","2.4576MHZ","3.2768MHZ","3.5795MHZ","3.6864MHZ","3.5795MHZ","3.6864MHZ"}, 14, -14, 14, 42)
            
        {
        }
    }
}
