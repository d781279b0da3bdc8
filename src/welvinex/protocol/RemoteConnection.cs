/*
 * Encodes and decodes the wire format over the queue-backed streams: single bytes, two-byte
 * little-endian shorts, and strings with a short length prefix. Reads poll every 10 ms instead of
 * blocking, and a non-waiting read returns -1 when nothing is queued.
 */
using System;
using System.Threading;

namespace welvinex.protocol
{					
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RemoteConnection 
	{
		JavaInputStream inStream;
		JavaOutputStream outStream;
		
		public RemoteConnection (JavaInputStream inStream, JavaOutputStream outStream)
		{
			this.inStream = inStream;
			this.outStream = outStream;

		}

		public JavaInputStream getInputStream() {
			return inStream;
		}
		public JavaOutputStream getOutputStream() {
			return outStream;	
		}
		
		public byte[] readByteArray() {
			// The length is a single byte, so at most 255 bytes; Read is repeated until all have
			// arrived, looping while the queue is empty.
			int len = readByte(true);
			int offset = 0;
			byte[] array = new byte[len];
			while (len != 0) {
				int nb = inStream.Read(array, offset, len);
				len = len - nb;
				offset = offset + nb;
			}
			return array;
		}
		
		public void writeString(String str) {
			// The prefix counts chars, and write(string) sends one byte per char, so the two
			// counts agree.
			writeShort(str.Length);
			outStream.write(str);
		}
		
		/// <summary>
		/// Low byte first: 0x1234 is sent as 0x34 then 0x12.
		/// </summary>
		public void writeShort(int value) {
			outStream.write(value & 0xFF);
			outStream.write((value >> 8) & 0xFF);
		}
		
		public int readShort() {
			// Reads the low byte then the high byte, the inverse of writeShort.
			return (readByte(true) + (readByte(true) << 8));
		}
		
		public void writeBoolean(bool value) {
			if (value)
				writeByte((byte)1);
			else writeByte(0);
		}
		
		public bool isAvailable() {
			return inStream.Available()>0; 
		}
		
		public int readByte(bool wait) {
			int data;
			do  {
				bool anyData = inStream.Available() > 0;
				if (anyData) {
					data = inStream.ReadByte() & 0xFF;
					return data;
				}
				Thread.Sleep(10);
			} while (wait);
			data = -1;
			return data;
		}
		
		public void flush() {
			outStream.flush();
		}
		
		public void writeByte(byte value) {
			outStream.write((int)value);
		}
		
		public void writeByte(int value) {
			writeByte((byte)value);
		}
		
		public String readString() {
			int size = readShort();
			byte[] str = new byte[size];
			int i=0;
			while (i < size) {
				str[i]  = (byte)readByte(true);
				i++;
			}
			// Bytes are decoded with the platform default encoding.
			return System.Text.Encoding.Default.GetString(str);
		}
		
		public void writeByte(char value) {
			outStream.write((byte)value);
		}	
	}
}
