/*
 * Abstract contract for an SPI master that writes and reads bytes, ints, arrays or strings.
 * Options share one flag int: clock division uses the values 0 to 2, each SSP mode has its own bit
 * from 4 to 32, and end-of-output sampling is 64.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class SPIMaster
	{
		abstract public int SSPMode
		{
			set; 
			
		}
		/// <summary>
		/// DEFAULT is zero, which is also the value for the divide-by-4 clock and for mid-output
		/// sampling.
		/// </summary>
		public const int DEFAULT = 0x00000000;
		public const int CLOCK_DIVIDE_BY_4 = 0x00000000;
		public const int CLOCK_DIVIDE_BY_16 = 0x00000001;
		public const int CLOCK_DIVIDE_BY_64 = 0x00000002;
		public const int SSPMODE_00 = 0x00000004;
		public const int SSPMODE_01 = 0x00000008;
		public const int SSPMODE_10 = 0x00000010;
		public const int SSPMODE_11 = 0x00000020;
		public const int SAMPLE_INPUT_AT_MIDDLE_OF_DATA_OUTPUT_TIME = 0x00000000;
		public const int SAMPLE_INPUT_AT_END_OF_DATA_OUTPUT_TIME = 0x00000040;
		
		protected SPIMaster()
		{
		}
		
		abstract public void  start();

		abstract public void  stop();
		
		abstract public int writeRead(byte value);
		
		abstract public int writeRead(int value);
		
		abstract public byte[] writeRead(byte[] value);
		
		abstract public void  writeString(System.String value);
		
		abstract public byte read();
		
		abstract public void  write(byte b);
	}
}
