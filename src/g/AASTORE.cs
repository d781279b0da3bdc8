using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace g {
	/// <summary> Refers to all array instructions that "consume" a value from stack
	/// (aastore)
	/// </summary>
	[ComVisible(true)]
	public class AASTORE:ArrayInstruction
	{
        /// <summary> Empty constructor.
		/// </summary>
		public AASTORE() : base((short) 83)
		{
		}
	}
}
