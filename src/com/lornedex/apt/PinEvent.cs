/*
 * Reports an edge on a pin: true means low to high and false means high to low, so exactly one of
 * the two queries returns true.
 */
namespace com.lornedex.apt
{
	[System.Runtime.InteropServices.ComVisible(true)]public class PinEvent:EventObject
	{
		public PinEvent(bool transition)
		{
			myTransition = transition;
		}
		
		public virtual bool lowHighTransition()
		{
			return myTransition == true;
		}
		
		public virtual bool highLowTransition()
		{
			return myTransition == false;
		}
		
		internal bool myTransition;
	}
}
