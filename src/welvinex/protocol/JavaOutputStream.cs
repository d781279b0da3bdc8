/*
 * Buffers outgoing bytes in a growable array under a lock until write(Stream) copies them out and
 * resets the position. SocketClient's loop calls that drain, so the protocol writers never touch
 * the network.
 */
using System;
using System.IO;

namespace welvinex.protocol
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class JavaOutputStream
	{
		private byte[] buf;
		private int pos;
		private readonly object sync = new object();
		
		public JavaOutputStream() {
			this.buf = new byte[1000];	
		}
		
		public void write(int b) {
			lock (sync) {
				ensure(1);
				buf[pos++] = (byte)(b & 0xFF);
			}
		}
		
		public void write(byte[] ba) {
			lock (sync) {
				ensure(ba.Length);
				foreach (byte b in ba) {
					buf[pos++] = (byte)(b & 0xFF);
				}
			}
		}
		
		public void write(string c) {
			lock (sync) {
				ensure(c.Length);
				for (int i = 0; i < c.Length; i++) {
					// Each char is cast to a byte, keeping only its low 8 bits.
					buf[pos++] = (byte)c[i];
				}
			}	
		}	

		public void flush() {
		}

		private void ensure(int extra) {
			if (pos + extra > buf.Length) {
				// Growth at least doubles: with 1000 bytes, 990 used and 20 more needed, the
				// buffer becomes 2000.
				Array.Resize(ref buf, Math.Max(buf.Length * 2, pos + extra));
			}
		}
		
		public void write(Stream s) {
			if (pos != 0) {
				lock (sync) {
					s.Write(buf, 0, pos);
					pos = 0;
				}
			}	
		}		
	}
}
