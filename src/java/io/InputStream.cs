using System.Runtime.InteropServices;

namespace java.io {
	[ComVisible(true)]
public abstract class InputStream {
		public abstract int read();

		public virtual int read(byte[] b) {
            return read(b, 0, b.Length);
		}
		/// <summary>
		/// Reads up to len bytes and reports the number read, or -1 if read() returns -1 before
		/// any byte is stored.
		/// </summary>
		public virtual int read(byte[] b, int off, int len) {
            int i = 0;
            while (i < len) {
                int c = this.read();
                if (c == -1) {
                    return i == 0 ? -1 : i;
                }
                b[off++] = (byte)c;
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
