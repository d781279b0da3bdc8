/*
 * Collects VBA-style constants as const fields in an abstract class, so they are read through the
 * type name and no instance is created.
 */
using System;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of Constants.
    /// </summary>
    [Guid("343DB180-2BCC-1069-82D4-00DD010EDFAA")]
    [ComVisible(true)]
    public abstract class Constants
    {
        /// <summary>
        /// Const values are copied into callers at compile time, so changing one needs those
        /// callers rebuilt.
        /// </summary>
        public const int vbObjectError = -2147221504;
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbNullString = "";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbNullChar = "";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbCrLf = "\r\n";
        /// <summary>
        /// Holds the same carriage return and line feed pair as vbCrLf.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbNewLine = "\r\n";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbCr = "\r";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbLf = "\n";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbBack = "\b";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbFormFeed = "\f";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbTab = "\t";
        [MarshalAs(UnmanagedType.LPStr)]
        public const string vbVerticalTab = "\v";
    }
}
