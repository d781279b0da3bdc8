/*
 * Instruction that pushes null, as its summary states. It holds no state of its own; the two
 * values passed to the base constructor are all that set it up.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using g;

namespace g{
	/// <summary> ACONST_NULL - Push null
	/// <PRE>Stack: ... -> ..., null</PRE>
	/// </summary>
	[ComVisible(true)]
	public class ACONST_NULL:Instruction, g.PushInstruction
	{
		
		public ACONST_NULL():base((short) 1, (short) 1)
		{
		}
	}
}
