/*
 * A Java OutputStream that passes each written byte straight to the exec object's writeSystemOut,
 * keeping no buffer of its own; the exec given to the constructor must be non-null when write is
 * called.
 */
namespace v
{
using IopenBELNONORExec = com.solvaria.interfaces.IopenBELNONORExec;
using System.Runtime.InteropServices;

using OutputStream = java.io.OutputStream;

	[ComVisible(true)]
	public class StandardOutput : OutputStream
	{
		private IopenBELNONORExec _exec;

		public StandardOutput(IopenBELNONORExec exec)
		{
			_exec = exec;
		}

		public override void write(int b)
		{
			_exec.writeSystemOut(b);
		}

	}

}
