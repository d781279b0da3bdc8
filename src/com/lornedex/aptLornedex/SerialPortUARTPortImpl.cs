/*
 * UART-backed serial port that forwards start, stop and transmitBuffer to the static
 * SerialPortUARTImpl registry, keyed by its own port id.
 */
using SerialPort = com.lornedex.apt.SerialPort;
using PeripheralFactory = com.lornedex.apt.PeripheralFactory;
using SerialPortListener = com.lornedex.apt.SerialPortListener;
using PeripheralUnavailableException = com.lornedex.apt.PeripheralUnavailableException;
using ByteFIFO = com.lornedex.util.ByteFIFO;
using PortIO = com.lornedex.io.PortIO;
using IOException = System.IO.IOException;
using ISleepController = com.solvaria.interfaces.ISleepController;
namespace com.lornedex.aptLornedex
{
	[System.Runtime.InteropServices.ComVisible(true)]public class SerialPortUARTPortImpl:SerialPortImpl
	{
		private int myTXByte = - 1;
		
		public SerialPortUARTPortImpl(ISleepController sleeper):base(sleeper)
		{
		}
		
		public SerialPortUARTPortImpl(ISleepController sleeper, SerialPortListener listener, int commPort, int baud, int priority):base(sleeper, listener, commPort, baud, priority)
		{
		}
		
		public override void  transmitBuffer(ByteFIFO fifo)
		{
			SerialPortUARTImpl.transmitBuffer(fifo, myCommPortId);
		}
		
		public override void  start()
		{
			SerialPortUARTImpl.start(this, myCommPortId);
		}
		
		public override void  stop()
		{
			SerialPortUARTImpl.stop(myCommPortId);
			// Clears the registry slot first, then drops the cached stream wrappers through the
			// base stop.
			base.stop();
		}
	}
}
