/*
 * Defines a COM-visible runtime class whose helper finds a method in an array by its name.
 */
using System;

namespace v
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class JVMRuntime
    {
		public JVMRuntime()
		{
		}
		/// <summary>
		/// Scans in order and returns the first exact, case-sensitive name match, or null when none
		/// matches or the array is empty.
		/// </summary>
		private static c.Method getMethod(c.Method[] methods, System.String name)
		{
			int i = 0;
			int n = methods.Length;
			while (i < n)
			{
				if (methods[i].Name.Equals(name))
				{
					return methods[i];
				}
				i++;
			}
			return null;
		}
		public static void run(c.JavaClass main)
		{
			try
			{
			}
			catch (System.Exception e)
			{
			}
		}
	}
}
