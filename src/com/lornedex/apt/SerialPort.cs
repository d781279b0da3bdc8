/*
 * Abstract base for a serial port that exposes input and output streams, buffer sizes and
 * listeners, and passes Sleep calls on to an injected sleep controller. One configuration int
 * packs three fields: the COM port in bits 0-3, the baud rate in bits 4-11 and the implementation
 * kind from bit 12 upward. Each field is read back with its mask.
 */
using com.solvaria.interfaces;

namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class SerialPort : ISleepController
	{
		abstract public System.IO.Stream OutputStream
		{
			get; 
			
		}
		abstract public System.IO.Stream InputStream
		{
			get; 
			
		}
		abstract public int OutputBufferSize
		{
			get; set;
			
		}
		abstract public int InputBufferSize
		{
			get; set;
			
		}
		abstract public int EventType
		{
			get; 
			
		}
		
		public const int COM0 = 0x00000001;
		public const int COM1 = 0x00000002;
		public const int COM2 = 0x00000004;
		public const int COM3 = 0x00000008;
		public const int PORT_MASK = 0x0000000F;
		
		public const int BAUD_2400 = 0x00000010;
		public const int BAUD_4800 = 0x00000020;
		public const int BAUD_9600 = 0x00000040;
		public const int BAUD_19200 = 0x00000080;
		public const int BAUD_28800 = 0x00000100;
		public const int BAUD_33600 = 0x00000200;
		public const int BAUD_57600 = 0x00000400;
		public const int BAUD_115200 = 0x00000800;
		
		/// <summary>
		/// Example: COM1 | BAUD_9600 | IMPLEMENTATION_UART is 0x1042. Masking it gives 0x2 for the
		/// port, 0x40 for the baud rate and 0x1000 with IMPLEMENTATION_MASK.
		/// </summary>
		public const int BAUD_MASK = 0x00000FF0;
		
		public const int IMPLEMENTATION_UART = 0x00001000;
		public const int IMPLEMENTATION_VIRTUAL = 0x00002000;
		public const int IMPLEMENTATION_SPI = 0x00004000;
		public const int IMPLEMENTATION_PLATFORM = 0x00008000;
		public const int IMPLEMENTATION_SOCKET = 0x00010000;
		public const int IMPLEMENTATION_MASK = 0x00007000;

		// allows the native implementation to call the ISleepController implementation
		private ISleepController _sleeper;

		public SerialPort(ISleepController sleeper)
		{
			this._sleeper = sleeper;
		}

		abstract public void  addListener(SerialPortListener listener);
		
		abstract public void  removeListener(SerialPortListener listener);
		
		abstract public void  start();

		abstract public void  stop();

		public void Sleep(int ms)
		{
			// With no sleeper, the call returns at once without waiting.
			if ( _sleeper != null )
				this._sleeper.Sleep(ms);
		}
	}
}
