/*
 * Collects time-stamped pin samples into a shared bit-stream buffer and fans them out to up to
 * four software-decoded serial ports. processEvent appends a port-state byte and a timestamp byte
 * for each event. bitStreamDataArrived swaps the fill buffer with a second array under the class
 * lock and passes the filled one to each registered channel's receiveBitStream. createSerialPort
 * must run before start, stop or the event methods, because it allocates the channel array and
 * both buffers.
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
	[System.Runtime.InteropServices.ComVisible(true)]public class SerialPortVirtualImpl:APTImpl
	{
		public static int BitStreamBufferSize
		{
			// Reallocates both buffers and resets the fill count, discarding samples not yet
			// delivered; the size counts bytes, two per event.
			set
			{
				
				lock (typeof(SerialPortVirtualImpl))
				{
					
					myMaxLength = value;
					myLength = 0;
					myBitStream = new byte[value];
					myDoubleBuffer = new byte[value];
				}
			}
			
		}
		private const int MAX_CHANNELS = 4;
		
		private const int DEFAULT_MAX_BITSTREAM_SIZE = 100;
		
		internal static SerialPortVirtualImpl myDefaultAPTImpl;
		
		internal static SerialPortVirtualPortImpl[] myChannel;
		
		internal static byte[] myDoubleBuffer;
		
		internal static int myMaxLength;
		
		internal static int myLength;
		
		internal static byte[] myBitStream;
		
		public SerialPortVirtualImpl()
		{
		}
		public SerialPortVirtualImpl(int priority):base(priority)
		{
		}
		
		public static SerialPortVirtualPortImpl createSerialPort(ISleepController sleeper, SerialPortListener listener, int commPort, int baud, int priority)
		{
			if (myDefaultAPTImpl == null)
			{
				myDefaultAPTImpl = new SerialPortVirtualImpl(PeripheralFactory_Fields.EVENT_PRIORITY_2);
				myChannel = new SerialPortVirtualPortImpl[MAX_CHANNELS];
				// The default of 100 bytes holds 50 events per swap.
				BitStreamBufferSize = DEFAULT_MAX_BITSTREAM_SIZE;
			}
			return new SerialPortVirtualPortImpl(sleeper, listener, commPort, baud, priority);
		}
		
		private static bool registerAPT()
		{
			return true;
		}
		
		private static void  releaseAPT()
		{
		}
		
		public static void  transmitBuffer(ByteFIFO fifo, int channel, int baud)
		{
			myChannel[channel].transmitBuffer(fifo);
		}
		
		private static bool active()
		{
			for (int i = 0; i < MAX_CHANNELS; i++)
			{
				if (myChannel[i] != null)
				{
					return true;
				}
			}
			return false;
		}
		
		public static void  start(SerialPortVirtualPortImpl registerMe, int channel)
		{
			if (!active() && !registerAPT())
			{
				throw new PeripheralUnavailableException();
			}
			myChannel[channel] = registerMe;
			// Channel n drives pin n high and sets pin n + 4 as input; the channel must be 0 to 3
			// to fit myChannel.
			PortIO.setPinHigh(channel, 1);
			PortIO.setPinAsInput(channel + 4, 1);
			PortIO.setProperty(1, 1);
		}
		
		public static void  stop(int channel)
		{
			myChannel[channel] = null;
			// The APT is released only after the last channel stops.
			if (!active())
			{
				releaseAPT();
			}
			PortIO.setPinAsInput(channel, 1);
		}
		
		public static SerialPortVirtualPortImpl getSerialPort(int channel)
		{
			return myChannel[channel];
		}
		
		private static void  printTest(int state, int len)
		{
			PortIO.setPinHigh(0, 1);
			for (int i = 0; i < len; i++)
			{
			}
		}
		/// <summary>
		/// Returns the count filled so far and resets it, so events after the swap fill the other
		/// array while this one is decoded.
		/// </summary>
		private static int swapDoubleBuffer()
		{
			
			lock (typeof(SerialPortVirtualImpl))
			{
				
				int temp = myLength;
				myLength = 0;
				byte[] td = myBitStream;
				myBitStream = myDoubleBuffer;
				myDoubleBuffer = td;
				td = null;
				return temp;
			}
		}
		public static void  bitStreamDataArrived()
		{
			
			lock (typeof(SerialPortVirtualImpl))
			{
				
				// The lock on the same type object is reentrant, so swapDoubleBuffer can lock
				// again; every active channel decodes the same samples, each taking its own bit
				// from the port byte.
				int len = swapDoubleBuffer();
				byte[] doubleBuffer = myDoubleBuffer;
				for (int i = 0; i < 4; i++)
				{
					SerialPortVirtualPortImpl reg = myChannel[i];
					if (reg != null)
					{
						if (len != 0)
						{
							reg.receiveBitStream(doubleBuffer, len);
						}
					}
				}
				doubleBuffer = null;
			}
		}
		public static void  resetAll()
		{
			for (int i = 0; i < 4; i++)
			{
				SerialPortVirtualPortImpl reg = myChannel[i];
				if (reg != null)
				{
					reg.resetStateMachine();
				}
			}
		}
		public static void  processEvent(int portStamp, int timeStamp)
		{
			
			lock (typeof(SerialPortVirtualImpl))
			{
				
				if (myBitStream != null)
				{
					int length = myLength;
					// Once the buffer is full, further events are dropped until the next swap; for
					// example, with 100 bytes the 51st event is lost.
					if (length < myMaxLength)
					{
						myBitStream[length++] = (byte) portStamp;
						myBitStream[length++] = (byte) timeStamp;
						myLength = length;
					}
				}
			}
		}
	}
}
