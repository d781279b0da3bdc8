/*
 * Write-only Stream that pushes every written byte into the ByteFIFO given at construction. Reads
 * return 0, seeking and length calls do nothing and report 0, and Flush and notifyDataAvailable
 * are empty.
 */
using com.lornedex.util;

namespace com.lornedex.io
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class StandardOutputStream:System.IO.Stream
	{
		public static System.IO.Stream out_Renamed;
		internal ByteFIFO buf;
		
		public StandardOutputStream(ByteFIFO buf)
		{
			this.buf = buf;
		}
		public override void Flush()
		{
		}
		public virtual void  notifyDataAvailable()
		{
		}
		/// <summary>
		/// Copies len bytes starting at offset, with one writeFifo call each. A len of zero or less
		/// writes nothing.
		/// </summary>
		public override void  Write(byte[] b, int offset, int len)
		{
			while (len > 0)
			{
				buf.writeFifo(b[offset++]);
				len--;
			}
		}
		public void  write(sbyte[] b)
		{
			Write(SupportClass.ToByteArray(b), 0, b.Length);
		}
		/// <summary>
		/// Casts the int to byte, which keeps only its low eight bits: 0x1FF is written as 0xFF.
		/// </summary>
		public void  WriteByte(int writeMe)
		{
			buf.writeFifo((byte) writeMe);
		}
		public override void  WriteByte(byte writeMe)
		{
			WriteByte((int) writeMe);
		}
		public override long Seek(long offset, System.IO.SeekOrigin origin)
		{
			return 0L;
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
				return 0L;
			}
		}
		public override long Position
		{
			get
			{
				return 0L;
			}
			set
			{
			}
		}
	}
}
