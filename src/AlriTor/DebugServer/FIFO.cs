/*
 * Byte queue that receives incoming chunks at _writePos and hands them out as UTF-8 strings or
 * single bytes from _readPos. Mark records a read position that Rollback returns to, so a caller
 * can undo reads of an incomplete message. Before a write runs out of room, EnsureCapacity
 * compacts the consumed bytes away, keeping everything from the mark or read position onward. It
 * grows the array only when compacting does not free enough space.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace AlriTor.DebugServer {
    [ComVisible(true)]
    public class FIFO {

        private int _readPos = 0;
        private int _writePos = 0;
        private int _mark = 0;
        private byte[] _buffer;

        public FIFO() {

            _buffer = new byte[100000];
        }

        public void Mark() {

            _mark = _readPos;
        }

        public void Rollback() {

            _readPos = _mark;

            // When rolling back leaves nothing unread, both positions return to 0 so later writes
            // start at the front of the array.
            if (_readPos == _writePos) {

                _readPos = 0;
                _writePos = 0;
            }
        }

        public void Write(byte[] buf, int pos, int len) {

            EnsureCapacity(len);

            Array.Copy(buf, pos, _buffer, _writePos, len);
            _writePos += len;
        }

        private void EnsureCapacity(int len) {

            lock (_buffer) {

                if (len <= _buffer.Length - _writePos) {

                    return;
                }

                // Bytes before the smaller of mark and read position can never be read or rolled
                // back to again, so they can be dropped.
                int start = Math.Min(_mark, _readPos);

                if (start > 0) {

                    int used = _writePos - start;

                    // With length 100000, mark 80000, read 90000, write 99000 and len 5000, bytes
                    // 80000 to 98999 move to the front. The positions become 0, 10000 and 19000,
                    // leaving 81000 free, so no growth is needed.
                    Array.Copy(_buffer, start, _buffer, 0, used);
                    _mark -= start;
                    _readPos -= start;
                    _writePos = used;
                }

                if (len > _buffer.Length - _writePos) {

                    // The new size is at least double the old one, or exactly enough for the
                    // pending write if that is larger.
                    byte[] larger = new byte[Math.Max(_buffer.Length * 2, _writePos + len)];
                    Array.Copy(_buffer, larger, _writePos);
                    _buffer = larger;
                }
            }
        }

        public int Available {

            get {

                return _writePos - _readPos;
            }
        }

        public string ReadString(int len) {

            string str = Encoding.UTF8.GetString(_buffer, _readPos, len);

            IncrementReadPos(len);

            return str;
        }

        private void IncrementReadPos(int len) {

            lock (_buffer) {

          _readPos += len;
            }
        }

        public string ReadAvailable() {

            int len = Available;

            string str = Encoding.UTF8.GetString(_buffer, _readPos, len);

            IncrementReadPos(len);

            return str;
        }

        public string ReadUntil(byte terminator) {

            int t = Find(terminator);

            if (t == -1) {

                return null;
            } else {

                // Find returns an absolute array index, so subtracting _readPos gives the length
                // of the text before the terminator.
                int len = t - _readPos; 
                string str = Encoding.UTF8.GetString(_buffer, _readPos, len);

                // The extra 1 consumes the terminator too, so it never shows up at the start of
                // the next read.
                IncrementReadPos(len + 1);

                return str;
            }
        }

        public int Find(byte terminator) {

            int avail = Available;

            int ptr = _readPos;

            for (int i = 0; i < avail; i++) {

                if (_buffer[ptr] == terminator) {

                    return ptr;
                }

                ptr++;
            }

            return -1;
        }

        public char ReadChar() {

            return (char) ReadByte();
        }

        public byte ReadByte() {

            return _buffer[_readPos++];
        }
    }
}
