using System;
using com.lornedex.apt;

namespace com.solvaria.sim.components.uVM
{
	/// <summary>
	/// A read-only stream over an ADC channel: each byte read is the reader's next read() value.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ADCInputStream : System.IO.Stream
	{
		private ADCReader myReader;

		public ADCInputStream(ADCReader reader)
		{
			myReader = reader;
		}

		/// <summary>
		/// -1 when there is no reader (a channel the board does not wire).
		/// </summary>
		public override int ReadByte()
		{
			if (myReader == null)
				return -1;
			return myReader.read() & 0xFF;
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int i = 0;
			for (; i < count; i++)
			{
				int b = ReadByte();
				if (b < 0)
					break;
				buffer[offset + i] = (byte) b;
			}
			return i;
		}

		public override bool CanRead { get { return myReader != null; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { throw new NotSupportedException(); } }
		public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
		public override void Flush() { }
		public override long Seek(long offset, System.IO.SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
	}
}
