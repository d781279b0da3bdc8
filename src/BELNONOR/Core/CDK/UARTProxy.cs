namespace BELNONOR.Core.CDK
{
    /// <summary>
    /// Peripheral proxy for a UART peripheral.
    /// 
    /// The proxy registers itself as the listener of the UART and forwards pin sweeps to it.
    /// </summary>
    public class UARTProxy : PeripheralProxy, com.solvaria.interfaces.IDataListener
    {
        private com.solvaria.sim.components.peripherals.UART uart;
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
        public UARTProxy(com.solvaria.interfaces.IInfinityViewerNotification infinity, com.solvaria.interfaces.IWireRemote parent, byte processId, com.solvaria.sim.components.peripherals.UART uart):
            base(parent, processId)
        {
            // Registers this proxy as the UART's data listener; device data reaches the UART
            // directly, so HandleResponse stays empty.
            this.uart = uart;
            uart.setListener(this);
        }
        /// <summary>
        /// This method is called when data is arrived from the device (over the wires).
        /// It is not used by this proxy.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="len"></param>
        public override void HandleResponse(com.solvaria.interfaces.IFifoStream connection, int len)
        {
            // not used. All ProcessData arives through the uart.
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
            // The UART is advanced on every sweep before device ProcessData is sent, so its pin
            // timing follows the sweep's elapsed time.
            uart.sweepPins(elapsedTime);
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
            // not used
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
