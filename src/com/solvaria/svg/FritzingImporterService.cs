/*
 * Converts SVG content through two remote endpoints: a plain SVG import, and a Fritzing import
 * that also sends connector names. Each request is a gzip stream of the token, licenses, an
 * optional connector list and the SVG text. The reply is a gzip stream holding one length-prefixed
 * ASCII string, from which bare <svg> and </svg> tags are removed. An empty reply yields a red 28
 * by 28 rectangle instead. The class keeps its own copies of the stream helpers, and unlike
 * AppEngineService it encodes strings as ASCII.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using Ionic.Zlib;
using System.IO;
namespace com.solvaria.svg
{
	public class FritzingImporterService
	{
		private byte[] encodeRequestRaw(string[] connectors, string svg, string token, string licenses)
		{
			MemoryStream mem = new MemoryStream();
			GZipStream gzip = new GZipStream(mem, CompressionMode.Compress);
			WriteASCIIString(gzip, token);
            WriteASCIIString(gzip, licenses);
            // A null array writes nothing, not even a count, so the ImportSVG request has no count
            // field, while an empty array writes a count of 0.
            if(connectors != null)
            {
                int len = connectors.Length;
                WriteInt32(gzip, len);
                for(int i=0;i<len;i++)
                {
                    WriteASCIIString(gzip, connectors[i]);
                }
            }
			WriteASCIIString(gzip, svg );
			gzip.Close();

			return mem.ToArray ();
		}

		private int ReadInt32 (Stream o)
		{
			return (((((o.ReadByte () << 8) + o.ReadByte ()) << 8) + o.ReadByte ()) << 8) + o.ReadByte ();
		}

		private byte[] ReadBlock (Stream o, int len)
		{
			if (len < 0)
				throw new InvalidDataException ("Invalid block length: " + len);
			MemoryStream result = new MemoryStream ();
			byte[] buffer = new byte[8192];
			while (len > 0) {
				int rlen = o.Read (buffer, 0, Math.Min (buffer.Length, len));
				if (rlen <= 0)
					throw new EndOfStreamException ();
				result.Write (buffer, 0, rlen);
				len -= rlen;
			}
			return result.ToArray ();
		}
		
		private void WriteInt32 (Stream o, int int32)
		{
			o.WriteByte ((byte)((int32 >> 24) & 0xFF));
			o.WriteByte ((byte)((int32 >> 16) & 0xFF));
			o.WriteByte ((byte)((int32 >> 8) & 0xFF));
			o.WriteByte ((byte)(int32 & 0xFF));
		}
		
		private void WriteASCIIString (Stream o, string s)
		{
			// The ASCII encoder replaces characters outside ASCII with '?', and the prefix is the
			// byte count.
			byte[] raw = System.Text.Encoding.ASCII.GetBytes (s);
			WriteInt32 (o, raw.Length);
			o.Write (raw, 0, raw.Length);
		}
		
		public string ImportSVG (string svgXml, string token, string licenses)
		{
			byte[] req = encodeRequestRaw (null, svgXml, token, licenses);
			byte[] response = null;
			string url = AppEngine.ServiceHost.Url("http://services.example/VBBSVG");
			response = new WebClient ().UploadData (url, req);
			if (response.Length != 0) {
				GZipStream gzipstream = new GZipStream (new MemoryStream (response), CompressionMode.Decompress);
				byte[] svg = ReadBlock (gzipstream, ReadInt32 (gzipstream));
				// Only the exact tags <svg> and </svg> are removed; an opening tag with attributes
				// stays in the result.
				return System.Text.Encoding.ASCII.GetString (svg).Replace ("<svg>", "").Replace ("</svg>", "");
			}
			return "<rect x=\"0\" y=\"0\" width=\"28\" height=\"28\" fill=\"red\" />";

		}

		public string ImportFritzing(string svgXml, string[] connectorNames, string token, string licenses)
		{
            byte[] response = null;
            byte[] req = encodeRequestRaw (connectorNames, svgXml, token, licenses);
            response = new WebClient ().UploadData (AppEngine.ServiceHost.Url("http://services.example/BELNONORFritzing"), req);
            if (response.Length != 0) {
            	GZipStream gzipstream = new GZipStream (new MemoryStream (response), CompressionMode.Decompress);
                byte[] svg = ReadBlock (gzipstream, ReadInt32 (gzipstream));
                return System.Text.Encoding.ASCII.GetString (svg).Replace ("<svg>", "").Replace ("</svg>", "");
            }
            return "<rect x=\"0\" y=\"0\" width=\"28\" height=\"28\" fill=\"red\" />";
		}
	}
}
