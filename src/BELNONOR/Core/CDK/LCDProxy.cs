namespace BELNONOR.Core.CDK
{
    /// <summary>
    /// Peripheral proxy for the HD44780 LCD shield.
    /// 
    /// The bytes designated as ProcessData by the transport layer are passed to 
    /// HandleResponse and forwarded to the LCD widget.
    /// </summary>
    public class LCDProxy : PeripheralProxy, com.solvaria.interfaces.IDataListener
    {
        /// <summary>
        /// Set once by the constructor; every byte handed to HandleResponse is forwarded to this
        /// widget in arrival order.
        /// </summary>
        private com.solvaria.sim.components.shields.VZ_HD44780 lcd;
        /// <param name="infinity">
        /// the infinity proxy used to gain access to the GUI and other features
        /// </param>
        /// <param name="parent">
        /// the board that this object plugs into
        /// </param>
        /// <param name="processId">
        /// a unique id that is used for routing ProcessData asynchronous event messages.
        /// </param>
        /// 
        public LCDProxy(com.solvaria.interfaces.IInfinityViewerNotification infinity, com.solvaria.interfaces.IWireRemote parent, byte processId, com.solvaria.sim.components.shields.VZ_HD44780 lcd) :
            base(parent, processId)
        {
            // The infinity argument is accepted for a uniform proxy constructor shape but is not
            // stored, so this proxy has no GUI access beyond the widget itself.
            this.lcd = lcd;
        }
        /// <summary>
        /// This method is called when data is arrived from the device (over the wires).
        /// The data is passed on to the LCD widget.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="len"></param>
        public override void HandleResponse(com.solvaria.interfaces.IFifoStream buffer, int len)
        {
            // get the command data from the device and send it
            // to the LCD display.
            for (int i = 0; i < len; i++)
                lcd.dataArrived(buffer.Pop(), null);

        }

        /* Start of IPeripheralProxy *************************************************/

        /// <summary>
        /// This interface method is called to before any device-side ProcessData is sent. 
        /// It allows the board to pin to be overridden (via directives) before the
        /// pin is configured.
        /// 
        /// This method is OPTIONAL. However, one or more of the TransportFeatures 
        /// interfaces should be implemented if this method is used to override pin directives.
        /// 
        /// </summary>
        /// <param name="elapsedTime"></param>        

        public override void sweepPins(double elapsedTime)
        {

        }


        /// <summary>
        /// This interface method is called to handle 1-way or passive data. 
        /// It is called when a processdata directive has a parameter of 0.
        /// </summary>
        /// <param name="arrived"></param>
        /// <param name="source"></param>
        /// <returns></returns>
        /// 

        public byte dataArrived(byte arrived, object source)
        {
            // all LCD data and commands are handled in HandleResponse.
            return 0;
        }
        /// <summary>
        /// This interface method is called indicating that one or more bytes in the buffer are sent
        /// to the device.
        /// </summary>
        /// <param name="bufferSize"></param>
        /// 

        public void dataSent(int bufferSize)
        {
            //not used. This is for 1-way data.
        }

        /* End of IPeripheralProxy ***********************************************/

    }
}
