/*
 * Keeps a static registry of two UART port slots and routes each received byte to the port in its
 * slot. On its first call, createSerialPort builds the shared APTImpl at background priority, then
 * returns a new port object. That port receives data only after start places it in a slot.
 * processEvent delivers each arrived byte to that slot's receiveByte under the class lock.
 */
using SerialPort = com.lornedex.apt.SerialPort;
using PeripheralFactory = com.lornedex.apt.PeripheralFactory;
using PeripheralFactory_Fields = com.lornedex.apt.PeripheralFactory_Fields;
using SerialPortListener = com.lornedex.apt.SerialPortListener;
using PeripheralUnavailableException = com.lornedex.apt.PeripheralUnavailableException;
using ByteFIFO = com.lornedex.util.ByteFIFO;
using PortIO = com.lornedex.io.PortIO;
using IOException = System.IO.IOException;
using ISleepController = com.solvaria.interfaces.ISleepController;
namespace com.lornedex.aptLornedex
{
	[System.Runtime.InteropServices.ComVisible(true)]public class SerialPortUARTImpl:APTImpl
	{
		
		private const int MAX_CHANNELS = 2;
		
		internal static SerialPortUARTImpl myDefaultAPTImpl;
		
		internal static SerialPortUARTPortImpl myUART0;
		
		internal static SerialPortUARTPortImpl myUART1;
		
		public SerialPortUARTImpl()
		{
		}
		public SerialPortUARTImpl(int priority):base(priority)
		{
		}
		
		public static SerialPortUARTPortImpl createSerialPort(ISleepController sleeper, SerialPortListener listener, int commPort, int baud, int priority)
		{
			if (myDefaultAPTImpl == null)
			{
				myDefaultAPTImpl = new SerialPortUARTImpl(PeripheralFactory_Fields.EVENT_PRIORITY_BACKGROUND);
			}
			return new SerialPortUARTPortImpl(sleeper, listener, commPort, baud, priority);
		}
		
		public static SerialPortImpl getSerialPort(int channel)
		{
			// Any channel other than 0 maps to myUART1.
			if (channel == 0)
			{
				return myUART0;
			}
			else
			{
				return myUART1;
			}
		}
		
		public static void  transmitBuffer(ByteFIFO fifo, int channel)
		{
		}
		
		public static void  processEvent(int channel, int byteArrived)
		{
			
			lock (typeof(SerialPortUARTImpl))
			{
				
				// The channel's slot must hold a started port, since receiveByte is called on it
				// directly.
				if (channel == 0)
				{
					myUART0.receiveByte((byte) byteArrived);
				}
				else
				{
					myUART1.receiveByte((byte) byteArrived);
				}
			}
		}
		
		public static void  start(SerialPortUARTPortImpl registerMe, int port)
		{
			
			// Port 0 selects slot 0 and every other value selects slot 1, the same mapping
			// processEvent and stop use.
			if (port == 0)
			{
				if (myUART0 != null)
				{
					// A slot holds one port at a time; starting another port on a taken slot
					// throws until stop clears it.
					throw new PeripheralUnavailableException();
				}
				myUART0 = registerMe;
			}
			else
			{
				if (myUART1 != null)
				{
					throw new PeripheralUnavailableException();
				}
				myUART1 = registerMe;
			}
		}
		
		public static void  stop(int channel)
		{
			if (channel == 0)
			{
				myUART0 = null;
			}
			else
			{
				myUART1 = null;
			}
		}
	}
}
