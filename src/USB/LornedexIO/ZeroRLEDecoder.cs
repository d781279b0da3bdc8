/*
 * Expands a zero run-length stream: a 0x00 byte plus the next byte as a count stand for that many
 * zero bytes, and any other byte is copied. E.g. 05 00 03 07 decodes to 05 00 00 00 07. The
 * pending-zero flag survives between calls, so a pair split across two chunks still decodes.
 */
using System.Diagnostics;

namespace USB.LornedexIO
{
	public class ZeroRLEDecoder
    {
        private bool lastWasZero;
        private int zeros;
        private int nonZeros;
        Stopwatch timer;

        public ZeroRLEDecoder()
        {
            timer = Stopwatch.StartNew();
        }
        long mark = -1;
        /// <summary>
        /// decoded needs room for up to 255 bytes per count byte; returns the number of bytes
        /// written.
        /// </summary>
        public int decodeStream(byte[] encoded, int readPos, int encodedLen, byte[] decoded)
        {
            int decodedLen = 0;
            if (mark == -1)
                mark = timer.ElapsedMilliseconds + 1000;
            while (encodedLen > 0)
            {
                int v = encoded[readPos++] & 0xFF;
                encodedLen--;
                if (lastWasZero)
                {
                    for (int i = 0; i < v; i++)
                    {
                        decoded[decodedLen++] = (byte)0;
                        zeros++;
                    }
                    lastWasZero = false;
                }
                else if (v == 0)
                {
                    lastWasZero = true;
                }
                else
                {
                    decoded[decodedLen++] = (byte)v;
                    nonZeros++;
                }
            }
            if (timer.ElapsedMilliseconds > mark)
            {
                mark += 1000;
            }
            return decodedLen;
        }
    }
}
