/*
 * Date and time format choices numbered 0 to 4; vbGeneralDate is 0, so an unset field holds it.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbDateTimeFormat.
    /// </summary>
    [Guid("07D7F561-A08E-11D0-9706-00A0C911004E")]
    [ComVisible(true)]
    public enum VbDateTimeFormat
    {
        vbGeneralDate = 0,
        vbLongDate = 1,
        vbShortDate = 2,
        vbLongTime = 3,
        vbShortTime = 4,
    }
}
