/*
 * Declares a scanner type that holds no state and has only an empty constructor.
 */
using static BELNONOR.BELNONORCore;
namespace BELNONOR
{
	public class DependenciesScanner
	{


		public DependenciesScanner()
		{
		}
	}
}
