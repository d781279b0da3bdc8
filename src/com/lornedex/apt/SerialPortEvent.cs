/*
 * Event raised for a serial port. Its type is read from the port each time it is asked for, not
 * stored in the event.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class SerialPortEvent:EventObject
	{
		virtual public int EventType
		{
			get
			{
				// If the source is not a SerialPort, this cast throws InvalidCastException.
				SerialPort port = (SerialPort) mySource;
				return port.EventType;
			}
			
		}
		
		public const byte CONNECTION_ESTABLISHED = 1;
		public const byte DATA_AVAILABLE = 2;
		public const byte CLOSE_INITIATED = 4;
		
		public SerialPortEvent()
		{
		}
		
		public SerialPortEvent(SerialPort source):base(source)
		{
		}
		
		public override System.Object getSource()
		{
			return mySource;
		}
	}
}
