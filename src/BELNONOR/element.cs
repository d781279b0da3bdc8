/*
 * Pairs a string key with a value of any type.
 */
using BELNONOR;
namespace BELNONOR
{
	public class element
	{
		public string key;
		public object data;
	}
}
