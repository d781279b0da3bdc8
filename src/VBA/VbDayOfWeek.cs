/*
 * Day numbers run from 1 for vbSunday to 7 for vbSaturday, and 0 is vbUseSystemDayOfWeek.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbDayOfWeek.
    /// </summary>
    [Guid("ED822015-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbDayOfWeek
    {
        vbUseSystemDayOfWeek = 0,
        vbSunday = 1,
        vbMonday = 2,
        vbTuesday = 3,
        vbWednesday = 4,
        vbThursday = 5,
        vbFriday = 6,
        vbSaturday = 7,
    }
}
