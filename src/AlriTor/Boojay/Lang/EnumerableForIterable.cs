using System;
using System.Runtime.CompilerServices;
using java.util;

// java/lang/Iterable
namespace AlriTor.Boojay.Lang
{
	/// <summary>
	/// Serves as both the sequence and the cursor over a Java list or iterator.
	/// </summary>
	public class EnumerableForIterable : Enumerable, Enumerator
	{
		private Iterator pointer_;
		private ArrayList source_;
		private Object current_;
				
		public EnumerableForIterable(ArrayList src)
		{
			source_ = src;
		}
		
		public EnumerableForIterable(Iterator pointer) 
		{
			pointer_ = pointer;
		}
		
		public bool MoveNext() 
		{			
			if(pointer_.hasNext() == true)
			{
				current_ = pointer_.next();
				return true;
			}
			else
			{
				// Current reads null once the iterator is exhausted.
				current_ = null;
				return false;
			}
		}
		
		public object Current 
		{ 
			get 
			{
				return current_;
			}
		} 
		
		/// <summary>
		/// A new iterator over the source list, so each enumeration starts from the first element;
		/// an instance built from an iterator is its own cursor.
		/// </summary>
		public override Enumerator GetEnumerator ()
		{
			if(source_ == null)
			{
				return this;
			}
			
			return new EnumerableForIterable(source_.iterator());
		}
	}
}
