/*
 * Window display styles with values 0 to 4 and 6; no member uses 5, so casting 5 gives an unnamed
 * value.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbAppWinStyle.
    /// </summary>
    [Guid("ED822018-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbAppWinStyle
    {
        vbHide = 0,
        vbNormalFocus = 1,
        vbMinimizedFocus = 2,
        vbMaximizedFocus = 3,
        vbNormalNoFocus = 4,
        vbMinimizedNoFocus = 6,
    }
}
