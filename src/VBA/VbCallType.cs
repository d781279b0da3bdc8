/*
 * Call kinds with values 1, 2, 4 and 8, one bit each, though no Flags attribute is applied.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbCallType.
    /// </summary>
    [Guid("07D7F563-A08E-11D0-9706-00A0C911004E")]
    [ComVisible(true)]
    public enum VbCallType
    {
        VbMethod = 1,
        VbGet = 2,
        VbLet = 4,
        VbSet = 8,
    }
}
