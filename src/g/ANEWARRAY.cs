/*
 * Instruction that creates an array of references, built from the index passed to its base with
 * the value 189. Its Exceptions list joins the shared class-and-interface resolution exceptions
 * with the negative-array-size exception.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace g {
	/// <summary> ANEWARRAY -  Create new array of references
	/// <PRE>Stack: ..., count  -> ..., new array</PRE>
	/// </summary>
	[ComVisible(true)]
	public class ANEWARRAY:CPInstruction, LoadClass, AllocationInstruction, ExceptionThrower, b.ExceptionConstants
	{
		/// <returns> exceptions this instruction may cause
		/// </returns>

		virtual public System.Type[] Exceptions
		{
            get
            {
                // If the resolution list holds n types, the result holds n+1, and the
                // negative-size exception is last. A new array is built on every call, so callers
                // can change it without touching the shared constant.
                System.Type[] _constant_copy_tmp = new System.Type[1 + b.ExceptionConstants_Fields.EXCS_CLASS_AND_INTERFACE_RESOLUTION.Length];


                Array.Copy(b.ExceptionConstants_Fields.EXCS_CLASS_AND_INTERFACE_RESOLUTION, 0, _constant_copy_tmp, 0, b.ExceptionConstants_Fields.EXCS_CLASS_AND_INTERFACE_RESOLUTION.Length);
                _constant_copy_tmp[b.ExceptionConstants_Fields.EXCS_CLASS_AND_INTERFACE_RESOLUTION.Length] = b.ExceptionConstants_Fields.NEGATIVE_ARRAY_SIZE_EXCEPTION;
                return _constant_copy_tmp;
            }
		}
		/// <summary>
		/// Leaves the base in its default state with no index set.
		/// </summary>
		internal ANEWARRAY()
		{
		}
		public ANEWARRAY(int index):base((short) 189, index)
		{
		}
	}
}
