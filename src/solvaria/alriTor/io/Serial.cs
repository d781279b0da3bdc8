/*
 * A simulated serial port that ties a factory-made SerialPort to a listener that receives echoed
 * output text. begin registers with the listener, builds and starts the port, then hands the
 * port's input stream to the begin overload that takes a stream. write echoes data to the listener
 * and sends it to the output stream. writeStdIn puts text into the input stream. end stops the
 * port, and begin calls end first when a port already exists.
 */
using System;
using System.Text;
using java.io;
using com.solvaria.sim.components.peripherals;
using com.solvaria.interfaces;
using com.lornedex.apt;



namespace solvaria.alriTor.io
{
	public class Serial : Stream, IopenBELNONORExec
	{
		private SerialPort serialPort;
		private IopenBELNONORExec listener;
		protected PeripheralFactory factory;
        /// <summary>
        /// Both streams are taken from the port at the end of begin and stay null until then, which
        /// available and write check.
        /// </summary>
        public System.IO.Stream outStream; 
        public System.IO.Stream inStream; 
        protected Time theTime;
		protected UART uart;
		protected IOpenBELNONORVoltage vTX;
		protected IOpenBELNONORVoltage vRX;
		protected IopenBELNONORInterface parent;
		/// <summary>
		/// Selects this port's bit in the value built by begin: port 2 adds 1 &lt;&lt; 2 = 4.
		/// </summary>
		private int _portId;

		public Serial () : base() 
		{
		}
		
		public Serial (ISleepController sleeper, IopenBELNONORExec listener, PeripheralFactory factory, Time theTime, int port) : base(sleeper) 
		{
			this.listener = listener;
			this.factory = factory;
			this.theTime = theTime;
			_portId = port;
		}
		
		public SerialPort SerialPort 
		{
			get 
			{
				return serialPort;
			}
		}

		public new virtual void  begin(long baud)
		{
			begin((int)baud);
		}

		public virtual void  begin(int baud) 
		{
			// Registration comes before the factory check, so it still happens when there is no
			// factory.
			if (listener != null) listener.addStdInListener(this);
			if (factory == null) return;
			
			// The old port is stopped before the field is overwritten.
			if (serialPort != null) end();
			
			if (vTX != null && vRX != null) 
			{
				serialPort = factory.createSerialPort(new com.solvaria.sim.components.uVM.UART(vTX, vRX, baud), baud);
			} 
			else 
			{
				// Each listed rate is replaced by the value in its case, so 9600 gives 64. An
				// unlisted rate is used as is.
				switch (baud) 
				{
					case 2400: baud = 16;
						break;
						
					case 4800: baud = 32;
						break;
						
					case 9600: baud = 64;
						break;
						
					case 19200: baud = 128;
						break;
						
					case 28800: baud = 256;
						break;
						
					case 33600: baud = 512;
						break;
						
					case 57600: baud = 1024;
						break;
						
					case 115200: baud = 2048;
						break;
				}
				// Adds the port bit, 0x1000 and the replaced rate: port 1 at 9600 gives 2 + 0x1000
				// + 64 = 0x1042.
				serialPort = factory.createSerialPort(null, 0, (1 << _portId) + 0x1000 + baud);
			}
            serialPort.InputBufferSize = 2000; 
            serialPort.OutputBufferSize = 2000; 
            // A failure to start is swallowed, and the streams are still read from the port
            // afterwards.
            try {
                serialPort.start();
            }
            catch (Exception) {
            }

            outStream = serialPort.OutputStream; 
            inStream = serialPort.InputStream; 
            begin(inStream); 
		}
		
		/// <summary>
		/// Checks the output length, calling Sleep(10) between checks, and returns once it is zero.
		/// Flush runs only when timeoutMillis passes first.
		/// </summary>
		public override void  flush(int timeoutMillis)
		{
			System.Diagnostics.Stopwatch stopWatch = System.Diagnostics.Stopwatch.StartNew();
			while (stopWatch.ElapsedMilliseconds < timeoutMillis)
			{
				if (this.outStream.Length == 0)
				{
					return;
				}
				Sleep(10);
			}
			
			this.outStream.Flush();
		}
		
		public virtual void  end()
		{
			if (serialPort != null) serialPort.stop();
		}
		
		/// <summary>
		/// The result is the bytes between position and length: length 50 at position 20 gives 30.
		/// It is -1 when there is no input stream or it cannot report these.
		/// </summary>
		public override int available()
		{
			if (inStream == null)
				return - 1;
			
            int bytesAvail;

            try
            {
                bytesAvail = (int)(inStream.Length - inStream.Position);
            }
            catch (Exception)
            {
                bytesAvail = -1;
            }

            return bytesAvail;
		}
		
		public override void  write(byte[] data, int len)
		{
			if (theTime != null)
				theTime.consumeTime(0.005);
			if (listener != null)
			{
				// Decodes the first len bytes as UTF-8 to echo them to the listener.
				string out_Renamed = new System.String(System.Text.Encoding.UTF8.GetChars(data, 0, len));
				listener.writeSystemOut(out_Renamed);
			}
			
            // Exceptions from the output stream are swallowed, so the caller sees no failed send.
            try
            {
                if (outStream != null)
                {
                    outStream.Write(data, 0, len);
                    outStream.Flush();
                }
            }
			catch (Exception)
			{
			}
		}
		
		// IOpenBELNONORExec interface listener implementations
		
        public void writeSystemOut(System.String out_Renamed)
        {
            throw new System.NotImplementedException();
            
        }

        public void writeSystemOut(int out_Renamed)
        {
            throw new System.NotImplementedException();
        }

        public void writeWebResponse(String out_Renamed)
		{
			throw new System.NotImplementedException();
		}
		
		public void playTone(int frequency)
		{
            throw new System.NotImplementedException();
		}
		
		public void clear()
		{
		}
		
		/// <summary>
		/// Converts the text with GetBytes and writes it into the input stream. Any exception,
		/// including one from a null stream, is swallowed.
		/// </summary>
		public void writeStdIn(string dataToRecieve)
		{
            try
            {
                byte[] newData = Serial.GetBytes(dataToRecieve);
                inStream.Write(newData, 0, newData.Length);
            }
            catch (Exception)
            {
            }
		}
		
		/// <summary>
		/// Keeps only the low 8 bits of each char: "A" gives 0x41, and a char above 255 loses its
		/// high byte.
		/// </summary>
		private static byte[] GetBytes(string str)
		{
			int len = str.Length;
			byte[] bytes = new byte[len];
			for (int i = 0; i < len; i++)
			{
				bytes[i] = (byte) str[i];
			}
			
			return bytes;
		}

        public void writeStdOut(String dataToSend)
        {
            throw new System.NotImplementedException();
        }

        public void addStdInListener(IopenBELNONORExec listener)
        {
            throw new System.NotImplementedException();
        }

        public void addStdOutListener(IopenBELNONORExec listener)
        {
            throw new System.NotImplementedException();
        }

        public void RemoveStdOutListener(IopenBELNONORExec listener)
        {
            throw new System.NotImplementedException();
        }
    }
}
