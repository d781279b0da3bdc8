/*
 * Carries a replaceable reference to the object an event came from. The source can be given at
 * construction or later through setSource, and getSource returns that same reference.
 */
using System;

namespace com.lornedex.apt
{
	
	[System.Runtime.InteropServices.ComVisible(true)]
	public class EventObject
	{
		protected internal System.Object mySource;
		
		public EventObject()
		{
		}
		public EventObject(System.Object source)
		{
			mySource = source;
		}
		public virtual System.Object getSource()
		{
			System.Object tempObject;
			tempObject = mySource;
			return tempObject;
		}
		public virtual void  setSource(System.Object source)
		{
			mySource = source;
		}
		public virtual void  serialise(Serializer ser)
		{
		}
	}
}
