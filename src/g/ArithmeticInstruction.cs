using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace g{
	/// <summary> Super class for arithmetic instructions like ADD, MULTIPLY, etc.
	/// since these operate on the top of the stack, no index has to be
	/// initialized.
	/// </summary>
	[ComVisible(true)]
	public abstract class ArithmeticInstruction:Instruction
	{
		
		internal ArithmeticInstruction()
		{
		}
		
		/// <param name="tag">Instruction number
		/// </param>
		protected internal ArithmeticInstruction(short tag):base(tag, (short) 1)
		{
		}
	}
}
