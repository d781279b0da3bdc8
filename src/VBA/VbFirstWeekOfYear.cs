/*
 * Rules for the first week of the year, numbered 0 to 3, with vbUseSystem as the zero default.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbFirstWeekOfYear.
    /// </summary>
    [Guid("ED822016-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbFirstWeekOfYear
    {
        vbUseSystem = 0,
        vbFirstJan1 = 1,
        vbFirstFourDays = 2,
        vbFirstFullWeek = 3,
    }
}
