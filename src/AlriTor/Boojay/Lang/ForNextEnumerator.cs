/*
 * Counts from start toward finish, leaving finish out. Each instance is both the enumerable and
 * its own cursor, and GetEnumerator returns a fresh copy with the same start, finish and step.
 */
using System.Runtime.CompilerServices;

namespace AlriTor.Boojay.Lang
{
	public class ForNextEnumerator : Enumerable, Enumerator
	{
		private bool isFirst;
		private int start, finish, val, step;
				
		public ForNextEnumerator(int start, int finish, int step) 
		{
			this.start = start;
			this.finish = finish;
			this.isFirst = true;	
			this.step = step;	
		}
		
		public ForNextEnumerator(int start, int finish) 
		{
			this.start = start;
			this.finish = finish;
			this.isFirst = true;	
			
			// Without an explicit step, the bounds set the direction: (5, 2) yields 5, 4, 3.
			if (start < finish)
			{
				step = 1;
			}
			else
			{
				step = -1;
			}
		}
		
		public bool MoveNext() 
		{
			// The first call yields start unless it equals finish. Later calls add step and then
			// compare with finish.
			if (isFirst == true)
			{
				val = start;
				isFirst = false;
				
				return val != finish;
			}
			else
			{
				val += step;
				// The bounds, not the sign of step, choose the comparison. Start 0, finish 3, step
				// 1 yields 0, 1, 2, then val 3 fails val < finish.
				if (start < finish)
				{
					return val < finish;
				}
				else
				{
					return val > finish;
				}
			}
		}
		
		public object Current 
		{ 
			get 
			{
				return val;
			}
		} 
		
		public override Enumerator GetEnumerator ()
		{
			return new ForNextEnumerator(start, finish, step);
		}
	}
}
