using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.Windows.Forms;

using System.Runtime.InteropServices;

namespace g {
	/// <summary> ALOAD - Load reference from local variable, i.e., r = locals[n], ...
	/// 
	/// <PRE>Stack: ...  -> ..., objectref</PRE>
	/// </summary>
	[ComVisible(true)]
	public class ALOAD:LocalVariableInstruction, PushInstruction
	{
		///<summary>internal use of the empty constructor</summary>
		internal ALOAD():base((short) 25, (short) 42)
		{
		}

		/// <summary> Load reference from local variable</summary>
		/// <param name="n">index of local variable
		/// </param>
		public ALOAD(int n):base((short) 25, (short) 42, n)
		{
		}
	}
}
