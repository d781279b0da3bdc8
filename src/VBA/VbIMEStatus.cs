/*
 * Input method states where most values carry two names; vbIMEOn and vbIMEModeOn are both 1, and
 * only 9 and 10 have a single name each. Because values are shared, Enum.ToString may return
 * either name, so compare values, not names.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbIMEStatus.
    /// </summary>
    [Guid("ED822017-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbIMEStatus
    {
        vbIMENoOp = 0,
        vbIMEModeNoControl = 0,
        vbIMEOn = 1,
        vbIMEModeOn = 1,
        vbIMEOff = 2,
        vbIMEModeOff = 2,
        vbIMEDisable = 3,
        vbIMEModeDisable = 3,
        vbIMEHiragana = 4,
        vbIMEModeHiragana = 4,
        vbIMEKatakanaDbl = 5,
        vbIMEModeKatakana = 5,
        vbIMEKatakanaSng = 6,
        vbIMEModeKatakanaHalf = 6,
        vbIMEAlphaDbl = 7,
        vbIMEModeAlphaFull = 7,
        vbIMEAlphaSng = 8,
        vbIMEModeAlpha = 8,
        vbIMEModeHangulFull = 9,
        vbIMEModeHangul = 10,
    }
}
