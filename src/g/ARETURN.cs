using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.InteropServices;

namespace g {
	/// <summary> ARETURN - Return reference from method<BR>
	/// Stack: ..., objectref -> <empty>
	/// 
	/// </summary>
	[ComVisible(true)]
	public class ARETURN:ReturnInstruction
	{
		/// <summary>
		/// Opcode 176. The default length is defined in ReturnInstruction.
		/// </summary>
		public ARETURN():base((short) 176)
		{
		}
	}
}
