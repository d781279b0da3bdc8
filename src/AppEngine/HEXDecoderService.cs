/*
 * Sends a list of blocks to the hex decode endpoint and keeps the decoded text. The request is a
 * gzip stream holding the token, licenses, counter, the 16 bytes of a GUID taken from the start of
 * the token, and then the blocks. The reply starts with a response code. On success a
 * length-prefixed UTF-8 string follows and is stored in _Hex; on error a message follows and is
 * read through ParseException.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

using Ionic.Zlib;
using System.Collections.Generic;

namespace AppEngine
{
    public class HEXDecoderService : AppEngineService
    {
        private byte[] encodeRequestRaw(string licenses, string token, int counter, List<byte[]> blocks)
        {
            MemoryStream mem = new MemoryStream();
            GZipStream gzip = new GZipStream(mem, CompressionMode.Compress);
            Guid dummy = new Guid();
            // The string form of the default GUID is 36 characters, so this is the length of any
            // formatted GUID.
            int senderLength = dummy.ToString().Length;
            WriteASCIIString(gzip, token);
            WriteASCIIString(gzip, licenses);
            WriteInt32(gzip, counter);
            // Throws if the token is shorter than 36 characters or its start does not parse as a
            // GUID.
            WriteByteArray(gzip, new Guid(token.Substring (0, senderLength)).ToByteArray()); //strip off the 36 char SenderID to get the 16 bytes of EntityID
            
            int count = blocks.Count;
            // Blocks are written back to back after their count, with no per-block length, so the
            // receiver must know the size of each block.
            WriteInt32(gzip, count);
            for (int i = 0; i < count; i++)
            {
                WriteBytes(gzip, blocks[i]);
            }
            gzip.Close();

            return mem.ToArray();
        }

        public override int ConvertHEX(string licenses, string token, int counter, List<byte[]> blocks)
        {
            byte[] payload = encodeRequestRaw(licenses, token, counter, blocks);
            string url = ServiceHost.Url("http://services.example/BELNONORDecodeHex");

			GZipStream gzipstream = new GZipStream(new MemoryStream(new WebClient().UploadData(url, payload)), CompressionMode.Decompress);
			reponseCode_ = gzipstream.ReadByte();
			if (reponseCode_ == AppEngineService.RESPONSE_OK)
			{
				int len = ReadInt32(gzipstream);
				byte[] hex = ReadBlock(gzipstream, len);
				_Hex = Encoding.UTF8.GetString(hex);
			}
            else if (reponseCode_ == RESPONSE_EXCEPTION_ERRORS)
            {
                ParseException(gzipstream);
            }
			gzipstream.Close();
			return reponseCode_;

        }

        private byte[] ReadBlock(Stream o, int len)
        {
            if (len < 0)
                throw new InvalidDataException("Invalid block length: " + len);
            MemoryStream result = new MemoryStream();
            byte[] buffer = new byte[8192];
            while (len > 0)
            {
                int rlen = o.Read(buffer, 0, Math.Min(buffer.Length, len));
                if (rlen <= 0)
                    throw new EndOfStreamException();
                result.Write(buffer, 0, rlen);
                len -= rlen;
            }
            return result.ToArray();
        }

	}
}
