/*
 * Three-state choice where vbTrue is -1, vbFalse is 0 and vbUseDefault is -2.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA {
	/// <summary>
	/// Description of VbTriState.
	/// </summary>
    [Guid("07D7F562-A08E-11D0-9706-00A0C911004E")]
    [ComVisible(true)]
    public enum VbTriState
    {
        vbUseDefault = -2,
        vbTrue = -1,
        vbFalse = 0,
    }
}
