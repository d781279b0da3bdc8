/*
 * Turns SVG length strings into numeric pixel values, treating values that end in "in" as inches.
 * initScalor must run before calcX or calcY receives an inch value, because the scalors start at 0
 * and dividing by them gives an infinite or NaN result.
 */
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.CompilerServices.Operators;
using static Microsoft.VisualBasic.CompilerServices.Conversions;
using Microsoft.VisualBasic;
using BELNONOR.Core;

namespace BELNONOR
{
    internal static class modSVG
    {

        #region Definitions

        // Essential constants
        public const short XMLNODE_ELEMENT = 1;
        public const short XMLNODE_TEXT = 3;

        //  Orientations
        public const short ORIENTATION_UP = 0xb4;
        public const short ORIENTATION_DOWN = 0x0;
        public const short ORIENTATION_LEFT = 0x10e;
        public const short ORIENTATION_RIGHT = 0x5a;

        // Essential variables
        private static double myInchScalorX;
        private static double myInchScalorY;

        #endregion

        #region svgUtils

        //  Functions for converting screen pixels into SVG pixels
        public static void initScalor()
        {
            // Both axes use the same factor; dividing by it turns 1 inch into 92 pixels.
            myInchScalorX = 0.010869565217391304d;
            myInchScalorY = 0.010869565217391304d;
        }

        public static double calcX(ref string v)
        {
            double retValue;
            // Val reads the leading number and ignores the rest. So "2in" gives 2, which divided
            // by the scalor becomes 184, while "15px" or "15" stays 15. The suffix check is
            // case-sensitive, and strings shorter than two characters skip it.
            if (Strings.Len(v) < 2)
            {
                retValue = Conversion.Val(v);
            }
            else if (Strings.StrComp(Strings.Right(v, 2), "in", CompareMethod.Binary) == 0)
            {
                retValue = Conversion.Val(v) / myInchScalorX;
            }
            else
            {
                retValue = Conversion.Val(v);
            }
            return retValue;
        }

        public static double calcY(ref string v)
        {
            double retValue;
            // Same rules as calcX, using the vertical scalor.
            if (Strings.Len(v) < 2)
            {
                retValue = Conversion.Val(v);
            }
            else if (Strings.StrComp(Strings.Right(v, 2), "in", CompareMethod.Binary) == 0)
            {
                retValue = Conversion.Val(v) / myInchScalorY;
            }
            else
            {
                retValue = Conversion.Val(v);
            }
            return retValue;
        }

        #endregion

    }
}
