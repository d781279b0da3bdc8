/*
 * File attribute bits, each a distinct power of two, so they combine with OR; vbReadOnly |
 * vbHidden is 3, and vbNormal at 0 sets no bit.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of VbFileAttribute.
    /// </summary>
    [Guid("ED822013-6D7F-11CF-B949-00AA004455EA")]
    [ComVisible(true)]
    public enum VbFileAttribute
    {
        vbNormal = 0,
        vbReadOnly = 1,
        vbHidden = 2,
        vbSystem = 4,
        vbVolume = 8,
        vbDirectory = 16,
        vbArchive = 32,
        vbAlias = 64,
    }
}
