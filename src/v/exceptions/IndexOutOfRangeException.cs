/*
 * Maps an index failure to the slash-separated name of Java's IndexOutOfBoundsException.
 */
namespace v.exceptions
{

using System;
using System.Runtime.InteropServices;
	[ComVisible(true)]
	public class IndexOutOfRangeException : LornedexException
	{
		public override string getJavaException()
		{
			return "java/lang/IndexOutOfBoundsException";
		}

	}

}
