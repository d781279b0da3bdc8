/*
 * Connects a serial-port peripheral to a UART owned by the parent uVM. Outgoing bytes are written
 * to the UART one by one, and bytes the UART delivers arrive in dataArrived and go to receiveByte.
 * start must run before data reaches a UART: it registers either the given UART object or the one
 * for the port id, then sets the baud rate and listener. Until start runs, and after a successful
 * stop, transmitBuffer does not transmit.
 */
using System;
using ISleepController = com.solvaria.interfaces.ISleepController;
using IDataListener = com.solvaria.interfaces.IDataListener;
using ByteFIFO = com.lornedex.util.ByteFIFO;
using SerialPortImpl = com.lornedex.aptLornedex.SerialPortImpl;
using SerialPortListener = com.lornedex.apt.SerialPortListener;
using PeripheralUnavailableException = com.lornedex.apt.PeripheralUnavailableException;
namespace com.solvaria.sim.components.uVM.aptImpls
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class HardwareUARTImpl:SerialPortImpl, IDataListener
	{
		
		private UART myUartImpl;
		private UART myUart;
		private uVM parent;
		
		public HardwareUARTImpl(ISleepController sleeper, uVM parent, System.Object uart, int baud):base(sleeper)
		{
			this.parent = parent;
			// The object is cast to UART here, so any other type throws at construction.
			this.myUartImpl = (UART) uart;
			this.myBaud = baud;
		}
		
		public HardwareUARTImpl(ISleepController sleeper, uVM parent, SerialPortListener listener, int channel, int baud, int priority):base(sleeper, listener, channel, baud, priority)
		{
			this.parent = parent;
		}
		
		public override void  transmitBuffer(ByteFIFO fifo)
		{
			if (myUart != null)
			{
				while (fifo.size() != 0)
					myUart.WriteByte(fifo.readFifo());
			}
			else
			{
				// With no UART started, the queued bytes go to readAll and are not sent anywhere.
				fifo.readAll();
			}
		}
		
		public void  dataSent(int bufferSize)
		{
		}
		
		public byte dataArrived(byte arrived, System.Object source)
		{
			receiveByte(arrived);
			return 0;
		}
		
		public override void  start()
		{
			if (myUartImpl != null)
				myUart = parent.registerUART(myUartImpl);
			else
				myUart = parent.registerUART((int) myCommPortId);
			
			// A null result from registerUART means no UART was available, and the caller gets a
			// PeripheralUnavailableException.
			if (myUart == null)
				throw new PeripheralUnavailableException();
			myUart.Baud = myBaud;
			myUart.setListener(this);
			myUart.start(parent);
		}
		
		public override void  stop()
		{
			if (myUart != null)
			{
				// The UART is released by port id, and only when releaseUART returns true is it
				// stopped and cleared.
				if (parent.releaseUART((int) myCommPortId))
				{
					myUart.stop(parent);
					myUart = null;
				}
			}
		}
	}
}
