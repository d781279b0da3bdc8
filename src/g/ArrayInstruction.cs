using System;
using System.Windows.Forms;

using System.Runtime.InteropServices;

namespace g {
	/// <summary> Super class for instructions dealing with array access such as IALOAD.
	/// </summary>
	[ComVisible(true)]
	public abstract class ArrayInstruction:Instruction, ExceptionThrower, b.ExceptionConstants
	{
		/// <returns> exceptions this instruction may cause
		/// </returns>
		virtual public System.Type[] Exceptions
		{
			get
			{
				// Returns the shared array itself, not a copy, so callers must not modify it.
				return b.ExceptionConstants_Fields.EXCS_ARRAY_EXCEPTION;
			}
		}
		
		internal ArrayInstruction()
		{
		}
		
		/// <summary>
		/// Array loads and stores have no operands, so the length is 1.
		/// </summary>
		protected internal ArrayInstruction(short tag):base(tag, (short) 1)
		{
		}
	}
}
