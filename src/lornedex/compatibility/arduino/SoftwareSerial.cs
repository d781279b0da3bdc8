/*
 * Serial variant bound to an Arduino and a pair of receive and transmit pins. The constructor
 * registers it with the Arduino, and registerPeripheralFactory later points the inherited voltage
 * and parent fields at those pins on the first port of the given port I/O.
 */
using System.Runtime.InteropServices;
using com.lornedex.apt;
using com.lornedex.io;


namespace lornedex.compatibility.arduino
{
	[ComVisible(true)]
	public class SoftwareSerial : Serial
	{
		private Arduino parentArduino;
		private IPortIO io;
		private int rxPin;
		private int txPin;

		public SoftwareSerial()
		{

		}
		public SoftwareSerial(Arduino arduino, int pinRX, int pinTX)
		{
			parentArduino = arduino;
			
			rxPin = pinRX;
			txPin = pinTX;
			arduino.attachEarlyBound(this);
		}
		
		public virtual void  registerPeripheralFactory(IPortIO port, PeripheralFactory factory, Time time)
		{
			this.factory = factory;
			theTime = time;
			io = port;
			
			// Casts the port to PortIOImplementation, so any other IPortIO throws
			// InvalidCastException; it also needs parentArduino, which only the three-argument
			// constructor sets.
			com.solvaria.sim.components.uVM.LocalPortImplementation portI = ((com.solvaria.sim.components.uVM.PortIOImplementation) io).Ports[0];
			vTX = portI.getPinVoltage(parentArduino.mapAnalogPins(txPin));
			vRX = portI.getPinVoltage(parentArduino.mapAnalogPins(rxPin));
			parent = portI.getParent();
		}
	}
}
