using java.util;

namespace AlriTor.Boojay.Lang
{
	/// <summary>
	/// Turns what a script iterates over into an Enumerable.
	/// </summary>
	public class RuntimeServices
	{
		/// <summary>
		/// An Enumerable stays as it is; a string gives its character codes; a Java list or
		/// iterator is walked with an iterator. Anything else cannot be enumerated.
		/// </summary>
		public static Enumerable GetEnumerable(object items)
		{
			if (items is Enumerable) return (Enumerable)items;
			if (items is string) return new EnumerableForString((string)items);
			if (items is ArrayList) return new EnumerableForIterable((ArrayList)items);
			if (items is Iterator) return new EnumerableForIterable((Iterator)items);
			throw new System.ArgumentException("Cannot enumerate " + items.GetType().FullName);
		}
	}
}
