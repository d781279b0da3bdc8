/*
 * Declares a COM-visible class with a single static program method that takes any object and does
 * nothing.
 */
using System;
using System.Net.Sockets;
using welvinex;

namespace lornedex
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class LornedexProgrammer
	{
		public static void program(Object o) {
		}
	}
}
