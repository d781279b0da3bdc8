/*
 * Two calendar choices exposed to COM, vbCalGreg at 0 and vbCalHijri at 1.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbCalendar.
    /// </summary>
    [Guid("ED822020-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbCalendar
    {
        vbCalGreg = 0,
        vbCalHijri = 1,
    }
}
