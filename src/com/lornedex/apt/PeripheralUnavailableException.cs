/*
 * Exception that can carry the object that currently holds a peripheral. The owner field is
 * internal, so only this assembly can set it.
 */
using System;
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class PeripheralUnavailableException:System.Exception
	{
		virtual public System.Object Owner
		{
			get
			{
				System.Object tempObject;
				tempObject = owner;
				return tempObject;
			}
			
		}

		internal System.Object owner;
		public PeripheralUnavailableException()
		{
		}

		public virtual int reason()
		{
			
			return 1;
		}
	}
}
