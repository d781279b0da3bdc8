/*
 * Wraps java.util.ArrayList with a constructor that fills it from an Enumerable, a C# indexer over
 * get, and a ToString that uses the Java toString.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using java.util;

namespace AlriTor.Boojay.Lang
{
	public class List : ArrayList
	{
		public List() : base()
		{
		}
		
		public List(int size) : base(size)
		{
		}
		
		public List(Enumerable enumerable) : base()
		{
			// Drains a fresh cursor, adding each element at the end in enumeration order.
			Enumerator e = enumerable.GetEnumerator();
			
			while (e.MoveNext())
			{
				add(e.Current);
			}
		}
		
		public new object this[int index]
		{
 			get
			{
				return get(index);
			}
			
			set
			{
				// ArrayList.set stores nothing, so the element is replaced by removing and inserting.
				remove(index);
				add(index, value);
			}
		}
		
		public override string ToString()
		{
			return toString();
		}
	}
}
