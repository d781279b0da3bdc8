/*
 * Reports an arithmetic failure to the Java side under the slash-separated name of
 * java.lang.ArithmeticException.
 */
namespace v.exceptions
{
	using System;
	using System.Runtime.InteropServices;

	[ComVisible(true)]
	public class ArithmeticException : LornedexException
	{
		public override string getJavaException()
		{
			string returnValue = "java/lang/ArithmeticException";

			return returnValue;
		}

	}

}
