/*
 * Adapts a ByteFIFO into a Stream; the lowercase read, skip and available methods do the real work
 * by draining or measuring the FIFO. Those methods lock on this instance, so calls through one
 * wrapper are serialized, while ReadByte reads without a lock. The System.IO.Stream overrides
 * report that nothing can be read, sought or written, and Read, Seek and Write do nothing, so
 * callers must use the lowercase methods; only Length reflects the buffered count.
 */
using System.Runtime.InteropServices;
using com.lornedex.util;

namespace lornedex.compatibility.arduino
{
	[ComVisible(true)]
	public class FIFOInputStream:System.IO.Stream
	{
		private ByteFIFO rxBuf;
        /// <summary>
        /// Constructor, takes a ByteFIFO and turns it into an Input Stream class.
        /// </summary>
		public FIFOInputStream(ByteFIFO fifo)
		{
			this.rxBuf = fifo;
		}
		public int read(byte[] buf, int start, int len)
		{
			lock (this)
			{
				return rxBuf.readIntoArray(buf, start, len);
			}
		}
		
		public int read(byte[] buf)
		{
			lock (this)
			{
				return rxBuf.readIntoArray(buf, 0, buf.Length);
			}
		}
		
		/// <summary>
		/// Throws IOException on an empty FIFO rather than returning -1 at end of data, so callers
		/// should check available() first.
		/// </summary>
		public override int ReadByte()
		{
			if (rxBuf.size() == 0)
			{
				throw new System.IO.IOException();
			}
			return rxBuf.readFifo();
		}

		public long skip(long skipBytes)
		{
			lock (this)
			{
				// The long count is cast to int unchecked, so a value above int.MaxValue wraps
				// before it reaches the FIFO.
				return rxBuf.skip((int) skipBytes);
			}
		}
		
		public int available()
		{
			lock (this)
			{
				return rxBuf.size();
			}
		}

		
		#region SDK methods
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
			return 0;
		}
		public override void  Write(byte[] buffer, int offset, int count)
		{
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
				return false;
			}
			
		}
		
		/// <summary>
		/// Length is the number of bytes waiting right now, so it shrinks as reads drain the FIFO;
		/// Position stays 0 and ignores any value assigned to it.
		/// </summary>
		public override long Length
		{
			get
			{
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
		#endregion
	}
}
