using com.lornedex.io;

namespace com.lornedex.io
{
	/// <summary> An encapsulated way of doing PIC16 PORT IO functionality in Java.
	/// 
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class PortIO
	{
		
		// port ids.
		public const int PORTA = 0;
		/// <summary>
		/// Port ids have no I, so PORTJ is 8 here. Values from IPortIO.PORTJ (9) or
		/// FrequencyGenerator PortJ are not interchangeable with this one.
		/// </summary>
		public const int PORTB = 1;
		public const int PORTC = 2;
		public const int PORTD = 3;
		public const int PORTE = 4;
		public const int PORTF = 5;
		public const int PORTG = 6;
		public const int PORTH = 7;
		public const int PORTJ = 8;
		
		/// <summary> The driver/interface reference to the dll implementation.
		/// 
		/// </summary>
		/// <value>  The portIO interface reference
 		/// </value>
		public static IPortIO port;
		
		/// <summary> Some properties that can be applied to the ports.
		/// 
		/// </summary>
		public const int PROPERTY_PORT_PULLUP_ON = 1;
		public const int PROPERTY_PORT_PULLUP_OFF = 2;
		
		
		/// <summary> Sets properties to apply to the port as a whole in hardware.
		/// 
		/// </summary>
		/// <param name="portId">: the id of the port
		/// 
		/// </param>
		/// <param name="property">: the property to be applied
		/// 
		/// </param>
		public static void  setProperty(int portId, int property)
		{
			// With no driver attached the property is dropped silently.
			if (port == null)
			{
				return ;
			}
			
			port.setProperty(portId, property);
			
			return ;
		}
		/// <summary> Sets the IO direction of the pins of the port.Utilises the DirectionIO
		/// constants.
		/// 
		/// </summary>
		/// <param name="ioDirectionFlags">: the direction of all the pins of the port
		/// 
		/// </param>
		/// <param name="portId">: the idof the port in question.
		/// 
		/// </param>
		public static void  setTris(int ioDirectionFlags, int portId)
		{
			// With no driver the direction change is dropped silently. A later getTris still
			// throws.
			if (port == null)
			{
				return ;
			}
			
			port.setTris(ioDirectionFlags, portId);
			
			return ;
		}
		
		/// <summary> Returns an 8-bit binary representation of the IO direction of the pins
		/// of the port.
		/// 
		/// </summary>
		/// <param name="portId">: the ID of the port
		/// 
		/// </param>
		/// <returns> the decimal reprsentation of the IO bit settings
		/// 
		/// </returns>
		public static int getTris(int portId)
		{
			// There is no null guard, unlike the setters, so this needs port to be assigned.
			return port.getTris(portId);
		}
		
		
		/// <summary> Sets all of the pins of the port to the decimal value of the flags
		/// 
		/// </summary>
		/// <param name="portData">: the data to place on the port
		/// 
		/// </param>
		/// <param name="portId">: the id of the port in question
		/// 
		/// </param>
		public static void  setPort(int portData, int portId)
		{
			// With no driver the write is dropped silently.
			if (port == null)
			{
				return ;
			}
			
			port.setPort(portData, portId);
			
			return ;
		}
		
		
		/// <summary> Gets all of the output bits of the port.
		/// 
		/// </summary>
		/// <param name="portId">: the id of the port
		/// 
		/// </param>
		/// <returns> the port data.
		/// 
		/// </returns>
		public static int getPort(int portId)
		{
			// There is no null guard; this needs port to be assigned.
			return port.getPort(portId);
		}
		
		/// <summary> Toggles the I/O direction of all the bits on this port.
		/// 
		/// </summary>
		/// <param name="portId">: the id of the port.
		/// 
		/// </param>
		public static void  toggleTris(int portId)
		{
			// From here on no member checks port for null.
			port.toggleTris(portId);
			
			return ;
		}
		
		
		/// <summary> Toggles all the bits on the port.
		/// 
		/// </summary>
		/// <param name="portId">: the id of the port.
		/// 
		/// </param>
		public static void  togglePort(int portId)
		{
			port.togglePort(portId);
			
			return ;
		}
		
		
		/// <summary> Sets the upper half byte of the port with a BCD value.
		/// 
		/// </summary>
		/// <param name="BCD">: the bcd value to set (0-9)
		/// 
		/// </param>
		/// <param name="portId">: the port id to set.
		/// 
		/// </param>
		public static void  setPortUpperBCD(int BCD, int portId)
		{
			port.setPortUpperBCD(BCD, portId);
			
			return ;
		}
		
		/// <summary> Sets the lower half byte of the port with a BCD value.
		/// 
		/// </summary>
		/// <param name="BCD">: the bcd value to set (0-9)
		/// 
		/// </param>
		/// <param name="portId">: the port id to set.
		/// 
		/// </param>
		public static void  setPortLowerBCD(int BCD, int portId)
		{
			port.setPortLowerBCD(BCD, portId);
			
			return ;
		}
		
		/// <summary> Gets the upper 4 bits of the port (as a BCD value).
		/// 
		/// </summary>
		/// <param name="portId">: the port id to get
		/// 
		/// </param>
		/// <returns> the 4 bit BCD representation of the high nibble of the port.
		/// 
		/// </returns>
		public static int getPortUpperBCD(int portId)
		{
			return port.getPortUpperBCD(portId);
		}
		
		/// <summary> Gets the lower 4 bits of the port (as a BCD value).
		/// 
		/// </summary>
		/// <param name="portId">: the port id to get
		/// 
		/// </param>
		/// <returns> the 4 bit BCD representation of the lower nibble of the port.
		/// 
		/// </returns>
		public static int getPortLowerBCD(int portId)
		{
			return port.getPortLowerBCD(portId);
		}
		
		
		/// <summary> Drives a pin high or low, which ever is the corresponding bool value
		/// inputed.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		/// <param name="">:value set to high, false is set to low
		/// 
		/// </param>
		public static void  setPin(bool value_Renamed, int pinId, int portId)
		{
			port.setPin(value_Renamed, pinId, portId);
			
			return ;
		}
		
		/// <summary> Reads the value of the specified pin.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to read
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		/// <returns> a bool representing the value of the pin.
		/// 
		/// </returns>
		public static bool getPin(int pinId, int portId)
		{
			return port.getPin(pinId, portId);
		}
		
		/// <summary> Sets a digital output pin.
		/// 
		/// </summary>
		/// <param name="">:value set to high, false is set to low
		/// 
		/// </param>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  setOutputPin(bool value_Renamed, int pinId, int portId)
		{
			port.setOutputPin(value_Renamed, pinId, portId);
			
			return ;
		}
		
		/// <summary> Reads the value of the specified pin for the previous cycle.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to read
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		/// <returns> a bool representing the value of the pin.
		/// 
		/// </returns>
		public static bool getInputPin(int pinId, int portId)
		{
			return port.getInputPin(pinId, portId);
		}
		
		/// <summary> Drives a pin high.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  setPinHigh(int pinId, int portId)
		{
			port.setPinHigh(pinId, portId);
			
			return ;
		}
		
		/// <summary> Drives an output pin high.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  setOutputPinHigh(int pinId, int portId)
		{
			port.setOutputPinHigh(pinId, portId);
			
			return ;
		}
		
		/// <summary> Drives a pin low.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  setPinLow(int pinId, int portId)
		{
			port.setPinLow(pinId, portId);
			
			return ;
		}
		
		/// <summary> Drives a pin low.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  setOutputPinLow(int pinId, int portId)
		{
			port.setOutputPinLow(pinId, portId);
			
			return ;
		}
		
		/// <summary> Makes the pin an input pin.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// 
		/// </param>
		public static void  setPinAsInput(int pinId, int portId)
		{
			port.setPinAsInput(pinId, portId);
			
			return ;
		}
		
		/// <summary> Makes the pin an output pin.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  setPinAsOutput(int pinId, int portId)
		{
			port.setPinAsOutput(pinId, portId);
			
			return ;
		}
		
		
		/// <summary> Returns a true or false state for the pin being high.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static bool isPinHigh(int pinId, int portId)
		{
			return port.isPinHigh(pinId, portId);
		}
		
		/// <summary> Returns a true or false state for the pin being low.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static bool isPinLow(int pinId, int portId)
		{
			return port.isPinLow(pinId, portId);
		}
		
		/// <summary> Returns a true or false state for whether the input to the pin is high.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static bool isInputPinHigh(int pinId, int portId)
		{
			return port.isInputPinHigh(pinId, portId);
		}
		
		/// <summary> Returns a true or false state for whether the input to the pin is low.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static bool isInputPinLow(int pinId, int portId)
		{
			return port.isInputPinLow(pinId, portId);
		}
		
		/// <summary> Toggles a pin (no matter what state it is in).
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  togglePin(int pinId, int portId)
		{
			port.togglePin(pinId, portId);
			
			return ;
		}
		
		/// <summary> Toggles the output of a digital output pin.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  toggleOutputPin(int pinId, int portId)
		{
			port.toggleOutputPin(pinId, portId);
			
			return ;
		}
		
		/// <summary> Toggles the pin's direction.
		/// 
		/// </summary>
		/// <param name="">:pinId the id of the pin to drive
		/// 
		/// </param>
		/// <param name="">:portId the id of the port you wish to affect
		/// 
		/// </param>
		public static void  togglePinTris(int pinId, int portId)
		{
			port.togglePinTris(pinId, portId);
			
			return ;
		}
	}
}
