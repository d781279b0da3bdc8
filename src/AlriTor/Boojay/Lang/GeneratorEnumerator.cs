/*
 * Holds the resume state and current value of a generator cursor. Yield and YieldDefault record
 * the next state and the value (null for YieldDefault) and return true, so a subclass's MoveNext
 * can return their result directly.
 */
using System.Runtime.CompilerServices;

namespace AlriTor.Boojay.Lang
{
	public abstract class GeneratorEnumerator : Enumerator
	{
		private object _current;
		private int _state;

		public abstract bool MoveNext();
		
		public bool Yield(int state, object current)
		{
			_state = state;
			_current = current;
			return true;
		}
		
		public bool YieldDefault(int state) 
		{
			_state = state;
			_current = null;
			return true;
		}
		
		public object Current 
		{ 
			get 
			{
				return _current;
			}
		} 
		
		public void Dispose()
		{
			_current = null;
		}
	}
}
