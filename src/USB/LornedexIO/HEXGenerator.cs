/*
 * Turns an array of 16-bit words into Intel HEX text held in memory. GetIntelHEX opens a
 * memory-backed writer and passes it to writeSector, then adds the end-of-file record. writeSector
 * emits one extended-address record and then data records of up to 8 words. With skipBlanks set,
 * -1 words are left out and every 0 word starts a new record. Each record's checksum is built by
 * computeCheckSum from its hex text, and getNdigitHEX pads or cuts every field to a fixed width.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace USB.LornedexIO
{
    public class HEXGenerator
    {
        //****************************   Write HEX file Functions **********************//
        private static int HexValue(char hex)
        {
            // Parses one hex digit in either case; any other character gives 0 and raises no
            // error.
            switch (hex)
            {
                case '0':
                    return 0;
                case '1':
                    return 1;
                case '2':
                    return 2;
                case '3':
                    return 3;
                case '4':
                    return 4;
                case '5':
                    return 5;
                case '6':
                    return 6;
                case '7':
                    return 7;
                case '8':
                    return 8;
                case '9':
                    return 9;
                case 'a':
                case 'A':
                    return 10;
                case 'b':
                case 'B':
                    return 11;
                case 'c':
                case 'C':
                    return 12;
                case 'd':
                case 'D':
                    return 13;
                case 'e':
                case 'E':
                    return 14;
                case 'f':
                case 'F':
                    return 15;
                default:
                    return 0;
            }
        }



        /// <summary>
        /// Adds each two-character pair as one byte, negates the sum and keeps the low byte. For
        /// "00000001" the sum is 1 and (-1) &amp; 0xff = 0xFF, which gives the end record
        /// ":00000001FF". The input needs an even length, because i + 1 is read for every pair.
        /// </summary>
        private static string computeCheckSum(string sumOf)
        {
            int sum = 0;
            for (int i = 0; i < sumOf.Length; i += 2)
            {
                sum += 16 * HexValue(sumOf[i]) + HexValue(sumOf[i + 1]);
            }
            sum = (-sum) & 0xff;
            return getNdigitHEX(sum, 2);
        }

        /// <summary>
        /// Data records double DataLength and StartAddress, turning word counts and word indices
        /// into byte counts and byte addresses. Example: 8 words at word 4 give the header "10"
        /// "0008" "00".
        /// </summary>
        private static void writeLine(StreamWriter p, int StartAddress, int DataLength, string Data, bool eof)
        {
            if (eof)
            {
                p.WriteLine(":00000001FF");
            }
            else
            {
                string data = getNdigitHEX(DataLength * 2, 2) + getNdigitHEX(StartAddress * 2, 4) + "00" + Data;
                p.WriteLine(":" + data + computeCheckSum(data));
            }
        }

        /// <summary>
        /// Writes the low byte first and then the high byte, so 0x1234 becomes "3412". A blank word
        /// (-1) is written as "0000".
        /// </summary>
        private static string hexLowHighHEX(int hexValue)
        {
          if (hexValue == -1)
            hexValue = 0;
          return getNdigitHEX(hexValue, 2) + getNdigitHEX(hexValue >> 8, 2);
        }

        /// <summary>
        /// Keeps only the rightmost digits, so values too wide for the field are cut to their low
        /// digits (0x1234 with 2 digits gives "34"). The six-zero prefix pads up to 6 digits.
        /// </summary>
        public static string getNdigitHEX(int i, int digits)
        {
          string strDigit = "000000" + i.ToString("X").ToUpperInvariant();
          return strDigit.Substring(strDigit.Length - digits);
        }

        /// <summary>
        /// Writes a type 04 record that carries bits 16 and up of startAddress as a 4-digit field.
        /// </summary>
        private static void writeSectorRecord(int startAddress, StreamWriter p)
        {
            string baseAddress = "0000";
            baseAddress = baseAddress + (startAddress >> 16).ToString("X").ToUpperInvariant();
            baseAddress = baseAddress.Substring(baseAddress.Length - 4);
            string data = "02000004" + baseAddress;
            p.WriteLine(":" + data + computeCheckSum(data));
        }

        /// <summary>
        /// startAddress is only used for the 04 record. After that it holds the index of the first
        /// word of the current chunk, counted from 0.
        /// </summary>
        private static void writeSector(int[] hex, int startAddress, int len, StreamWriter p, bool skipBlanks)
        {
            int chunkLength = 0;
            StringBuilder sbChunk = null;
            writeSectorRecord(startAddress, p);
            for (int i = 0; i < len; ++i)
            {
                // Flushes when 8 words are buffered. With skipBlanks, it also flushes before any 0
                // or -1 word if a chunk is open, so a 0 word always begins a fresh record.
                if (chunkLength == 8 || (skipBlanks && (hex[i] == 0 || hex[i] == -1) && chunkLength > 0))
                {
                    writeLine(p, startAddress, chunkLength, sbChunk.ToString(), false);
                    chunkLength = 0;
                    sbChunk = null;
                }
                ++chunkLength;
                // A blank word is dropped. The flush above has already cleared sbChunk, so
                // resetting the count keeps the next word from joining a stale chunk.
                if ((hex[i] == -1) && skipBlanks)
                    chunkLength = 0;
                else
                {
                    if (sbChunk == null)
                    {
                        sbChunk = new StringBuilder();
                        startAddress = i;
                    }
                    sbChunk.Append(HEXGenerator.hexLowHighHEX(hex[i]));
                }
            }
            if (chunkLength > 0)
                writeLine(p, startAddress, chunkLength, sbChunk.ToString(), false);
        }

        /// <summary>
        /// Disposing the writer flushes it into ms. MemoryStream.ToArray still returns the contents
        /// after the stream is disposed, so the read after Dispose works.
        /// </summary>
        public static string GetIntelHEX(int[] hex, int baseAddress, int len)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter writer = new StreamWriter(ms);
            writeSector(hex, baseAddress, len, writer, true);
            writeLine(writer, 0, 0, "", true);
            writer.Dispose();
            ms.Dispose();
            return Encoding.UTF8.GetString(ms.ToArray());
        }
    }
}
