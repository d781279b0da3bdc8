/*
 * Exception type with no message or extra data, named for cancellation.
 */
using System;

namespace USB.LornedexIO
{
	public class CancelledException : Exception
	{
		public CancelledException()
		{
		}
	}
}
