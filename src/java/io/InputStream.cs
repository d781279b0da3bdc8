using System.Runtime.InteropServices;

namespace java.io {
	[ComVisible(true)]
public abstract class InputStream {
		public abstract int read();

		public virtual int read(byte[] b) {
            return read(b, 0, b.Length);
		}
		/// <summary>
		/// Always reports len as read, even when read() returns -1; in that case 0xFF is stored as
		/// the byte.
		/// </summary>
		public virtual int read(byte[] b, int off, int len) {
            int i = 0;
            while (i < len) {
                b[off++] = (byte)this.read();
                i++;
            }
			return len;
		}

		/// <summary>
		/// skip returns 0, and available returns -1, unless a subclass overrides them.
		/// </summary>
		public virtual long skip(long n) {
			return 0;
		}

		public virtual int available() {
			return -1;
		}

		public virtual void close() {}

		public virtual void reset() {}

		public InputStream(){}
	}
}
