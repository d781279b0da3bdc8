/*
 * Defines the application's exception hierarchy. Each sealed type only forwards its message to
 * AVRApplicationException, so one catch on the base handles them all.
 */
using System;

namespace garvalin
{
	public class AVRApplicationException : System.Exception
	{
		/// <summary>
		/// Only the base offers a parameterless constructor; every subclass requires a message.
		/// </summary>
		public AVRApplicationException()
		{
		}
		public AVRApplicationException(string message) : base(message)
		{
		}
	}

	public sealed class InvalidXMLException : AVRApplicationException
	{
		public InvalidXMLException(string message)
			: base(message)
		{
		}
	}

	public sealed class TitleCollisionException : AVRApplicationException
	{
		public TitleCollisionException(string message)
			: base(message)
		{
		}
	}

	public sealed class ComponentNotFoundException : AVRApplicationException
	{
		public ComponentNotFoundException(string message): base(message)
		{
		}
	}

	public sealed class IncompatibleException : AVRApplicationException
	{
		public IncompatibleException(string message): base(message)
		{
		}
	}

	public sealed class InvalidPositionException : AVRApplicationException
	{
		public InvalidPositionException(string message): base(message)
		{
		}
	}
}
