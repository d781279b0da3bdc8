/*
 * Presents a pair of .NET streams as an Arduino-style file: reads come from inStream and writes go
 * to outStream. When inStream is null, read-side calls return -1, and when outStream is null
 * nothing is written. The size is fixed at construction as the bytes then left in inStream. pos is
 * a single counter that reads and writes both advance and seek sets outright. Stream errors are
 * caught and become -1 or no effect.
 */
using System;
using System.IO;
using System.Net.Sockets;
using lornedex.compatibility.arduino;
using System.Runtime.InteropServices;

namespace lornedex.compatibility.arduino
{
    [ComVisible(true)]
    public class File : PrintFormatter
    {
        internal System.IO.Stream inStream, outStream;
    
        internal int size_Renamed_Field;

        internal int pos;

        public File()
        {
        }

        public File(System.IO.Stream inStream, System.IO.Stream outStream)
        {
            this.inStream = inStream;
            this.outStream = outStream;
            // Captured once, so later reads or writes never change size(); a null or non-seekable
            // inStream gives -1.
            size_Renamed_Field = available();
        }

        public virtual int available()
        {
            try
            {
                if (inStream != null)
                {
                    // Bytes remaining from the current position, e.g. length 100 at position 40
                    // gives 60.
                    long len = inStream.Length - inStream.Position;
                    return (int)len;
                }
            }
            catch (System.Exception)
            {
            }
            // -1 covers both a missing inStream and a stream whose length or position cannot be
            // read.
            return - 1;
        }

        public virtual void close()
        {
            try
            {
                if (inStream != null)
                {
                    inStream.Close();
                }
                if (outStream != null)
                {
                    outStream.Close();
                }
            }
            catch (System.Exception)
            {
            }
        }

        public virtual void flush()
        {
            try
            {
                if (outStream != null)
                {
                    outStream.Flush();
                }
            }
            catch (System.Exception)
            {
            }
        }

        public virtual int peek()
        {
            int result = - 1;
            try
            {
                if (inStream == null)
                {
                    return - 1;
                }
                else
                {
                    return result;
                }
            }
            catch (System.Exception)
            {
            }
            return result;
        }

        public virtual int read()
        {
            try
            {
                if (inStream == null)
                {
                    return - 1;
                }

                // Returning on a zero remainder, before pos++, keeps pos from counting a read that
                // yields nothing.
                long remaining = inStream.Length - inStream.Position;
                if ((int)remaining == 0)
                {
                    return - 1;
                }

                // pos advances before the read, so it counts every byte requested here.
                pos ++;
                return inStream.ReadByte();
            }
            catch (System.Exception)
            {
            }
            return - 1;
        }

        public virtual void write(int v)
        {
            try
            {
                if (outStream != null)
                {
                    // Only the low byte of v is written: 256 writes 0.
                    outStream.WriteByte((byte)v);
                }
                // pos advances even without an outStream, as long as no exception occurred.
                pos ++;
            }
            catch (System.Exception)
            {
            }
        }

        public override void write(byte[] buf, int offset, int len)
        {
            try
            {
                if (outStream != null)
                {
                    // Data is written from buf[offset].
                    outStream.Write(buf, offset, len);
                    // Unlike write(int), pos moves only when there is an outStream and the write
                    // succeeded.
                    pos += len;
                }
            }
            catch (System.Exception)
            {
            }
        }

        public virtual int size()
        {
            return this.size_Renamed_Field;
        }

        public virtual int position()
        {
            return pos;
        }

        public virtual void seek(int seekPos)
        {
            try
            {
                if (inStream != null)
                {
                    // Seeks to seekPos from the start of the stream, matching pos taken as absolute.
                    long delta = inStream.Seek(seekPos, SeekOrigin.Begin);
                    // pos is set only after the seek succeeds; the position of outStream is left
                    // untouched.
                    this.pos = seekPos;
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
