/*
 * Declares a COM-imported error object whose properties and methods are extern, so the COM class
 * named by the Guid serves every call. Number is both dispatch id 0 and the DefaultMember, so
 * late-bound callers reading the object as a value get Number. Strings cross as BSTRs in both
 * directions, and Raise takes optional VARIANT arguments by reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VBA {
	/// <summary>
	/// Description of ErrObjectClass.
	/// </summary>
    [Guid("A4C46654-499F-101B-BB78-00AA00383CBB")]
    [ComImport, ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [System.Reflection.DefaultMember("Number")]
    [TypeLibType((short)2)]
    public class ErrObjectClass : _ErrObject, ErrObject
    {
        [DispId(0)]
        public virtual extern int Number { get; [param: In]set; }

        [DispId(1610743810)]
        public virtual extern string Source
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743812)]
        public virtual extern string Description
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743814)]
        public virtual extern string HelpFile
        {
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610743816)]
        public virtual extern int HelpContext { get; [param: In]set; }

        /// <summary>
        /// Only Number is required; Source, Description, HelpFile and HelpContext are optional
        /// VARIANTs passed by reference.
        /// </summary>
        [DispId(1610743818)]
        public virtual extern void Raise([In] int Number, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] ref object Source, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] ref object Description, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] ref object HelpFile, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] ref object HelpContext);

        /// <summary>
        /// PreserveSig keeps the COM result from being turned into a thrown exception.
        /// </summary>
        [DispId(1610743819)]
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        public virtual extern void Clear();

        /// <summary>
        /// Read-only: no setter is declared.
        /// </summary>
        [DispId(1610743820)]
        public virtual extern int LastDllError { get; }
    }
}
