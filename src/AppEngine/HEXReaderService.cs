/*
 * Sends HEX source to a reader service and decodes a successful reply into an array of 16-bit
 * words exposed by Program. The request goes by direct HTTP post, or through OpenVBBAPI.ReadHex
 * when an access token is given.
 */
using System.IO;
using System.Net;
using Ionic.Zlib;
using BELNONOR.CLOUD.Azure;
namespace AppEngine
{
	public class HEXReaderService : AppEngineService
	{
		private int[] program_;
		
		private byte[] encodeRequestRaw(string source, string token, string licenses)
		{
			MemoryStream mem = new MemoryStream();
			GZipStream gzip = new GZipStream(mem, CompressionMode.Compress);
			WriteASCIIString(gzip, token);
			WriteASCIIString(gzip, licenses );
			WriteASCIIString(gzip, source );
			gzip.Close ();

			return mem.ToArray ();
		}

		/// <summary>
		/// Hides the base string Program, so through an AppEngineService reference callers get _Hex
		/// instead.
		/// </summary>
		public int[] Program { get { return program_; } }

		/// <summary>
		/// Declared without override, so it hides the base overload and is reached only through a
		/// HEXReaderService reference.
		/// </summary>
		public int ConvertHEX(string HexSource, string token, string licenses, string accessToken)
		{
			byte[] payload = encodeRequestRaw (HexSource, token, licenses);
			byte[] response = null;
			string url = ServiceHost.Url("http://services.example/BELNONORHex");

			if (accessToken == null) {
				response = new WebClient ().UploadData (url, payload);
			} else {
				response = OpenVBBAPI.ReadHex (accessToken, payload);
			}  
			GZipStream gzipstream = new GZipStream (new MemoryStream (response), CompressionMode.Decompress);
			// ReadByte gives -1 on an empty reply, which matches no known code and is returned as
			// is.
			reponseCode_ = gzipstream.ReadByte ();
			if (reponseCode_ == AppEngineService.RESPONSE_OK) {
				int len = ReadInt32 (gzipstream);
				byte[] raw = ReadBlock (gzipstream, len);
				// Bytes are paired little-endian: the raw bytes 34 12 become 0x1234, and an odd
				// trailing byte is dropped.
				len = len / 2;
				program_ = new int[len];
				for (int i=0; i<len; i++) {
					program_ [i] = (raw [2 * i + 1] << 8) + raw [2 * i];
				}
			} else if (reponseCode_ == AppEngineService.RESPONSE_EXCEPTION_ERRORS) {
				ParseException (gzipstream);
			}
			gzipstream.Close ();
			return reponseCode_;

		}

		private byte[] ReadBlock (Stream o, int len)
		{
			if (len < 0)
				throw new InvalidDataException ("Invalid block length: " + len);
			MemoryStream result = new MemoryStream ();
			byte[] buffer = new byte[8192];
			while (len > 0) {
				int rlen = o.Read (buffer, 0, System.Math.Min (buffer.Length, len));
				if (rlen <= 0)
					throw new EndOfStreamException ();
				result.Write (buffer, 0, rlen);
				len -= rlen;
			}
			return result.ToArray ();
		}
	}
}
