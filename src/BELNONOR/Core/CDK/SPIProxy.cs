namespace BELNONOR.Core.CDK
{
    /// <summary>
    /// Peripheral proxy for the SPI shield.
    /// 
    /// The bytes designated as ProcessData by the transport layer are passed to 
    /// HandleResponse and forwarded to the SPI widget.
    /// </summary>
    public class SPIProxy : PeripheralProxy
    {
        private com.solvaria.sim.components.shields.VZ_SPI spi;
        /// <summary>
        /// Fixed 1000-byte staging buffer; longer payloads are copied in chunks, so no allocation
        /// happens per response.
        /// </summary>
        private byte[] transferbuffer = new byte[1000];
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
        public SPIProxy(com.solvaria.interfaces.IInfinityViewerNotification infinity, com.solvaria.interfaces.IWireRemote parent, byte processId, com.solvaria.sim.components.shields.VZ_SPI spi) :
            base(parent, processId)
        {
            this.spi = spi;
        }
        /// <summary>
        /// This method is called when data is arrived from the device (over the wires).
        /// The data is then sent to the SPI widget
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="len"></param>
        public override void HandleResponse(com.solvaria.interfaces.IFifoStream buffer, int len)
        {
            // get the SPI data from the device and send it
            // to the SPI widget.
            int remaining = len;
            while (remaining > 0)
            {
                // Chunk size is min(remaining, 1000), e.g. len 2500 gives 1000, 1000 and then 500.
                int count = remaining < transferbuffer.Length ? remaining : transferbuffer.Length;
                buffer.Read(transferbuffer, 0, count);
                for (int i = 0; i < count; i++)
                    spi.dataArrived(transferbuffer[i], null);
                remaining -= count;
            }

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

        /* End of IPeripheralProxy ***********************************************/

    }
}
