using Microsoft.VisualBasic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace g{
	/// <summary> Refers to all array instructions that push a value onto the
	/// stack (aaload)
	/// </summary>
	[ComVisible(true)]
	public class AALOAD:ArrayInstruction
	{
		/// <summary> Empty constructor.
		/// </summary>
		public AALOAD():base((short) 50)
		{
		}
	}
}
