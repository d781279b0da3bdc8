/*
 * Base for exceptions that each report the name of the Java exception class they represent.
 */
namespace v.exceptions
{

using System;
using System.Runtime.InteropServices;
	[ComVisible(true)]
	public abstract class LornedexException : Exception
	{
		public abstract string getJavaException();
	}

}
