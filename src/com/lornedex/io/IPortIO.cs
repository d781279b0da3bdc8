/*
 * Abstract contract for port-level and pin-level I/O, addressed by a port index from the PORTx
 * fields plus, for pin calls, a pin index. PortIO forwards each of its static calls to an instance
 * held in its port field, and LCDPrinter drives its display lines through setPinAsOutput, setPin
 * and setOutputPin.
 */
namespace com.lornedex.io
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public abstract class IPortIO
	{
		public static readonly int PORTA = 0;
		
		
		public static readonly int PORTB = 1;
		
		
		public static readonly int PORTC = 2;
		
		
		public static readonly int PORTD = 3;
		
		
		public static readonly int PORTE = 4;
		
		
		public static readonly int PORTF = 5;
		
		
		public static readonly int PORTG = 6;
		
		
		public static readonly int PORTH = 7;
		
		
		/// <summary>
		/// PORTI is 8 and PORTJ is 9 here, while PortIO has no PORTI and gives PORTJ the value 8,
		/// so the two classes map that letter to different indices.
		/// </summary>
		public static readonly int PORTI = 8;
		
		
		public static readonly int PORTJ = 9;
		public abstract bool directMode{set;}
		
		public abstract void  setProperty(int port, int property);
		
		
		
		public abstract void  setTris(int ioDirectionFlags, int portId);

		
		
		public abstract int getTris(int portId);

		
		
		public abstract void  setPort(int portData, int portId);

		
		
		public abstract int getPort(int portId);

		
		
		public abstract void  toggleTris(int portId);

		
		
		public abstract void  togglePort(int portId);
		
		
		public abstract void  setPortUpperBCD(int BCD, int portId);
		
		
		public abstract void  setPortLowerBCD(int BCD, int portId);
		
		
		public abstract int getPortUpperBCD(int portId);
		
		
		public abstract int getPortLowerBCD(int portId);
		
		
		/// <summary>
		/// Pin calls take pinId before portId. LCDPrinter always passes 0 as portId, so its mapped
		/// pin numbers all address port index 0.
		/// </summary>
		public abstract void  setPin(bool value_Renamed, int pinId, int portId);
		
		
		public abstract bool getPin(int pinId, int portId);
		
		
		/// <summary>
		/// LCDPrinter's digitalWrite goes through setOutputPin, while its writeLCD goes through
		/// setPin.
		/// </summary>
		public abstract void  setOutputPin(bool value_Renamed, int pinId, int portId);
		
		
		public abstract bool getInputPin(int pinId, int portId);
		
		
		public abstract void  setPinHigh(int pinId, int portId);
		
		
		public abstract void  setOutputPinHigh(int pinId, int portId);
		
		
		public abstract void  setPinLow(int pinId, int portId);
		
		
		public abstract void  setOutputPinLow(int pinId, int portId);
		
		
		public abstract void  setPinAsInput(int pinId, int portId);
		
		
		public abstract void  setPinAsOutput(int pinId, int portId);
		
		
		public abstract void  setPinAsAnalogOutput(int pinId, int portId);
		
		
		public abstract bool isPinHigh(int pinId, int portId);
		
		
		public abstract bool isPinLow(int pinId, int portId);
		
		
		public abstract bool isInputPinHigh(int pinId, int portId);
		
		
		public abstract bool isInputPinLow(int pinId, int portId);
		
		
		public abstract void  togglePin(int pinId, int portId);
		
		
		public abstract void  toggleOutputPin(int pinId, int portId);
		
		
		public abstract void  togglePinTris(int pinId, int portId);
	}
}
