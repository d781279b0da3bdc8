using System;
using System.Runtime.InteropServices;

using com.solvaria.interfaces;
using com.lornedex.util;

namespace lornedex.compatibility.arduino
{

	/// <summary>
	/// I2C master; bytes go into writeBuffer until endTransmission and replies arrive in a FIFO.
	/// </summary>
	[ComVisible(true)]
	public class Wire : Stream
	{
		private IOpenBELNONORVoltage pin;
		
		//the buffer that will be sent with write port, I2C PROTOCOL
		private byte[] writeBuffer = new byte[1024];
		
		//the buffer that we receive as a response from the slave
		private byte[] readBuffer = new byte[1024];
		
		//where we left the operation
		private int writePos = 0;
		private int readPos = 0;
		
		
		private int writeAddress;
		private int readAddress;
		
		private Arduino parent;
		
        private ByteFIFO readFifo;

        private FIFOInputStream in_;
		
		
		public Wire(Arduino arduino, IOpenBELNONORVoltage pin)
            : base(arduino)
		{
            parent = arduino;
			this.pin = pin;
		}
		
		public override void  flush(int timeoutMillis)
		{
		}
		/// <summary>
		/// begin must run before requestFrom or available, since it creates readFifo and in_.
		/// </summary>
		public virtual void begin()
		{
			readFifo = new ByteFIFO(1024);
			in_ = new FIFOInputStream(readFifo);
			begin(in_);
		}
		
		public virtual void  begin(int slaveAddress)
		{
		}
		
		/// <summary>
		/// Sends the 16-bit quantity high byte first, so 300 goes out as 0x01 then 0x2C.
		/// </summary>
		public virtual void  requestFrom(int address, int quantity)
		{

            //wait until the bus is free
			while (pin.dataAvailable())
			{
				parent.delayMicroseconds(1);
			}
			
			// Adds to whatever was written since the last reset, so pending write bytes go in this
			// request too.
			writeBuffer[writePos++] = (byte) (quantity >> 8);
			writeBuffer[writePos++] = (byte) (quantity & 0x00FF);

			//write the request, we will receive an answer in the downcall function
			
			pin.write("I2C_MASTER_READ", address, writeBuffer, 0, writePos);
			writePos = 0;
			
			// Loops until a slave write arrives or the simulation halts; other protocols are left
			// on the pin.
			while (parent.Running)
			{
				parent.delayMicroseconds(1);
				if (pin.dataAvailable() && pin.getProtocol().Equals("I2C_SLAVE_WRITE"))
				{
                    // we have a response from the slave
					byte[] response = pin.getData();
					
					//feed the fifo with the response from the slave
					readFifo.writeFifo(response, 0, response.Length);
					break;
				}
			}
		}
		
		/// <summary>
		/// stop is ignored; each request is its own transfer.
		/// </summary>
		public virtual void  requestFrom(int address, int quantity, int stop)
		{
			requestFrom(address, quantity);
		}

		public virtual void  beginTransmission(int address)
		{

			while (parent.Running && pin.dataAvailable())
			{
				parent.delayMicroseconds(1);
			}
			
			writeAddress = address;
			// Resetting here drops bytes written before the transmission began.
			writePos = 0;
		}
		
		public virtual void  endTransmission(int stop)
		{
			endTransmission();
		}
		
		public virtual void  endTransmission()
		{
			pin.write("I2C_MASTER_WRITE", writeAddress, writeBuffer, 0, writePos);
			writePos = 0;
		}
		
		/// <summary>
		/// No bounds check: more than 1024 pending bytes make Array.Copy throw.
		/// </summary>
		public override void  write(byte[] buf, int offset, int len)

		{
			Array.Copy(buf, offset, writeBuffer, writePos, len);
			writePos += len;
		}



		public override int available()
		{
			return in_.available();
		}
	}
}
