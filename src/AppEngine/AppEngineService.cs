/*
 * Shared base for services that exchange gzip-compressed binary messages over HTTP and report the
 * outcome through a one-byte response code. Integers travel as four big-endian bytes, and strings
 * as UTF-8 bytes preceded by their byte count. The base ConvertHEX overloads only return -1. A
 * derived service builds the request, posts it and stores the first reply byte in reponseCode_. It
 * then fills _Hex on success, or exceptionMessages through ParseException on an error reply, and
 * callers read these back through ResponseCode, Program and ExceptionErrors.
 */
using System.IO;
using Ionic.Zlib;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using com.solvaria.interfaces;

namespace AppEngine
{
    public class AppEngineService : IAppEngine
    {
		protected string _Hex;

		public virtual int ConvertHEX(string HexSource, string token, string licenses, string accessToken)
		{
			return -1;
		}
		
		public virtual int ConvertHEX(string licenses, string token, int counter, List<byte[]> blocks)
		{
			return -1;
		}
		
		
		public string Program
		{
			get { return _Hex; }
			set { _Hex = value; }
		}
		/// <summary>
		/// Compared against the first decompressed byte of a service reply.
		/// </summary>
		public const int RESPONSE_OK = 1;
        public const int RESPONSE_EXCEPTION_ERRORS = 2;
		public const int RESPONSE_UNLICENSED = 3;
		
		protected string exceptionMessages;
		protected int reponseCode_;
		
		public int ResponseCode {
			get { return reponseCode_; }
		}

        public string ExceptionErrors
        {
            get { return exceptionMessages; }
        }

        /// <summary>
        /// The error payload is a big-endian length followed by that many UTF-8 bytes, and the
        /// decoded text replaces any earlier message.
        /// </summary>
        protected void ParseException(Stream o)
        {
            int length = ReadInt32(o);

            byte[] raw = ReadBlock(o, length);

            exceptionMessages = Encoding.UTF8.GetString(raw, 0, raw.Length);
        }

        /// <summary>
        /// Loops because Read may return fewer bytes than asked; a length of 0 yields an empty
        /// array, and a stream that ends early throws.
        /// </summary>
        private byte[] ReadBlock(Stream o, int len)
        {
            if (len < 0)
                throw new InvalidDataException("Invalid block length: " + len);
            MemoryStream result = new MemoryStream();
            byte[] buffer = new byte[8192];
            while (len > 0)
            {
                int rlen = o.Read(buffer, 0, System.Math.Min(buffer.Length, len));
                if (rlen <= 0)
                    throw new EndOfStreamException();
                result.Write(buffer, 0, rlen);
                len -= rlen;
            }
            return result.ToArray();
        }

        private byte[] encodeRequestRaw(string JavaClassName, string source, string token, string licenses)
		{
			MemoryStream mem = new MemoryStream();
			GZipStream gzip = new GZipStream(mem, CompressionMode.Compress);
			WriteASCIIString(gzip, token);
            WriteASCIIString(gzip, licenses);
			WriteASCIIString(gzip, JavaClassName );
			WriteASCIIString(gzip, source );
			gzip.Close ();

			return mem.ToArray ();
		}
		
		protected int ReadInt32 (Stream o)
		{
			// Big-endian: the bytes 00 00 01 02 give 258.
			return (((((o.ReadByte () << 8) + o.ReadByte ()) << 8) + o.ReadByte ()) << 8) + o.ReadByte ();
		}
		
		protected void WriteInt32 (Stream o, int int32)
		{
			o.WriteByte ((byte)((int32 >> 24) & 0xFF));
			o.WriteByte ((byte)((int32 >> 16) & 0xFF));
			o.WriteByte ((byte)((int32 >> 8) & 0xFF));
			o.WriteByte ((byte)(int32 & 0xFF));
		}
		
		protected void WriteASCIIString (Stream o, string s)
		{
			WriteByteArray (o, System.Text.Encoding.UTF8.GetBytes (s));
		}
		
		protected void WriteByteArray (Stream o, byte[] b)
		{
			WriteInt32 (o, b.Length);
			o.Write (b, 0, b.Length);
		}
		
		protected void WriteBytes (Stream o, byte[] b)
		{
			o.Write (b, 0, b.Length);
		}
	}
}
