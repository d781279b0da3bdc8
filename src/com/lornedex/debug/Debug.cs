/*
 * Debug output and session calls whose bodies are empty, so calling any of them has no effect
 * here.
 */
using System;

namespace com.lornedex.debug
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class Debug
	{
		public static void  print(System.String printMe)
		{
		}
		public static void  print(int val)
		{
		}
		public static void  print(long val)
		{
		}
		
		public static void  beginDebug()
		{
		}
		
		public static void  endDebug()
		{
		}
	}
}
