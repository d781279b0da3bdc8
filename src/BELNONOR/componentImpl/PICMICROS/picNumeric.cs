/*
 * Static helpers for bit work and number formatting: single-bit test, set and clear by bit index,
 * a case-signature key for symbols, and conversions between integers and hex or binary strings.
 * The mask constants give bits 0 to 7 by value.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;

namespace belnonor.componentImpl.PICMICROS
{
    [StandardModule]
    sealed class picNumeric
    {
        public const bool BIT7_POS = false; // Left hand bit
        public const bool BIT6_POS = false;
        public const bool BIT5_POS = false;
        public const bool BIT4_POS = false;
        public const bool BIT3_POS = false;
        public const bool BIT2_POS = false;
        public const bool BIT1_POS = false;
        public const bool BIT0_POS = false; // Right hand bit
        public const int BIT7_MASK = 0x80;
        public const int BIT6_MASK = 0x40;
        public const int BIT5_MASK = 0x20;
        public const int BIT4_MASK = 0x10;
        public const int BIT3_MASK = 0x8;
        public const int BIT2_MASK = 0x4;
        public const int BIT1_MASK = 0x2;
        public const int BIT0_MASK = 0x1;

        public static bool testBit(int testByte, int bit)
        {
            return (testByte & (1 << bit)) != 0;
        }

        public static int setBit(int testByte, int bit)
        {
            return testByte | (1 << bit);
        }

        public static int clrBit(int testByte, int bit)
        {
            // Setting the bit first makes the subtraction always remove exactly that bit. The
            // ushort cast limits the result to the 16-bit unsigned range. Example: clrBit(0x0F, 2)
            // gives 0x0B.
            return (ushort)((testByte | (1 << bit)) - (1 << bit));
        }

        /// <summary>
        /// Appends one digit per character, 1 where the character equals its upper-case form (so
        /// digits and punctuation count as 1) and 0 otherwise, so "ab" gives "ab00" and "AB" gives
        /// "AB11": symbols that differ only in case get different keys.
        /// </summary>
        public static string createKey(string symbol)
        {
            string workByte = "";
            int symLen = Strings.Len(symbol);
            for (short x = 1; x <= symLen; x = (short)(x + 1))
            {
                if ((Operators.CompareString(Strings.Mid(symbol, x, 1), Strings.UCase(Strings.Mid(symbol, x, 1)), false) == 0))
                {
                    workByte = workByte + "1";
                }
                else
                {
                    workByte = workByte + "0";
                }
            }
            return symbol + workByte;
        }

        public static object Dec2HexPlaces(ref object dec, ref object places)
        {
            // Left-pads with zeros, then keeps the rightmost places characters: 255 with places 4
            // gives "00FF", while 0x1234 with places 2 is cut to "34".
            return Strings.Right(new string('0', Conversions.ToInteger(places)) + Conversion.Hex(RuntimeHelpers.GetObjectValue(dec)), Conversions.ToInteger(places));
        }

        public static string Dec2Bin(ref int dec)
        {
            string Dec2BinRet = "";
            short i = 0;
            do
            {
                // Math.Sign turns the masked bit into 0 or 1; the string is built most significant
                // bit first over 15 bits, so 5 gives "000000000000101".
                Dec2BinRet = Conversions.ToString(System.Math.Sign((1 << i) & dec)) + Dec2BinRet;
                i = (short)(i + 1);
            } while (i <= 14);
            return Dec2BinRet;
        }

        public static string Dec2BinByte(int dec)
        {
            string Dec2BinRet = "";
            short i = 0;
            do
            {
                // Same as Dec2Bin but only bits 7 to 0, so 5 gives "00000101" and higher bits are
                // dropped.
                Dec2BinRet = Conversions.ToString(System.Math.Sign((1 << i) & dec)) + Dec2BinRet;
                i = (short)(i + 1);
            } while (i <= 7);
            return Dec2BinRet;
        }

        public static int Bin2Dec(ref string binin)
        {
            int smax = Strings.Len(binin) - 1;
            int returnValue = 0;
            for (short s = 0; s <= smax; s = (short)(s + 1))
            {
                // s counts from the rightmost character, which is bit 0; any character other than
                // "1" counts as 0, so "101" gives 5 and an empty string gives 0.
                if ((Operators.CompareString(Strings.Mid(binin, Strings.Len(binin) - s, 1), "1", false) == 0))
                {
                    returnValue = returnValue + (1 << s);
                }
            }
            return returnValue;
        }

        public static int Hex2Dec(string hexin)
        {
            int returnValue = (int)System.Math.Round(Conversion.Val("&H" + hexin));
            // A negative result is moved up by 65536, so a value that came back as the signed
            // 16-bit -1 becomes 65535.
            if ((returnValue < 0))
            {
                returnValue = (int)System.Math.Round(returnValue + 65536d);
            }
            return returnValue;
        }
    }
}
