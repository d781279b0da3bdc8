/*
 * Declares an empty public class in the BELNONOR.CLOUD namespace.
 */
namespace BELNONOR.CLOUD
{
	public class Class1
	{
	}
}
