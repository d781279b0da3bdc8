using BELNONOR.Trails;
using netDxf;
using BELNONORCore;
using ICSharpCode.SharpZipLib.Zip;
using java.util.zip;
namespace BELNONOR
{
	/// <summary>
	/// Has no state, only a default constructor.
	/// </summary>
	public class DependenciesScanner
	{


		public DependenciesScanner()
		{
		}
	}
}
