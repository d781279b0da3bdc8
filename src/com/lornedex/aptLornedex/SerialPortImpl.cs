/*
 * Base serial port that keeps bytes in two ByteFIFOs and exposes them as .NET streams. Incoming
 * bytes enter rxBuf through receiveByte, and SerialPortInputStream drains them. Outgoing bytes go
 * through SerialPortOutputStream into txBuf, and each flush hands txBuf to the subclass's
 * transmitBuffer. The output stream depends on transmitBuffer emptying txBuf, because it sleeps
 * until txBuf size is zero before it writes more. Both stream wrappers are created on first use
 * and cached until stop clears them, while the FIFOs and the listener stay with the port object.
 */
using System;

using SerialPort = com.lornedex.apt.SerialPort;
using SerialPortListener = com.lornedex.apt.SerialPortListener;
using Math = System.Math;
using ByteFIFO = com.lornedex.util.ByteFIFO;
using PortIO = com.lornedex.io.PortIO;
using Stream = System.IO.Stream;
using IOException = System.IO.IOException;
using ISleepController = com.solvaria.interfaces.ISleepController;
namespace com.lornedex.aptLornedex
{
	
	
	[System.Runtime.InteropServices.ComVisible(true)]abstract public class SerialPortImpl:SerialPort
	{
		public override int EventType
		{
			get
			{
				return myEventType;
			}
			
		}
		virtual public int Port
		{
			get
			{
				return myCommPortId;
			}
			
		}
		virtual public int Baud
		{
			get
			{
				return myBaud;
			}
			
		}
		/// <summary>
		/// Created on first read and reused until stop drops it, so every caller in between shares
		/// one wrapper.
		/// </summary>
		public override Stream OutputStream
		{
			get
			{
				if (out_Renamed == null)
				{
					out_Renamed = new SerialPortOutputStream(this);
				}
				return out_Renamed;
			}
			
		}
		public override Stream InputStream
		{
			get
			{
				if (in_Renamed == null)
				{
					in_Renamed = new SerialPortInputStream(this);
				}
				return in_Renamed;
			}
			
		}
		public override int OutputBufferSize
		{
			get
			{
				return txBuf.size();
			}
			
			// Replaces the FIFO rather than resizing it, so unsent bytes are discarded; the
			// one-argument constructor leaves txBuf null until this is set.
			set
			{
				txBuf = new ByteFIFO(value);
			}
			
		}
		public override int InputBufferSize
		{
			get
			{
				return rxBuf.size();
			}
			
			// Likewise replaces rxBuf, discarding any bytes not yet read.
			set
			{
				rxBuf = new ByteFIFO(value);
			}
			
		}
		private byte myEventType;
		
		private byte myEventFlags;
		
		protected internal SerialPortListener rxListener;
		
		/// <summary>
		/// Capacity the full constructor gives to both FIFOs.
		/// </summary>
		private const byte DEFAULT_BUFFER_SIZE = 10;
		protected internal ByteFIFO txBuf;
		
		protected internal ByteFIFO rxBuf;
		
		internal Stream out_Renamed;
		
		internal Stream in_Renamed;
		
		protected internal int myBaud;
		
		protected internal byte myCommPortId;
		
		private void  InitBlock()
		{
			myEventType = 2;
		}
		/// <summary>
		/// Sets only the event type; listener, buffers, port and baud stay unset, so both buffer
		/// sizes must be assigned before either stream is used.
		/// </summary>
		public SerialPortImpl(ISleepController sleeper):base(sleeper)
		{
			InitBlock();
		}
		public SerialPortImpl(ISleepController sleeper, SerialPortListener listener, int commPortId, int baud, int priority):base(sleeper)
		{
			InitBlock();
			rxListener = listener;
			txBuf = new ByteFIFO(DEFAULT_BUFFER_SIZE);
			rxBuf = new ByteFIFO(DEFAULT_BUFFER_SIZE);
			// The port id is cast to a byte, so values above 255 wrap.
			myCommPortId = (byte) commPortId;
			myBaud = baud;
		}
		/// <summary>
		/// Entry point for received data: it only queues the byte in rxBuf and does not notify
		/// rxListener.
		/// </summary>
		public virtual void  receiveByte(byte receivedMe)
		{
			rxBuf.writeFifo(receivedMe);
			
		}
		
		/// <summary>
		/// Only one listener is held; adding one replaces any previous one.
		/// </summary>
		public override void  addListener(SerialPortListener listener)
		{
			rxListener = listener;
		}
		
		public override void  removeListener(SerialPortListener listener)
		{
			// Compared by reference, so removing a listener that is not the current one does
			// nothing.
			if (rxListener == listener)
			{
				rxListener = null;
			}
		}
		
		public override void  start()
		{
		}
		
		/// <summary>
		/// Drops the cached stream wrappers so the next property read builds new ones; the FIFOs
		/// and their contents are kept.
		/// </summary>
		public override void  stop()
		{
			in_Renamed = null;
			out_Renamed = null;
		}
		
		/// <summary>
		/// Maps the bits selected by BAUD_MASK to a rate, where exactly one recognised flag must be
		/// set; for example, 64 gives 9600, and any other masked value gives the default 2400.
		/// </summary>
		public static int getBaudRate(int implementation)
		{
			int port = implementation & BAUD_MASK;
			switch (port)
			{
				
				case 16: 
					return 2400;
				
				case 32: 
					return 4800;
				
				case 64: 
					return 9600;
				
				case 128: 
					return 19200;
				
				case 256: 
					return 28800;
				
				case 512: 
					return 33600;
				
				case 1024: 
					return 57600;
				
				case 2048: 
					return 115200;
				
				default: 
					return 2400;
				
			}
		}
		
		/// <summary>
		/// Reads the low four bits as a one-hot port flag, so 1, 2, 4 and 8 give ports 0 to 3; for
		/// example, 0x44 masks to 4 and gives port 2, while zero or several set bits give port 0.
		/// </summary>
		public static int getComPort(int implementation)
		{
			int port = implementation & 15;
			switch (port)
			{
				
				case 1: 
					return 0;
				
				case 2: 
					return 1;
				
				case 4: 
					return 2;
				
				case 8: 
					return 3;
				
				default: 
					return 0;
				
			}
		}
		
		public abstract void  transmitBuffer(ByteFIFO fifo);
		
		public class SerialPortInputStream:Stream
		{
			public SerialPortInputStream(SerialPortImpl enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
			private void  InitBlock(SerialPortImpl enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private SerialPortImpl enclosingInstance;
			public SerialPortImpl Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			
			public int read(byte[] buf, int start, int len)
			{
				lock (this)
				{
					
					return Enclosing_Instance.rxBuf.readIntoArray(buf, start, len);
					
				}
			}
			public int read(byte[] buf)
			{
				lock (this)
				{
					
					return Enclosing_Instance.rxBuf.readIntoArray(buf, 0, buf.Length);
					
				}
			}
			/// <summary>
			/// An empty buffer throws IOException instead of returning -1, so callers should check
			/// available first.
			/// </summary>
			public override int ReadByte()
			{
				if (Enclosing_Instance.rxBuf.size() == 0)
				{
					throw new IOException();
				}
				return Enclosing_Instance.rxBuf.readFifo();
			}
			
			public long skip(long skipBytes)
			{
				lock (this)
				{
					
					// The count is cast to int before it reaches rxBuf, so requests beyond int
					// range are truncated.
					return Enclosing_Instance.rxBuf.skip((int) skipBytes);
					
				}
			}
			
			public int available()
			{
				lock (this)
				{
					
					return Enclosing_Instance.rxBuf.size();
					
				}
			}
			
			public override void  Flush()
			{
			}
			
			public override long Seek(long offset, System.IO.SeekOrigin origin)
			{
				return 0;
			}
			
			public override void  SetLength(long value)
			{
			}
			
			public override int Read(byte[] buffer, int offset, int count)
			{
				lock (this)
				{
					
					return Enclosing_Instance.rxBuf.readIntoArray(buffer, offset, count);
					
				}
			}
			
			/// <summary>
			/// Bytes written here go into the receive FIFO, the same buffer receiveByte fills, even
			/// though CanWrite reports false.
			/// </summary>
			public override void  Write(byte[] buffer, int offset, int count)
			{
				lock (this)
				{
					
					Enclosing_Instance.rxBuf.writeFifo(buffer, offset, count);
					
				}
			}
			
			public override bool CanRead
			{
				get
				{
					return true;
				}
				
			}
			public override bool CanSeek
			{
				get
				{
					return false;
				}
				
			}
			public override bool CanWrite
			{
				get
				{
					return false;
				}
				
			}
			public override long Length
			{
				get
				{
					// Reports the bytes currently waiting in rxBuf, not a fixed stream length.
					return available();
				}
				
			}
			public override long Position
			{
				get
				{
					return 0;
				}
				
				set
				{
				}
				
			}
		}
		public class SerialPortOutputStream:Stream
		{
			public SerialPortOutputStream(SerialPortImpl enclosingInstance)
			{
				InitBlock(enclosingInstance);
			}
			private void  InitBlock(SerialPortImpl enclosingInstance)
			{
				this.enclosingInstance = enclosingInstance;
			}
			private SerialPortImpl enclosingInstance;
			public SerialPortImpl Enclosing_Instance
			{
				get
				{
					return enclosingInstance;
				}
				
			}
			/// <summary>
			/// Set by Flush and cleared by waitForBuffer once txBuf has drained.
			/// </summary>
			internal bool flushing = false;
			/// <summary>
			/// Blocks only after a flush. It calls Sleep(1) through the port's sleeper until
			/// transmitBuffer has emptied txBuf, so a new chunk never lands on bytes still being
			/// sent.
			/// </summary>
			private void  waitForBuffer()
			{
				
				if (flushing)
				{
					while (Enclosing_Instance.txBuf.size() != 0)
					{
						Enclosing_Instance.Sleep(1);
					}
					flushing = false;
				}
			}
			public override void  Write(byte[] writeMe, int start, int length)
			{
				// The fast path needs strictly more free space than length, so an exact fit takes
				// the chunked path.
				if (Enclosing_Instance.txBuf.available() > length)
				{
					Enclosing_Instance.txBuf.writeFifo(writeMe, start, length);
				}
				else
				{
					// Chunks are capped at the FIFO capacity, and each round flushes, waits for
					// the drain, then writes the next chunk. For example, capacity 10 and length
					// 25 write 10, 10 and 5 bytes, and the last chunk stays buffered until a later
					// Flush or a full FIFO.
					int limit = Enclosing_Instance.txBuf.maxSize();
					int len = 0;
					while (length > 0)
					{
						
						Flush();
						waitForBuffer();
						if (length > limit)
						{
							len = limit;
						}
						else
						{
							len = length;
						}
						Enclosing_Instance.txBuf.writeFifo(writeMe, start, len);
						start = start + len;
						length = length - len;
					}
				}
			}
			public void  write(byte[] writeMe)
			{
				Write(writeMe, 0, writeMe.Length);
			}
			
			public void  WriteByte(int writeMe)
			{
				waitForBuffer();
				Enclosing_Instance.txBuf.writeFifo((byte) writeMe);
				// A byte that fills the FIFO triggers a flush here, and the wait for the drain
				// happens on the next write.
				if (Enclosing_Instance.txBuf.Full)
				{
					Flush();
				}
			}
			public override void  WriteByte(byte writeMe)
			{
				WriteByte((int) writeMe);
			}
			
			/// <summary>
			/// Marks the stream as flushing before handing txBuf to the subclass, so the next write
			/// waits for it to drain.
			/// </summary>
			public override void  Flush()
			{
				flushing = true;
				Enclosing_Instance.transmitBuffer(Enclosing_Instance.txBuf);
			}
			
			public override long Seek(long offset, System.IO.SeekOrigin origin)
			{
				return 0;
			}
			
			public override void  SetLength(long value)
			{
			}
			
			public override int Read(byte[] buffer, int offset, int count)
			{
				return 0;
			}
			
			public override bool CanRead
			{
				get
				{
					return false;
				}
				
			}
			public override bool CanSeek
			{
				get
				{
					return false;
				}
				
			}
			public override bool CanWrite
			{
				get
				{
					return true;
				}
				
			}
			public override long Length
			{
				get
				{
					return 0;
				}
				
			}
			public override long Position
			{
				get
				{
					return 0;
				}
				
				set
				{
				}
				
			}
		}
	}
}
