using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Runtime.InteropServices;

namespace g {
	/// <summary> ARRAYLENGTH -  Get length of array<BR>
	/// Stack: ..., arrayref -> ..., length
	/// </summary>
	[ComVisible(true)]
	public class ARRAYLENGTH:Instruction, ExceptionThrower, b.ExceptionConstants
	{
		/// <returns> exceptions this instruction may cause
		/// </returns>

		virtual public System.Type[] Exceptions
		{
			get
			{
				return new System.Type[]{b.ExceptionConstants_Fields.NULL_POINTER_EXCEPTION};
			}
		}
		
		/// <summary>
		/// Opcode 190, one byte long. It throws NullPointerException when the array reference is
		/// null.
		/// </summary>
		public ARRAYLENGTH():base((short) 190, (short) 1)
		{
		}
	}
}
