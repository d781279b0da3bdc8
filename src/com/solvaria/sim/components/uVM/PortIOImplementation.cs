/*
 * Routes port and pin operations to an array of per-port objects, using portId as the array index
 * and passing the other arguments through unchanged. Almost every method indexes the array
 * directly, so a portId outside the array throws IndexOutOfRangeException and a null entry throws
 * NullReferenceException. Only the directMode setter checks for null entries. Arguments put the
 * value or pin first and the port index last.
 */
using com.lornedex.io;
using com.solvaria.interfaces;

namespace com.solvaria.sim.components.uVM
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class PortIOImplementation : IPortIO
    {
        private LocalPortImplementation[] myPorts;

        public virtual LocalPortImplementation[] Ports
        {
            get
            {
                return myPorts;
            }
        }

        /// <summary>
        /// Broadcasts the same mode to every non-null port; null slots are skipped, so the array
        /// may be sparse here though not for the other calls.
        /// </summary>
        public override bool directMode
        {
            set
            {
                LocalPortImplementation[] myports = myPorts;
                for (int i = 0; i < myports.Length; i++)
                {
                    LocalPortImplementation port = myports[i];
                    if (port != null)
                        port.directMode = value;
                }
            }
        }

        /// <summary>
        /// Keeps the caller's array reference, so later changes to its elements are seen by every
        /// call.
        /// </summary>
        public PortIOImplementation(LocalPortImplementation[] ports)
		{
			myPorts = ports;
		}

		/// <summary>
		/// Both arguments are ignored, so no property reaches the ports.
		/// </summary>
		public override void setProperty(int property, int value)
		{
		}

		public override void setTris(int ioDirectionFlags, int portId)
		{

			this.myPorts[portId].Tris = ioDirectionFlags;
		}

		public override int getTris(int portId)
		{
			return this.myPorts[portId].Tris;
		}

		public override void setPort(int portData, int portId)
		{

			this.myPorts[portId].setPort(portData);
		}

		public override int getPort(int portId)
		{
			return this.myPorts[portId].getPort();
		}

		public override void toggleTris(int portId)
		{
			this.myPorts[portId].toggleTris();
		}

		public override void togglePort(int portId)
		{
			this.myPorts[portId].togglePort();
		}

		public override void setPortUpperBCD(int BCD, int portId)
		{

			this.myPorts[portId].PortUpperBCD = BCD;
		}

		public override void setPortLowerBCD(int BCD, int portId)
		{

			this.myPorts[portId].PortLowerBCD = BCD;
		}

		public override int getPortUpperBCD(int portId)
		{
			return this.myPorts[portId].PortUpperBCD;
		}

		public override int getPortLowerBCD(int portId)
		{
			return this.myPorts[portId].PortLowerBCD;
		}

		public override void setPin(bool value, int pinId, int portId)
		{

			this.myPorts[portId].setPin(value, pinId);
		}

		public override bool getPin(int pinId, int portId)
		{
			return this.myPorts[portId].getPin(pinId);
		}

		public override void setOutputPin(bool value, int pinId, int portId)
		{
			this.myPorts[portId].setOutputPin(value, pinId);
		}

		public override bool getInputPin(int pinId, int portId)
		{
			return this.myPorts[portId].getInputPin(pinId);
		}

		public override void setPinHigh(int pinId, int portId)
		{
			this.myPorts[portId].setPinHigh(pinId);
		}

		/// <summary>
		/// Here and in the pin-direction calls below, the pin number is handed over as a property
		/// value instead of a method argument.
		/// </summary>
		public override void setOutputPinHigh(int pinId, int portId)
		{
			this.myPorts[portId].OutputPinHigh = pinId;
		}

		public override void setPinLow(int pinId, int portId)
		{
			this.myPorts[portId].setPinLow(pinId);
		}

		public override void setOutputPinLow(int pinId, int portId)
		{
			this.myPorts[portId].OutputPinLow = pinId;
		}

		public override void setPinAsInput(int pinId, int portId)
		{
			this.myPorts[portId].PinAsInput = pinId;
		}

		public override void setPinAsOutput(int pinId, int portId)
		{
			this.myPorts[portId].PinAsOutput = pinId;
		}

		/// <summary>
		/// Marks the pin's voltage object as PWM when the port returns one for that pin; a null
		/// result skips the flag, but the pin is still made an output.
		/// </summary>
		public override void setPinAsAnalogOutput(int pinId, int portId)
		{
			IOpenBELNONORVoltage pin = this.myPorts[portId].getPinVoltage(pinId);

			if (pin != null)
				pin.IsPWM = true;

			setPinAsOutput(pinId, portId);
		}

		public override bool isPinHigh(int pinId, int portId)
		{
			return this.myPorts[portId].isPinHigh(pinId);
		}

		public override bool isPinLow(int pinId, int portId)
		{
			return this.myPorts[portId].isPinLow(pinId);
		}

		public override bool isInputPinHigh(int pinId, int portId)
		{
			return this.myPorts[portId].isInputPinHigh(pinId);
		}


		public override bool isInputPinLow(int pinId, int portId)
		{
			return this.myPorts[portId].isInputPinLow(pinId);
		}


		public override void togglePin(int pinId, int portId)
		{
			this.myPorts[portId].togglePin(pinId);
		}


		public override void toggleOutputPin(int pinId, int portId)
		{
			this.myPorts[portId].toggleOutputPin(pinId);
		}


		public override void togglePinTris(int pinId, int portId)
		{
			this.myPorts[portId].togglePinTris(pinId);
		}
    }
}
