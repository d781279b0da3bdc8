/*
 * Conversion options as single bits from 1 to 128, so several can be combined with OR; vbUpperCase
 * | vbWide gives 5.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbStrConv.
    /// </summary>
    [Guid("ED822014-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbStrConv
    {
        vbUpperCase = 1,
        vbLowerCase = 2,
        vbProperCase = 3,
        vbWide = 4,
        vbNarrow = 8,
        vbKatakana = 16,
        vbHiragana = 32,
        vbUnicode = 64,
        vbFromUnicode = 128,
    }
}
