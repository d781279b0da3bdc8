namespace BELNONOR.Core.CDK
{
    /// <summary>
    /// Base class for all Peripheral proxies.
    /// 
    /// Peripheral Proxies process data received from a device. The bytes designated as 
    /// ProcessData by the transport layer are collected and passed to the 
    /// HandleResponse method.
    /// </summary>
    public abstract class PeripheralProxy : com.solvaria.interfaces.IPeripheralProxy
    {
        /// <summary>
        /// output direction (0x01)
        /// </summary>
        public const int OUTPUT = 1;
        /// <summary>
        /// input direction (0x00)
        /// </summary>
        public const int INPUT = 0;
        /// <summary>
        /// high (1)
        /// </summary>
        public const int HIGH = 1;
        /// <summary>
        /// low (0)
        /// </summary>
        public const int LOW = 0;
        /// <summary>
        /// ProcessType assigned by the Satellite upon
        /// spawning this proxy.
        /// </summary>
        protected byte _processType;
        /// <summary>
        /// ProcessId attached to this proxy when registered
        /// with the device.
        /// </summary>
        protected byte _processId;
        /// <summary>
        /// This is the board object for the board this proxy is 
        /// installed in.
        /// </summary>
        protected com.solvaria.interfaces.IWireRemote _parent;
        /// <summary>
        /// This interface method is called when data is sent from the device via the proxy.
        /// </summary>
        /// <param name="buffer">
        /// the data from the device
        /// </param>
        /// <param name="len">
        /// length of data buffer
        /// </param>
        /// 
        public abstract void HandleResponse(com.solvaria.interfaces.IFifoStream buffer, int len);
        /// <param name="parent">
        /// the board that this object plugs into
        /// </param>
        /// <param name="processType">
        /// byte identifying the type of process or peripheral being supported.
        /// </param>
        /// 
        public PeripheralProxy(com.solvaria.interfaces.IWireRemote parent, byte processType)
        {
            // The constructor parameter is named processType but the derived proxies pass their
            // processId here, so ProcessType starts with that id and _processId stays 0 until the
            // ProcessId setter runs.
            _processType = processType;
            _parent = parent;
        }
        /// <summary>
        /// Gains access to a board by all derived classes.
        /// </summary>
        public com.solvaria.interfaces.IWireRemote IO
        {
            get
            {
                // Returns the board passed to the constructor; nothing here reassigns it.
                return _parent;
            }
        }
        /* Start of IPeripheralProxy *************************************************/
        /// <summary>
        /// This property gets/sets process type. 
        /// <remarks>this is the type specified in the AVAILABLE_IO_PROCESS directive </remarks>
        /// </summary>
        public byte ProcessType
        {
            get
            {
                return _processType;
            }
            set
            {
                _processType = value;
            }
        }
        /// <summary>
        /// This property gets/sets process Id.
        /// <remarks> This is the identifier designated as such by the satelliite when loading proxies.</remarks>
        /// </summary>
        public byte ProcessId
        {
            get
            {
                return _processId;
            }
            set
            {
                _processId = value;
            }
        }
        /// <summary>
        /// This interface method is called for high level commands from HW like IOREAD. 
        /// 
        /// This method is OPTIONAL. However, one or more of the TransportFeatures 
        /// interfaces should be implemented if this method is used. 
        /// 
        /// </summary>
        /// <param name="message"></param>
        public virtual void HandleRequest(string message) // IOProcessCommand
        {

        }

        /// <summary>
        /// RipUp method if used will be called prior to disposal of the class.
        /// </summary>
        ///         
        public virtual void RipUp()
        {

        }

        /// <summary>
        /// This interface method is called before any device-side ProcessData is sent. 
        /// It allows the IO to pin to be overridden (via directives) before the
        /// pin is configured.
        /// 
        /// This method is OPTIONAL. However, one or more of the TransportFeatures 
        /// interfaces should be implemented if this method is used to override pin directives.
        /// 
        /// </summary>
        /// <param name="elapsedTime"></param>    
        /// 
        public virtual void sweepPins(double elapsedTime)
        {

        }
        /// <summary>
        /// This interface method is called to gain access to the TypeName used in IOREAD,IOWRITE
        /// </summary>

        public virtual string TypeName
        {
            get
            {
                // An empty string is the default for proxies that do not take part in
                // IOREAD/IOWRITE naming; derived classes override to supply a name.
                return ""; //default
            }
        }
        /// <summary>
        /// This interface method is called to gain access to the Configuration used in IOREAD,IOWRITE
        /// </summary>        
        public virtual string Configuration
        {
            get
            {
                // An empty string is the default configuration; derived classes override when they
                // have one.
                return "";  //default
            }
        }
        /* End of IPeripheralProxy ***********************************************/
    }
}
