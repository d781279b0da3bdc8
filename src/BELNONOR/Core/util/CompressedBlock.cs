/*
 * Writes little-endian Int32s, length-prefixed byte arrays and UTF-8 strings through a Deflate
 * stream into memory, then ToBlock closes it once and returns Base64 text followed by an
 * eight-hex-digit hash of that text. The string constructor reverses this by checking the hash and
 * opening a decompressing stream. Reads must follow the same order as the writes.
 */
using System;
using System.Text;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using Ionic.Zlib;
using com.solvaria.interfaces;
using System.Windows.Forms;

namespace BELNONOR.Core.util
{
    public class CompressedBlock
    {
        private System.IO.MemoryStream s;
        private Ionic.Zlib.DeflateStream c;

        public CompressedBlock()
        {
            s = new System.IO.MemoryStream();
            this.c = new Ionic.Zlib.DeflateStream(s, Ionic.Zlib.CompressionMode.Compress);
        }

        public CompressedBlock(String binary64)
        {
            try
            {
                if (binary64.EndsWith("\r\n") && binary64.StartsWith("1"))
                {
                    // Strips a leading "1" and the trailing CRLF, so "1ABC\r\n" becomes "ABC".
                    binary64 = binary64.Substring(1, binary64.Length - 3);
                }
                String b64part = binary64.Substring(0, binary64.Length - 8);
                // HexNumber parsing wraps to negative, so "FFFFFFFF" gives -1, matching what
                // ToString("X8") writes for a negative hash.
                int checksum = int.Parse(binary64.Substring(binary64.Length - 8), System.Globalization.NumberStyles.HexNumber);
                // On a mismatch s stays null and IsValid reports false without an exception.
                if (checksum == b64part.GetHashCode())
                {
                    byte[] b = Convert.FromBase64String(b64part);
                    s = new System.IO.MemoryStream(b);
                    this.c = new Ionic.Zlib.DeflateStream(s, Ionic.Zlib.CompressionMode.Decompress);
                }
            }
            catch (Exception)
            {
                // Any parse or Base64 failure also leaves the block invalid.
                s = null;
                this.c = null;
            }
        }

        public int ReadInt32()
        {
            return this.c.ReadByte() +
                (this.c.ReadByte() << 8) +
                (this.c.ReadByte() << 16) +
                (this.c.ReadByte() << 24);
        }

        public void WriteInt32(int l)
        {
            this.c.WriteByte((byte)(l & 0xFF));
            this.c.WriteByte((byte)((l >> 8) & 0xFF));
            this.c.WriteByte((byte)((l >> 16) & 0xFF));
            this.c.WriteByte((byte)((l >> 24) & 0xFF));
        }

        public void WriteByteArray(byte[] buffer)
        {
            WriteInt32(buffer.Length);
            this.c.Write(buffer, 0, buffer.Length);
        }

        public String ReadString()
        {
            byte[] b = ReadByteArray();
            return Encoding.UTF8.GetString(b, 0, b.Length);
        }

        public void WriteString(String s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s);
            WriteByteArray(b);
        }

        public byte[] ReadByteArray()
        {
            int length = ReadInt32();
            if (length < 0)
            {
                throw new System.IO.InvalidDataException();
            }
            using (System.IO.MemoryStream m = new System.IO.MemoryStream())
            {
                // The buffer is capped at 81920 bytes, so a large declared length is read in
                // chunks.
                byte[] buffer = new byte[Math.Min(length, 81920)];
                int remaining = length;
                while (remaining > 0)
                {
                    int n = this.c.Read(buffer, 0, Math.Min(remaining, buffer.Length));
                    // A read returning zero means the data ended before the declared length.
                    if (n <= 0)
                    {
                        throw new System.IO.InvalidDataException();
                    }
                    m.Write(buffer, 0, n);
                    remaining -= n;
                }
                return m.ToArray();
            }
        }

        public String ToBlock()
        {
            // Disposing the deflate stream flushes the last compressed bytes; the MemoryStream's
            // ToArray still works after its own disposal.
            this.c.Dispose();
            s.Dispose();
            String binary64 = Convert.ToBase64String(s.ToArray());
            int checksum = binary64.GetHashCode();
            return binary64 + checksum.ToString("X8");
        }

        public bool IsValid
        {
            get
            {
                return s != null;
            }
        }
    }
}
