/*
 * A byte FIFO shared between threads: SocketClient writes received bytes in, and RemoteConnection
 * drains them. Every access locks the queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace welvinex.protocol
{					
	[System.Runtime.InteropServices.ComVisible(true)]
	public class JavaInputStream
	{
		private Queue<byte> fifo;
		
		public JavaInputStream()
		{
			this.fifo = new Queue<byte>();
		}
		
		/// <summary>
		/// Throws InvalidOperationException when the queue is empty, so callers check Available
		/// first, as readByte does.
		/// </summary>
		public int ReadByte() {
			lock(fifo) {
				return fifo.Dequeue();
			}
		}
		
		/// <summary>
		/// Returns fewer than len bytes, possibly 0, when fewer are queued.
		/// </summary>
		public int Read(byte[] b, int off, int len) {
			lock(fifo) {
				len = Math.Min(len, fifo.Count);
				for (int i=0; i<len; i++) {
					b[off++] = fifo.Dequeue();
				}
				return len;
			}
		}
		
		public int Available() {
			int result = 0;
			lock(fifo) {
				result = fifo.Count;
			}
			return result;
		}
		
		public void write(byte[] b, int len) {
			lock(fifo) {
				for (int i=0; i<len; i++) {
					fifo.Enqueue(b[i]);
				}
			}
		}
	}
}
