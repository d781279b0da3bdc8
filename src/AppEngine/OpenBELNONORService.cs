using System.IO;
using System.Net;
using Ionic.Zlib;
using BELNONOR.CLOUD.Azure;
namespace AppEngine
{
	/// <summary>
	/// Net mapping: sends the link dump of UIState.ResolveOpenBELNONOR and returns the connected
	/// nets in the form OpenBELNONORModel.Resolve reads (groups of a 24-bit count, then per pin a
	/// 24-bit component, 24-bit pin and a length-prefixed name).
	/// </summary>
	public class OpenBELNONORService : AppEngineService
	{
		/// <summary>
		/// Field order is the request format: token, then licenses, then the link dump, all in one
		/// gzip stream.
		/// </summary>
		private byte[] encodeRequestRaw(byte[] links, string token, string licenses)
		{
			MemoryStream mem = new MemoryStream();
			GZipStream gzip = new GZipStream(mem, CompressionMode.Compress);
			WriteASCIIString(gzip, token);
			WriteASCIIString(gzip, licenses );
			WriteByteArray(gzip, links );
			// Closing the gzip stream flushes the last compressed block and the trailer. ToArray
			// still works on the closed MemoryStream.
			gzip.Close ();

			return mem.ToArray ();
		}

		public byte[] MapOpenBELNONOR(byte[] links, string token, string licenses, string accessToken)
		{
			byte[] payload = encodeRequestRaw (links, token, licenses);
			byte[] response = null;
			string url = ServiceHost.Url("http://services.example/OpenBELNONOR");

			// Without an access token the payload is posted straight to the service URL; with one
			// it goes through OpenVBBAPI.Map.
			if (accessToken == null) {
				response = new WebClient ().UploadData (url, payload);
			} else {
				response = OpenVBBAPI.Map (accessToken, payload);
			}
			byte[] model = null;
			GZipStream gzipstream = new GZipStream (new MemoryStream (response), CompressionMode.Decompress);
			// The first decompressed byte is the response code. An empty response reads as -1 and
			// ends in the failure below.
			reponseCode_ = gzipstream.ReadByte ();
			if (reponseCode_ == AppEngineService.RESPONSE_OK) {
				// On success a length from ReadInt32 comes before the model bytes.
				model = ReadBlock (gzipstream, ReadInt32 (gzipstream));
			} else if (reponseCode_ == AppEngineService.RESPONSE_EXCEPTION_ERRORS) {
				ParseException (gzipstream);
			}
			gzipstream.Close ();
			// Any code other than OK leaves model null, so error replies and unknown codes both
			// end in a WebException.
			if (model == null)
				throw new WebException ("Net mapping failed (" + reponseCode_ + "): " + exceptionMessages);
			return model;
		}

		private byte[] ReadBlock (Stream o, int len)
		{
			// A negative length means a corrupt header, so it is rejected before any read.
			if (len < 0)
				throw new InvalidDataException ("Invalid block length: " + len);
			MemoryStream result = new MemoryStream ();
			byte[] buffer = new byte[8192];
			while (len > 0) {
				// Read may return fewer bytes than asked for, so the loop runs until len reaches
				// 0. A length of 0 gives an empty array.
				int rlen = o.Read (buffer, 0, System.Math.Min (buffer.Length, len));
				// A stream that ends early throws rather than returning a short block.
				if (rlen <= 0)
					throw new EndOfStreamException ();
				result.Write (buffer, 0, rlen);
				len -= rlen;
			}
			return result.ToArray ();
		}
	}
}
