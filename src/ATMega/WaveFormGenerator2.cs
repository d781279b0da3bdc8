/*
 * Declares the per-tick contract shared by timer waveform generators and decodes the two compare
 * output mode fields packed into TCCR2A.
 */
using System;
using garvalin;

namespace ATMega
{
    abstract class WaveFormGenerator2
    {
        public abstract void Tick(Byte TCCR2A,
            ref Byte TCCR2B, ref Byte TCNT2, Byte OCR2A_DB,
            Byte OCR2B_DB, ref Byte OCR2A,
            ref Byte OCR2B, ref Byte TIFR2,
            ref PowerLevel OC2A, out Boolean OC2AChanged,
            ref PowerLevel OC2B, out Boolean OC2BChanged);
        protected static Int32 GetCompareOutPutMatchA(Byte TCCR2A)
        {
            // Shifting a byte right by 6 leaves only its top two bits, so the result is always 0
            // to 3.
            return TCCR2A >> 6;
        }
        protected static Int32 GetCompareOutPutMatchB(Byte TCCR2A)
        {
            // For example, TCCR2A = 0x50 gives 1 here, and 1 from the channel A decoder.
            return (TCCR2A >> 4) & 3;
        }
    }
}
