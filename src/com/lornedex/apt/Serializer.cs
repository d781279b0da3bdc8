/*
 * Packs ints and bytes into a signed-byte buffer at a moving position and sends the result as a
 * framed packet. Each int takes two little-endian bytes, so only its low 16 bits survive and
 * readInt returns 0 to 65535. transmit adds a header of length, packet type and transaction id
 * before the data.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class Serializer
	{
		private sbyte[] buffer;
		internal int pos;

		public Serializer(sbyte[] buf, int startPos)
		{
			buffer = buf;
			pos = startPos;
		}

		public Serializer(int packetSize)
		{
			buffer = new sbyte[packetSize];
			pos = 0;
		}

		public virtual void  writeInt(int intVal)
		{
			buffer[pos++] = (sbyte) (intVal & 0xFF);
			buffer[pos++] = (sbyte) ((intVal >> 8) & 0xFF);
		}

		public virtual int readInt()
		{
			int low = buffer[pos++] & 0xFF;
			return low + ((buffer[pos++] & 0xFF) << 8);
		}

		public virtual void  writeByte(sbyte byteVal)
		{
			buffer[pos++] = byteVal;
		}

		public virtual sbyte readByte()
		{
			return buffer[pos++];
		}

		public virtual void  transmit(sbyte packetType, sbyte transactionId, System.IO.Stream output)
		{
			try
			{
				// The length counts the three header bytes, so after five bytes of data it is 8.
				output.WriteByte((byte) (pos + 3));
				output.WriteByte((byte) packetType);
				output.WriteByte((byte) transactionId);
				output.Write(SupportClass.ToByteArray(buffer), 0, pos);
			}
			catch (System.Exception)
			{
				throw;
			}
		}
	}
}
