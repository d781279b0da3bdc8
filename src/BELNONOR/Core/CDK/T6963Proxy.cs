namespace BELNONOR.Core.CDK
{
    /// <summary>
    /// Peripheral proxy for the T6963 graphic LCD shield.
    /// 
    /// The bytes designated as ProcessData by the transport layer are passed to 
    /// HandleResponse, decoded and forwarded to the LCD widget.
    /// </summary>
    public class T6963Proxy : PeripheralProxy
    {
        /// <summary>
        /// Decoder state survives between HandleResponse calls, so a frame split across two calls
        /// is resumed where it stopped.
        /// </summary>
        private int decoderIndex;
        private int CommandData;	// flag   0/1  1 = COMMAND
        private int runLen;
        private com.solvaria.sim.components.shields.VZ_T6963 lcd;
        /// <param name="infinityServer">
        /// the infinity proxy used to gain access to the GUI and other features
        /// </param>
        /// <param name="parent">
        /// the board that this object plugs into
        /// </param>
        /// <param name="processId">
        /// a unique id that is used for routing ProcessData asynchronous event messages.
        /// </param>
        /// 
        public T6963Proxy(com.solvaria.interfaces.IInfinityViewerNotification infinityServer, com.solvaria.interfaces.IWireRemote parent, byte processId, com.solvaria.sim.components.shields.VZ_T6963 lcd) :
            base(parent, processId)
        {
            this.lcd = lcd;
        }
        /// <summary>
        /// This method is called when data is arrived from the device (over the wires).
        /// The data is then decoded to commands/data and send to the LCD widget
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="len"></param>
        public override void HandleResponse(com.solvaria.interfaces.IFifoStream buffer, int len)
        {
            // get the data from the device and send it
            // to the T6963 LCD widget.
            for (int i = 0; i < len; i++)
            {
                byte packet = buffer.Pop();
                switch (decoderIndex)
                {

                    case 0:
                        // must be a simple command
                        int opcode = packet >> 5;
                        // The top 3 bits hold the opcode and the low 5 bits the tag; the marker
                        // byte is opcode 3, tag 2, which is 0x62.
                        int tag = packet & 0x1F;   // TAG marker is 0x62 (3*32 + 2)		
                        if (opcode == 0x03 && tag == 0x02)
                        {
                            //had a SPI marker tag, enter real decode state
                            decoderIndex = 1;
                            continue;
                        }
                        // not a command
                        decoderIndex = 0;
                        // Bytes before the marker are dropped and the decoder stays waiting for
                        // the marker.
                        continue;

                    case 1:
                        //process length
                        runLen = ((int)(packet)) & 0x7F;
                        CommandData = ((int)(packet)) >> 7 & 1;
                        decoderIndex = 2;
                        break;

                    case 2:
                        // Only one payload byte is consumed per frame, and it is repeated runLen
                        // times, as data, or as a command for command frames (flag 1).
                        while (runLen > 0)
                        {
                            // got marker now get the rest of the command
                            if (CommandData == 0)// something other than a command
                            {
                                lcd.DataCommand(packet);
                            }
                            else
                            {
                                lcd.RegisterCommand(null, packet);
                            }
                            runLen--;
                        }
                        decoderIndex = 0;
                        break;
                }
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
