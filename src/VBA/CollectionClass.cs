/*
 * Declares a COM-imported collection whose members are all extern, so each call is carried out by
 * the COM class the Guid names. Items, keys and positions travel as VARIANTs passed by reference,
 * and enumeration is adapted from the COM enumerator so foreach works. ClassInterfaceType.None
 * means no class interface is generated for COM clients.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace VBA
{
    /// <summary>
    /// Description of CollectionClass.
    /// </summary>
    [Guid("A4C4671C-499F-101B-BB78-00AA00383CBB")]
    [ComImport, ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [System.Reflection.DefaultMember("Item")]
    [TypeLibType((short)2)]
    public class CollectionClass : _Collection, Collection, System.Collections.IEnumerable
    {
        /// <summary>
        /// Dispatch id 0 is the COM default member, which matches the DefaultMember attribute
        /// naming Item.
        /// </summary>
        [DispId(0)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object Item([In] [MarshalAs(UnmanagedType.Struct)] ref object Index);

        /// <summary>
        /// Key, Before and After are optional; each is marshaled as a VARIANT by reference, so
        /// callers pass object variables.
        /// </summary>
        [DispId(1)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Add([In] [MarshalAs(UnmanagedType.Struct)] ref object Item, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] ref object Key, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] ref object Before, [In] [MarshalAs(UnmanagedType.Struct)] [Optional] ref object After);

        /// <summary>
        /// Count is a method here, not a property, so it is called as Count().
        /// </summary>
        [DispId(2)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern int Count();

        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern void Remove([In] [MarshalAs(UnmanagedType.Struct)] ref object Index);

        /// <summary>
        /// Dispatch id -4 is the COM new-enum id; the custom marshaler wraps the returned COM
        /// enumerator as an IEnumerator.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public virtual extern IEnumerator GetEnumerator();
    }
}
