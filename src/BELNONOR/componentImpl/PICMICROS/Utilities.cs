/*
 * Provides small static helpers: a process-wide counter issuing keys "1key", "2key" and so on, a
 * bit test, a bool to 1.0/0.0 converter and a routine that strips space characters.
 */
using Microsoft.VisualBasic;

namespace belnonor.componentImpl.PICMICROS
{
    internal static class Utilities
    {
        private static int myKeyCOunter;

        public static string getUniqueKey()
        {
            myKeyCOunter = checked(myKeyCOunter + 1);
            return myKeyCOunter + "key";
        }

        public static bool tstBit(int testByte, int bit)
        {
            return (testByte & (1 << bit)) != 0;
        }

        /// <summary>
        /// Returns a boxed double; the ref parameter is only read.
        /// </summary>
        public static object boolean2RailVoltage(ref bool v)
        {
            if (v)
            {
                return 1.0d;
            }
            else
            {
                return 0.0d;
            }
        }

        /// <summary>
        /// Walks the string with VB's 1-based Mid and keeps every character except ' ', so "A B C"
        /// becomes "ABC"; tabs and other whitespace stay.
        /// </summary>
        public static string noSpace(string inS)
        {
            int LenInS;
            string OutS;
            int i;

            OutS = "";
            LenInS = Strings.Len(inS);
            for (i = 1; i <= LenInS; i = checked(i + 1))
            {
                if (Strings.Mid(inS, i, 1) != " ")
                {
                    OutS = OutS + Strings.Mid(inS, i, 1);
                }
            }
            return OutS;
        }
    }
}
