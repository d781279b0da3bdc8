/*
 * String comparison modes numbered 0 to 2; vbBinaryCompare is 0, the default value of the enum.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbCompareMethod.
    /// </summary>
    [Guid("ED822019-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbCompareMethod
    {
        vbBinaryCompare = 0,
        vbTextCompare = 1,
        vbDatabaseCompare = 2,
    }
}
