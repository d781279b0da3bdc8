/*
 * Describes the PIC12F629: its device name, a ROM size of 1024, a 128-byte EEPROM, a register map
 * that marks absent addresses, and no ADC.
 */
using System.IO;
using com.solvaria.interfaces;
using belnonor.componentImpl.PICMICROS.peripherals.PIC16F;


namespace belnonor.componentImpl.PICMICROS
{
	internal class PIC12F629 : PIC12F6XX
	{
		public PIC12F629()
		{
		}

		public PIC12F629(IopenNorroTo p, IopenVBBSVG svg, IVBBApp solutionInfo) : base(p, svg, solutionInfo)
		{
		}

		public override bool supportsADC
		{
			get
			{
				return false;
			}
		}

		public override string DeviceName
		{
			get
			{
				return "12F629";
			}
		}

		public override int EEPROMSize
		{
			get
			{
				return 128;
			}
		}

		protected override int ROMSize
		{
			get
			{
				return 1024* 1;
			}
		}

		/// <summary>
		/// Builds a 256-entry unity map, marks the listed bank 0 and bank 1 address ranges as
		/// unimplemented, then passes 0xA0–0xDF with 0x20 to RegMapFillMapped so that range is tied
		/// to the block at 0x20.
		/// </summary>
		protected override int[] getMemoryMap
		{
			get
			{
                // Fill with unity map as a default
                int[] map = RegMapcreateUnityMap(256);

                RegMapFillUnimplemented(map,               0x06, 0x09); // Not present
                RegMapFillUnimplemented(map,               0x0D, 0x0D); // Not present in this particular device
                RegMapFillUnimplemented(map,               0x11, 0x18);
                RegMapFillUnimplemented(map,               0x1A, 0x1D);

                RegMapFillUnimplemented(map,               0x60, 0x7F);

                RegMapFillUnimplemented(map,               0x86, 0x89);
                RegMapFillUnimplemented(map,               0x8D, 0x8D);
                RegMapFillUnimplemented(map,               0x8F, 0x8F);
                RegMapFillUnimplemented(map,               0x91, 0x94);
                RegMapFillUnimplemented(map,               0x97, 0x98);

                RegMapFillUnimplemented(map,               0xE0, 0xFF);

                RegMapFillMapped       (map, 0xA0,         0xDF,                        0x20); // Fill map data into the pages 

                return map;
			}
        }


        /// <summary>
        /// This empty override means no ADIE or PEIE code is emitted for this device, which matches
        /// supportsADC being false.
        /// </summary>
        public override void ADCEnableInterrupt(TextWriter @out)
        {
        }
    }

}
