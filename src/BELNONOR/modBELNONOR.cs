/*
 * Utility routines and shared state. The routines format a time given in seconds as minutes down
 * to nanoseconds, suggest an unused sheet filename for a project, narrow an object to Component,
 * escape text for XML, and compute an integer direction angle between two points. The public
 * static fields are not assigned anywhere in this file.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.CompilerServices.Operators;
using static Microsoft.VisualBasic.CompilerServices.Conversions;
using Microsoft.VisualBasic;
using BELNONOR.Core;

namespace BELNONOR
{
    internal static class modBELNONOR
    {
        #region Definitions

        #region  Constants

        public const string EXTENSION_LORNEDEX_METAL = ".MTL";
        public static int tabStart;
        public static DateTime startDate, finishDate, lastDate;
        public static int daysRemaining;


        //Used to identify datatree image sources
        public const string TV_TYPE_REFERENCES = "Sheets";
        public const string TV_TYPE_REFERENCE = "Reference";
        public const string TV_TYPE_BREADBOARD = "Breadboard";

        //Used to select file source image in Data Tree
        public const string IMAGE_SOURCE_FILE_BOOGIE = "Tree_Belnonor_Source.png";
        public const string IMAGE_SOURCE_FILE_JAVA = "Tree_JavaSourceFile.bmp";
        public const string IMAGE_SOURCE_FILE_MPASM = "Tree_MPASMSourceFile.bmp";
        public const string IMAGE_SOURCE_FILE_MPASM_LST = "Tree_MPASMLST.bmp";
        public const string IMAGE_SOURCE_FILE_VBA_LST = "Tree_VBSourceFile.bmp";
        public const string IMAGE_SOURCE_FILE_ARDUINO = "Tree_ARDUINOSourceFile.bmp";
        public const string IMAGE_SOURCE_FILE_CHEADER = "Tree_CHEADERSourceFile.bmp";
        public const string IMAGE_SOURCE_FILE_CPP = "Tree_CPPSourceFile.bmp";

        //Used to select Project source image in Data Tree
        public const string IMAGE_PROJECT_BOOGIE = "Tree_Belnonor_Project.png";
        public const string IMAGE_PROJECT_ARDUINO = "Tree_ARDUINOProject.bmp";
        #endregion
        // Temporary variables
        public static int globalUniqueKeyId;
        public static string globalSVGTemporaryFile;

        // Paths

        public static string globalPathUserSubroutineLibrary;
        public static string globalSVGRootImage;

        public static bool globalvisible3D;
        #endregion
        #region Functions

        //Used to format integers to Micro Time
        public static object formatMicroTime(ref double t)
        {
            // Splits t into whole minutes and seconds by flooring and subtracting, then breaks the
            // leftover fraction into milli, micro and nano parts. Because t is passed by
            // reference, the caller's variable holds only that fraction afterwards. Example:
            // 125.0015 gives min 2, sec 5 and about 0.0015 left, which rounds to 1500000 ns and
            // yields "2m:5s:1ms:500us:0ns". The result is built by VB object addition starting
            // from null, which joins the parts as strings.
            var min = (int)Math.Round(Conversion.Int(t / 60d));
            t -= 60 * min;
            var sec = (int)Math.Round(Conversion.Int(t));
            t -= sec;
            // The remainder is rounded once to whole nanoseconds and then split, so no part is
            // negative and none reads 1000 unless the remainder rounds up to a whole second.
            var _ns = (long)Math.Round(t / 1E-09d);
            var _msec = (int)(_ns / 1000000);
            var _usec = (int)(_ns / 1000 % 1000);
            var _nsec = (int)(_ns % 1000);
            object retValue = default;
            retValue = AddObject(AddObject(retValue, Conversions.ToString(min)), "m:");
            retValue = AddObject(AddObject(retValue, Conversions.ToString(sec)), "s:");
            retValue = AddObject(AddObject(retValue, Conversions.ToString(_msec)), "ms:");
            retValue = AddObject(AddObject(retValue, Conversions.ToString(_usec)), "us:");
            retValue = AddObject(AddObject(retValue, Conversions.ToString(_nsec)), "ns");
            return retValue;
        }


        // Creates a new filename for a sheet
        public static string createSuggestedFilename(BELNONORProjectX prj, string name, string extension)
        {
            // Tries name0+extension, name1+extension and so on, asking the project for a sheet
            // named "[DisplayName]" plus each candidate. It returns the first candidate that has
            // no such sheet, without the bracketed prefix. Example: display name Demo, name Sheet
            // and extension .sht check "[Demo]Sheet0.sht" first.
            string regex = "[" + prj.DisplayName + "]";
            int i = 0;
            while (true)
            {
                string tmp;
                tmp = name + Conversions.ToString(i) + extension;
                if (prj.GetNamedDesignSheet(regex + tmp) == null)
                {
                    return tmp;
                }
                i = i + 1;
            }
        }

        public static void Checksum()
        {

        }

        //Used in define components
        public static Component castComponent(ref object o)
        {
            // Returns o as a Component, or null when o is null or of any other type; o itself is
            // only read, despite being passed by reference.
            if (o == null)
            {
                return null;
            }
            else if ((o is Component))
            {
                return (Component)o;
            }
            else
            {
                return null;
            }
        }

        public static void Main()
        {
        }

        // Format string for XML output
        public static string formatXML(string value)
        {
            // The ampersand is replaced first so that the entities added for <, > and " are not
            // escaped a second time; if & went last, "<" would end up as "&amp;lt;". Every replace
            // covers all occurrences and compares binary.
            return Strings.Replace(Strings.Replace(Strings.Replace(Strings.Replace(value, "&", "&amp;", 1, -1, CompareMethod.Binary), "<", "&lt;", 1, -1, CompareMethod.Binary), ">", "&gt;", 1, -1, CompareMethod.Binary), "\"", "&quot;", 1, -1, CompareMethod.Binary);
        }

        // Calculates angle between two points
        public static int computeAngle(ref int X1, ref int Y1, ref int X2, ref int Y2)
        {
            // length is the horizontal and height the vertical difference from the first point to
            // the second.
            double length = X2 - X1;
            double height = Y2 - Y1;
            int retValue;

            // Only makes sense when there is a difference in positions...

            if (height == 0.0)
            {
                // With no vertical difference the result is 90 when the second point lies to the
                // right, and -90 otherwise, which includes identical points.
                if (length > 0.0)
                {
                    retValue = 90;
                }
                else
                {
                    retValue = -90;
                }
            }
            else
            {
                // Converts the arctangent of dx/dy to whole degrees using 3.14 for pi. With the
                // branches below, a second point straight above (smaller Y) gives 0 and one
                // straight below gives 180. Example from (0,0): to (10,10) temp is 45 and the last
                // branch returns 135; to (-10,10) temp is -45 and the middle branch returns -135;
                // to (10,-10) the first branch returns 45.
                var temp = (short)Math.Round(180d * Math.Atan(length / height) / 3.14d);
                if (height < 0.0)
                {
                    retValue = (short)(-temp);
                }
                else if (length < 0.0)
                {
                    retValue = -180 - temp;
                }
                else
                {
                    retValue = 180 - temp;
                }
            }
            return retValue;

        }
        #endregion
    }
}
