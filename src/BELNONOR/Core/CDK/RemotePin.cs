using com.solvaria.interfaces;

namespace BELNONOR.Core.CDK
{
    /// <summary>
    /// Represents a remote pin.
    /// 
    /// Derived classes can override the Sweep method and handle changes as needed.
    /// </summary>
    public class RemotePin : com.solvaria.interfaces.IWireRemotePin, com.solvaria.interfaces.IOpenBELNONORVoltageChangeListener
    {
        private com.solvaria.interfaces.IWireRemote _parent;
        private bool _analogReportEnabled;
        private bool _digitalReportEnabled;
        private com.solvaria.interfaces.IOpenBELNONORVoltage _v;
        /// <summary>
        /// digital state of a digital output pin
        /// </summary>
        protected int _digitalOut;
        private int _pin;
        private int _pinMask;
        private bool _registeredAsSink;
        private bool _registeredAsSource;
        private com.solvaria.interfaces.IOpenBELNONORVoltage _lastChanged; //debug only

        /// <summary>
        /// RemotePin is a class that represents a voltage being written OR read from a board's IO pin.
        /// </summary>
        /// <param name="parent">
        /// the board that this object is plugged into
        /// </param>
        /// <param name="pin">
        /// the pin number relative to the device.
        /// </param>
        /// <param name="pinMask">
        /// the bit number of the pin; the bitmask is 1 shifted left by this value, so 0 gives 0x01, 1 gives 0x02, 2 gives 0x04, etc.
        /// </param>
        /// <param name="v">
        /// the voltage object that this instance is bound to. This object is typically used for circuit operations rather
        /// than microprocessor/CPU operations.
        /// </param>
        /// 
        public RemotePin(com.solvaria.interfaces.IWireRemote parent, int pin, int pinMask, com.solvaria.interfaces.IOpenBELNONORVoltage v)
        {

            _parent = parent;
            _pin = pin;
            // pinMask arrives as a bit number and is stored as the mask, e.g. 3 becomes 1 << 3 =
            // 0x08. Values of 32 or more wrap, because C# masks an int shift count to five bits.
            _pinMask = 1 << pinMask;
            _v = v;
        }

        /// <summary>
        /// Gets/sets a flag that indicates if the pin is registered as a voltage sink 
        /// </summary>
        public bool RegisteredAsSink
        {
            get
            {
                return _registeredAsSink;
            }
            set
            {
                _registeredAsSink = value;
            }
        }
        /// <summary> 
        /// Gets/sets a flag that indicates if the pin is registered as a voltage source 
        /// </summary>    
        public bool RegisteredAsSource
        {
            get
            {
                return _registeredAsSource;
            }
            set
            {
                _registeredAsSource = value;
            }

        }

        /// <summary>
        /// property to Gains/Get acccess to the parent class.
        /// </summary>
        public com.solvaria.interfaces.IWireRemote Parent
        {
            get
            {
                // the parent is usually the board. 
                return _parent;
            }
        }

        /// <summary>
        /// This is an overridable method.
        /// </summary>
        public virtual void ProcessChange()
        {

        }

        /* Start of RemotePin abstract *************************************************/
        /// <summary>
        /// returns the digital state of the pin or 0 if not relevant.
        /// </summary>
        public virtual int PinState
        {
            get
            {
                return 0; //default
            }
        }

        /// <summary>
        /// This method is called when board writes to a digital pin
        /// </summary>

        public int DigitalWrite
        {
            set
            {
                // set the voltage value.
                if (value == 1)
                {
                    _v.setHigh();
                }
                else
                {
                    _v.setLow();
                }

                // Any value other than 1 drives the voltage low, yet the raw value is still
                // stored, so PinState in output mode can report, say, 2 while the line is low.
                _digitalOut = value;

            }

        }
        /// <summary>
        /// Property returns the voltage object bound to this instance
        /// </summary>
        public com.solvaria.interfaces.IOpenBELNONORVoltage Voltage
        {
            get
            {

                return _v;
            }
        }

        /// <summary>
        /// Get the mode of the pin or set the mode. 
        /// </summary>
        public virtual int PinMode
        {
            get
            {
                return 0; //default
            }
            set
            {

            }
        }
        /// <summary>
        /// Flag indicates if analog reports are enabled. 
        /// </summary>
        public bool AnalogReportEnabled
        {
            get
            {
                return _analogReportEnabled;
            }
            set
            {
                _analogReportEnabled = value;
            }
        }
        /// <summary>
        /// Flag indicates if digital reports are enabled.
        /// </summary>
        public bool DigitalReportEnabled
        {

            get
            {
                return _digitalReportEnabled;
            }
            set
            {
                _digitalReportEnabled = value;
            }

        }
        /// <summary>
        /// Gets/Sets the actual zero based board pin number.
        /// </summary>
        public int Pin
        {
            get
            {
                return _pin;
            }
            set
            {
                _pin = value;
            }

        }


        /// <summary>
        /// This method is called at the beginning of each circuit cycle. It's used to process
        /// data assign to this pin. In a physical device this would normally scan the pins for
        /// changes and then process them.
        /// </summary>
        /// <param name="elapsedTime"></param>

        public virtual void Sweep(double elapsedTime)
        {

        }

        /// <summary>
        /// This method is called indiciating registration has changed.
        /// </summary>

        public virtual void notifyRegistrationChanged()
        {

        }

        /// <summary>
        /// This method is called when the voltage value has changed.
        /// </summary>
        /// <param name="v"></param>

        public void notifyVoltageChanged(IOpenBELNONORVoltage v)
        {
            // This only records the last voltage object; change handling happens in Sweep and
            // ProcessChange, not here.
            _lastChanged = v;
        }
        /// <summary>
        /// Property that is written when the BANG command is detected in a bangbus extended pin.
        /// </summary>

        public virtual int BangBit
        {
            set
            {
                // Only a pin the board drives as a source reacts; the bus value is tested against
                // this pin's single-bit mask, so one bus word can set many pins.
                if (RegisteredAsSource) //we only process commands here
                    Voltage.BooleanVoltage = (_pinMask & value) != 0;
            }
        }



        /* End of RemotePin abstract ***********************************************/
    }
}
