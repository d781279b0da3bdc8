/*
 * Provides range and join helpers. Each range overload builds a ForNextEnumerator that counts from
 * start toward an excluded finish. join walks a value through RuntimeServices.GetEnumerable and
 * concatenates the string form of each element with a separator.
 */
using System.Runtime.CompilerServices;
namespace AlriTor.Boojay.Lang
{
	public class BuiltinsModule
	{
		public static Enumerable range(int start, int finish, int step) 
		{
			return new ForNextEnumerator(start, finish, step);
		}
		
		public static Enumerable range(int start, int finish) 
		{
			return new ForNextEnumerator(start, finish);
		}	
		
		public static Enumerable range(int finish) 
		{
			return new ForNextEnumerator(0, finish);
		}	
		
		public static string join(object items, object sep_)
		{
			if (items == null) return "";
			Enumerator e = RuntimeServices.GetEnumerable(items).GetEnumerator();
			if (e == null) return "";
			
			System.Text.StringBuilder buf = new System.Text.StringBuilder();
			string sep = null;
			// A null separator falls back to a single space, the same one join(items) passes.
			if (sep_ == null)
			{
				sep = " ";
			}
			else
			{
				sep = sep_.ToString();
			}
			// This flag stays true until the first element is written, so separators go only
			// between elements: items 1,2,3 with "," give "1,2,3".
			bool flag = true;
			while (e.MoveNext())
			{
				if (flag == true)
				{
					flag = false;
				}
				else
				{
					buf.Append(sep);
				}
				
				buf.Append(e.Current.ToString());
			}
			
			return buf.ToString();
		}
		
		public static string join(object items) 
		{
			return join(items, " ");
		}
		
	}
}
