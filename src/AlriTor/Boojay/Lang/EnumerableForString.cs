/*
 * Enumerates a string's characters as boxed int code values. The index starts at -1, so the first
 * MoveNext lands on 0, and GetEnumerator returns a fresh cursor.
 */
using System.Runtime.CompilerServices;

namespace AlriTor.Boojay.Lang
{
	public class EnumerableForString : Enumerable, Enumerator
	{
		private string src;
		private int index;
		
		public EnumerableForString(string s)
		{
			src = s;
			index = -1;
		}
		
		public bool MoveNext() 
		{	
			index++;
			return(index < src.Length);
		}
		
		public object Current 
		{ 
			get 
			{
				return (int)src[index];
			}
		} 
		
		public override Enumerator GetEnumerator()
		{
			return new EnumerableForString(src);
		}
	}
}
