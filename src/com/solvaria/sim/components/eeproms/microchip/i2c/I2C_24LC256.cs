using com.solvaria;

namespace com.solvaria.sim.components.eeproms.microchip.i2c
{
	/// <summary>
	/// An I2C EEPROM device driver for a "24LC256" Microchip (32Kbyte) EEPROM
	/// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class I2C_24LC256 : I2C_24LCXX
    {
        /// <summary>
        /// 256 is the part number passed to the family base class.
        /// </summary>
        public I2C_24LC256()
            : base(256)
        { }
    }
}
